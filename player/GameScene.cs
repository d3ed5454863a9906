/*
 * Builds the game's whole starting scene in code, as the engine host will later load it. Build
 * first makes a camera that carries every game script, then SetBalance fills the tuning values and
 * text tables. After that it makes the sprite arrays, the world tiles from BuildFon, the prefabs
 * and lastly the canvas with its UI panels. The order matters: BuildUi reads the prefab and shop
 * arrays made earlier, and the billing product list is copied from the shop items that SetBalance
 * writes. The small helpers at the end (Node, Ui, Icon, Label, Prefab, Pics, Set) make all the
 * objects, so every child sits under a named parent.
 */
using System;
using System.Linq;
using System.Reflection;
using Branovia.BitcoinDealer.Library.Common;
using CnControls;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

/// <summary>
/// Builds what the Unity scene holds: the main camera with the game's scripts, the 27 uiObjects,
/// the prefabs, the background tiles with their trap slots, both shops and the inspector values.
/// Art and sound are named placeholders.
/// </summary>
public class GameScene {
    /// <summary>
    /// The controller found on the camera, kept so callers such as Player can reach its arrays and
    /// uiObjects after Build returns.
    /// </summary>
    public GameControll game;
    public PersController pers;

    /// <summary>
    /// Returns a scene whose fields point at the camera's GameControll and PersController; these
    /// are the only ways into the built objects other than searching the engine.
    /// </summary>
    public static GameScene Build() {
        var scene = new GameScene();
        // Every GetComponent call below depends on these types being listed here; a type dropped
        // from this list makes its GetComponent return null and the next field write fail.
        var cam = new GameObject("Main Camera", typeof(Camera), typeof(GameControll), typeof(Audio), typeof(PersController), typeof(SaveGameScr),
            typeof(PremPurchaseHelper), typeof(AdsHelper), typeof(ServicesHelper), typeof(ThreadHelper), typeof(ShowScreenSize));
        GameControll game = scene.game = cam.GetComponent<GameControll>();
        PersController pers = scene.pers = cam.GetComponent<PersController>();
        // Set writes private instance fields by name through reflection, because these helpers
        // keep their ids in non-public fields.
        Set(cam.GetComponent<AdsHelper>(), "_androidAppodealId", "android-app-key");
        Set(cam.GetComponent<AdsHelper>(), "_iosAppodealId", "ios-app-key");
        Set(cam.GetComponent<ServicesHelper>(), "_leaderboardId", "best_points");
        NPSettings.GameServices.Achievements["first_run"] = 1;
        NPSettings.GameServices.Achievements["coins_500"] = 500;

        Audio audio = cam.GetComponent<Audio>();
        // Each of the five fields gets its own AudioSource on the camera, so the sources are
        // separate components that can play at the same time.
        audio.mSource = cam.AddComponent<AudioSource>();
        audio.m2Source = cam.AddComponent<AudioSource>();
        audio.sSource = cam.AddComponent<AudioSource>();
        audio.lSource = cam.AddComponent<AudioSource>();
        audio.countSound = cam.AddComponent<AudioSource>();
        // Each name becomes one SoundsData with a single clip of the same name and volume 0.8; the
        // array keeps the order of the names.
        audio.soundsData = new[] { "speed", "shield", "manoeuvre", "thornsFired", "bonus", "click", "noCoins", "countStart", "equip", "buy",
            "shopScroll", "coin", "trapBroken", "trapSmashed", "results", "bikeExplosion", "enemyExplosion", "bikeEngine", "enemyEngine0",
            "enemyEngine1", "enemyEngine2", "music", "drift", "countdown", "siren0", "siren1", "siren2" }
            .Select(n => new Audio.SoundsData { sndName = n, clip = new[] { new AudioClip(n) }, volume = 0.8f }).ToArray();

        // Must come before the billing line, since that line reads realShopItems, which SetBalance
        // is the one to create.
        SetBalance(game, pers);
        // One billing product per real shop item, with the item's sku as its identifier, so the
        // store list and the shop stay the same length and order.
        NPSettings.Billing.Products = game.realShopItems.itemParam.Select(i => new BillingProduct { ProductIdentifier = i.sku }).ToArray();

        game.namePics = Pics("logo_en", "logo_ru");
        game.snIcos = Pics("icon_facebook", "icon_vk");
        game.persPicsForShop = Pics("shop_bike0", "shop_bike1", "shop_bike2", "shop_bike3", "shop_bike4");
        game.bonusPics = Pics("bonus_coin", "bonus_speed", "bonus_shield", "bonus_manoeuvre", "bonus_thorn", "bonus_time");
        game.signPic = Pics("sign_coin", "sign_speed", "sign_shield", "sign_manoeuvre", "sign_thorn", "sign_time", "sign_enemy");
        game.uiPicItems = Pics("sound_on", "sound_off", "pause_sound_on", "pause_sound_off");
        game.coloredFields = Pics("field_gray", "field_green", "field_red");

        game.gameCont = new GameObject("gameCont");
        game.bonusCont = new GameObject("bonusCont");
        game.weaponCont = new GameObject("weaponCont");
        game.explCont = new GameObject("explCont");
        // The tiles go under the PersController, not under the game containers.
        pers.fon = BuildFon();
        // Runs before BuildUi, which makes one vehicle shop item for each entry of persPrefs.
        BuildPrefabs(game);

        // The canvas gets a RectTransform first, so Ui can parent children to it.
        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        game.gameCanv = canvas.GetComponent<Canvas>();
        game.signCont = Ui("signCont", canvas, 0, 0);
        game.uiObjects = BuildUi(game, canvas);
        // Index 14 is the joystick panel that BuildUi makes; changing BuildUi's order without
        // changing this index gives the wrong object.
        pers.joystick = game.uiObjects[14];
        return scene;
    }

    static void SetBalance(GameControll game, PersController pers) {
        // Five bikes, slowest and cheapest first: base speed rises from 300 to 400, turn speed
        // from 2 to 4 and cost from 0 to 1000.
        pers.persTypesProps.persParams = new[] { Bike(300, 2f, 0), Bike(320, 2.5f, 100), Bike(340, 3f, 250), Bike(370, 3.5f, 500), Bike(400, 4f, 1000) };
        pers.persDriftRange = 0.6f;
        pers.persDriftAngleSpeed = 6f;
        pers.persAccelCoef = 1.5f;
        pers.persAccelTime = 3f;
        pers.bonusRotationSpeed = 2f;
        pers.bonusRotationSpeedTime = 5f;
        pers.shieldTime = 5f;
        pers.persSpeedShopGameCoef = 10f;
        pers.persRotatShopgameCoef = 0.5f;
        pers.persChangePicAngle = 12f;
        pers.persScale = 1f;
        pers.timeBonus = 10f;

        // Three enemy types, each with a speed range, a turn range and a live time; Enemy gives
        // them all the same drift values.
        game.enemyTypesProps.enemyParams = new[] { Enemy(220, 260, 1.2f, 1.8f, 10), Enemy(250, 290, 1.5f, 2.2f, 12), Enemy(270, 310, 1.8f, 2.6f, 14) };
        game.enemyStartDest = 900f;
        game.distanceToHide = 2000f;
        game.createTimerForFirstEnemy = 3f;
        game.enemyScale = 1f;
        game.bonusStartNumMax = 3;
        game.bonusStartDest = 500f;
        game.bonusCreateTimer = 6f;
        game.bonusLiveTime = 8f;
        game.weaponLiveTime = 4f;
        game.weaponReloadTime = 3f;
        game.weaponCreateNum = 3;
        game.weaponCreateInterval = 0.25f;
        game.persCanDie = true;
        // Each tip has an English and a Russian text and a field colour: two gray, two green and
        // two red.
        game.helpItems = new[] {
            Tip("Steer with the joystick", "Управляй джойстиком", GameControll.ComponentType.Gray),
            Tip("Coins buy new bikes", "За монеты покупай новые байки", GameControll.ComponentType.Gray),
            Tip("Pick up bonuses", "Собирай бонусы", GameControll.ComponentType.Green),
            Tip("Thorns stop the chasers", "Шипы останавливают погоню", GameControll.ComponentType.Green),
            Tip("Barriers and spikes are deadly", "Барьеры и шипы смертельны", GameControll.ComponentType.Red),
            Tip("Do not let them catch you", "Не дай себя поймать", GameControll.ComponentType.Red) };
        game.numHelpOnScreenH = 5;
        game.numHelpOnScreenP = 3;
        game.numHelpOnScreenE = 2;
        // Rows are English then Russian; the null rows keep the later rows at their indices, so
        // texts[12] is still the shop title.
        string[][] texts = {
            new[] { "Owned", "Есть" }, new[] { "Equip", "Выбрать" }, null, null, null, null, null, null, null, null, null, null,
            new[] { "Shop", "Магазин" }, new[] { "Level", "Уровень" }, new[] { "Best", "Рекорд" }, new[] { "Pause", "Пауза" },
            new[] { "Results", "Итоги" }, new[] { "Help", "Помощь" }, new[] { "Not enough coins", "Не хватает монет" },
            new[] { "points", "очков" }, new[] { "Points", "Очки" }, new[] { "Best", "Рекорд" }, new[] { "Coins", "Монеты" },
            new[] { "Like the game? Rate it!", "Нравится игра? Оцени её!" }, new[] { "Watch a video for coins?", "Посмотреть видео за монеты?" },
            new[] { "Restore your purchases?", "Восстановить покупки?" }, new[] { "Better manoeuvres", "Лучше манёвренность" },
            new[] { "Higher speed", "Выше скорость" }, new[] { "No ads", "Без рекламы" }, new[] { "Coins: ", "Монеты: " },
            new[] { "Thorns: ", "Шипы: " }, new[] { "Buy?", "Купить?" } };
        // A null row yields empty English and Russian texts instead of throwing.
        game.gameSomeTexts = texts.Select(t => new GameControll.SomeTexts { text_eng = t?[0] ?? "", text_ru = t?[1] ?? "" }).ToArray();
        // Four traps; only barrier and spikes have canDamage set, and each broken sprite is the
        // trap name plus "_broken".
        game.trapProps = new[] { Trap("puddle", false), Trap("barrier", true), Trap("spikes", true), Trap("cones", false) };
        game.curLang = GameControll.LangType.System;
        // pointNames and points are parallel arrays of eleven entries, paired by index below, so
        // "trap2" gets 3 and "coin" gets 2.
        string[] pointNames = { "enemy0", "enemy1", "enemy2", "trap2", "trap1", "trap0", "trap3", "bonus", "second", "levelUp", "coin" };
        int[] points = { 10, 15, 20, 3, 4, 5, 6, 5, 1, 10, 2 };
        game.addPointsProp = pointNames.Select((n, i) => new GameControll.PointsTypes { name = n, point = points[i] }).ToArray();
        // Level thresholds are 0, 30 and 80 points; each level's three enemy chances add up to 1
        // (easy 1, 0, 0; medium 0.6, 0.4, 0; hard 0.3, 0.4, 0.3).
        game.levelsProps = new[] {
            Level("easy", 0, 2, 4, 7, 1f, 0f, 0f, 0.4f), Level("medium", 30, 3, 3, 6, 0.6f, 0.4f, 0f, 0.3f), Level("hard", 80, 4, 2, 5, 0.3f, 0.4f, 0.3f, 0.2f) };
        game.gameTimeSec = 60;
        game.pointToStarCoef = 0.5f;
        game.bToEWaitTimer = 2f;
        game.pToSWaitTimer = 1f;
        game.rateLinkAndroid = "market://details?id=com.example.bikechase";
        game.rateLinkIOS = "itms-apps://itunes.apple.com/app/id000000000";
        game.numPlaysBeforeRate = 3;
        game.addCoinsForVideo = 50;
        game.appAdKeyAndroid = "android-app-key";
        game.appAdKeyIOS = "ios-app-key";
        game.numPlaysBeforeBanner = 2;
        // Six store items whose numberInShop runs 0 to 5 in array order; the named arguments of
        // Item leave every unnamed reward at false or 0.
        game.realShopItems = new GameControll.RealShopItemData {
            manevrCoef = 1.2f, SpeedCoef = 1.2f, adsOffNum = 0,
            itemParam = new[] {
                Item("no_ads", "No ads", "Без рекламы", 0, 1.99f, true, removeBanner: true),
                Item("speed_boost", "Speed boost", "Ускорение", 1, 2.99f, true, addSpeed: true),
                Item("manoeuvre_boost", "Manoeuvre boost", "Манёвренность", 2, 2.99f, false, addManevr: true),
                Item("coins_1000", "1000 coins", "1000 монет", 3, 0.99f, false, addCoins: 1000),
                Item("thorns_10", "10 thorns", "10 шипов", 4, 0.99f, true, addThorns: 10),
                Item("super_pack", "Super pack", "Супер набор", 5, 4.99f, true, addManevr: true, addSpeed: true, removeBanner: true) } };
        game.basethorns = 3;
        game.linkToVK = "https://vk.com/example_bike_chase";
        game.linkToFB = "https://www.facebook.com/example.bike.chase";
        game.topColor = new Color(1f, 1f, 0.8f);
        game.backColor = new Color(1f, 0.3f, 0.3f);
        game.backColorBreak = new Color(1f, 0f, 0f);
        game.enemyLeftColor = new Color(0.2f, 0.4f, 1f);
        game.enemyRightColor = new Color(1f, 0.2f, 0.2f);
    }

    // Four tiles of 2999 x 2999, each a ground child 0 and then the same 16 trap slots, none on
    // the start lines x = 360 and y = 640 (mod 2999).
    static GameObject BuildFon() {
        // Tile t is placed at column t % 2 and row t / 2, 2999 units apart: tile 0 at (0, 0), 1 at
        // (2999, 0), 2 at (0, 2999), 3 at (2999, 2999).
        var fon = new GameObject("fon");
        for (int tile = 0; tile < 4; tile++) {
            GameObject t = Node("tile" + tile, fon, tile % 2 * 2999f, tile / 2 * 2999f);
            // The ground is added first, which makes it child 0 of each tile, before the trap
            // slots.
            Node("ground", t, 0, 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = new Sprite("ground");
            for (int slot = 0; slot < 16; slot++) {
                // Slots fill a 4 by 4 grid row by row: gx is the column and gy the row.
                int gx = slot % 4, gy = slot / 4;
                // Slots sit 750 apart from (700, 375), each shifted by -100 to 100 in steps of 50;
                // slot 0 lands at (600, 275) and slot 5 (gx 1, gy 1) at (1350, 1175).
                Node("trap" + slot, t, 700 + 750 * gx + ((gx * 7 + gy * 3) % 5 - 2) * 50, 375 + 750 * gy + ((gx * 3 + gy * 5) % 5 - 2) * 50,
                    typeof(SpriteRenderer), typeof(TrapScr));
            }
        }
        return fon;
    }

    /// <summary>
    /// Each prefab is built as a live object and then registered through Prefab; the returned
    /// object is stored in the matching GameControll field.
    /// </summary>
    static void BuildPrefabs(GameControll game) {
        game.persPrefs = new GameObject[5];
        for (int i = 0; i < 5; i++) {
            // Bike hierarchy: "pic" holds the sprite, a "thornExit" point 60 units below it, a
            // shadow and four lights, so these parts turn with the picture.
            var bike = new GameObject("bike" + i, typeof(UnitPicsCont));
            GameObject pic = Node("pic", bike, 0, 0, typeof(SpriteRenderer));
            Node("thornExit", pic, 0, -60);
            Node("shadow", pic, 0, 0, typeof(SpriteRenderer));
            UnitPicsCont upc = bike.GetComponent<UnitPicsCont>();
            // The three pictures are straight, left and right, in that order, for each bike index.
            upc.unitPics = Pics("bike" + i + "_straight", "bike" + i + "_left", "bike" + i + "_right");
            upc.unitLights = new[] { "lightStraight", "lightLeft", "lightRight", "backLight" }.Select(n => Node(n, pic, 0, 0, typeof(SpriteRenderer))).ToArray();
            // Two sound sources per bike; enemies get three.
            upc.sounds = new[] { bike.AddComponent<AudioSource>(), bike.AddComponent<AudioSource>() };
            game.persPrefs[i] = Prefab(bike);
        }
        game.enemyPrefabs = new GameObject[3];
        for (int i = 0; i < 3; i++) {
            // Enemies carry EnemyControll as well as UnitPicsCont, and their two lights sit 20
            // units to each side of the picture.
            var enemy = new GameObject("enemy" + i, typeof(EnemyControll), typeof(UnitPicsCont));
            GameObject pic = Node("pic", enemy, 0, 0, typeof(SpriteRenderer));
            Node("trail", pic, 0, 0, typeof(TrailRenderer));
            Node("smoke", pic, 0, 0, typeof(ParticleSystem));
            UnitPicsCont upc = enemy.GetComponent<UnitPicsCont>();
            upc.unitPics = Pics("enemy" + i + "_straight", "enemy" + i + "_left", "enemy" + i + "_right");
            upc.unitLights = new[] { Node("lightLeft", pic, -20, 0, typeof(SpriteRenderer)), Node("lightRight", pic, 20, 0, typeof(SpriteRenderer)) };
            upc.sounds = new[] { enemy.AddComponent<AudioSource>(), enemy.AddComponent<AudioSource>(), enemy.AddComponent<AudioSource>() };
            game.enemyPrefabs[i] = Prefab(enemy);
        }
        var bonus = new GameObject("bonus", typeof(BonusScr), typeof(Animator));
        // The collect clip is half a second long and names "EndAnim" as its end event.
        bonus.GetComponent<Animator>().clips = new[] { new AnimationClip { name = "BonusCollect", length = 0.5f, endEvent = "EndAnim" } };
        Node("icon", bonus, 0, 0, typeof(SpriteRenderer));
        game.bonusPref = Prefab(bonus);
        var thorn = new GameObject("thorn", typeof(WeaponScr), typeof(Animator));
        // The thorn's fall clip names "StopFall" as its end event.
        thorn.GetComponent<Animator>().clips = new[] { new AnimationClip { name = "weaponFall_0", length = 0.4f, endEvent = "StopFall" } };
        Node("pic", thorn, 0, 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = new Sprite("thorn");
        game.weaponPref = Prefab(thorn);
        var explosion = new GameObject("explosion", typeof(ParticleSystem));
        // With loop off, one explosion plays its particles once.
        explosion.GetComponent<ParticleSystem>().loop = false;
        game.explPref = Prefab(explosion);
        game.signPref = Prefab(new GameObject("sign", typeof(RectTransform), typeof(SignScr), typeof(Image)));
        var help = new GameObject("helpRow", typeof(RectTransform), typeof(Image));
        ((RectTransform)help.transform).sizeDelta = new Vector2(600, 80);
        Label("text", help);
        game.helpPref = Prefab(help);
    }

    /// <summary>
    /// Returns the 27 panels in a fixed order; the index of each panel is how GameControll, Build
    /// and Player reach it (14 is the joystick, 19 the help rows).
    /// </summary>
    static GameObject[] BuildUi(GameControll game, GameObject canvas) {
        var ui = new GameObject[27];
        ui[0] = Ui("unused", canvas, 360, 640);
        ui[1] = Ui("hud", canvas, 660, 1220);
        Icon("pauseBut", ui[1], "btn_pause");
        // The vehicle shop scrolls and carries ShopScr plus its mouse-up handler, which is given
        // the shop further down.
        ui[2] = Ui("vehicleShop", canvas, 360, 820, typeof(ScrollRect), typeof(ShopScr), typeof(ShopMouseUp));
        ui[3] = Ui("menuTitle", canvas, 360, 1000);
        Icon("logo", ui[3], null);
        // The best-score label is nested inside the bestLabel label, not beside it.
        Label("best", Label("bestLabel", ui[3]).gameObject);
        ui[4] = Ui("menuButtons", canvas, 360, 500);
        foreach (string button in new[] { "play", "shop", "help", "rating", "achievements" }) {
            Icon(button + "But", ui[4], "btn_" + button);
        }
        ui[5] = Ui("header", canvas, 360, 1180);
        Label("title", ui[5]);
        ui[6] = Ui("videoCoinsBut", canvas, 600, 1180, typeof(Image));
        ui[6].GetComponent<Image>().sprite = new Sprite("btn_video_coins");
        ui[7] = Ui("coins", canvas, 120, 1180);
        Label("amount", ui[7]);
        Icon("coinIcon", ui[7], "icon_coin");
        ui[8] = Ui("shopBar", canvas, 360, 1100, typeof(Image));
        ui[8].GetComponent<Image>().sprite = new Sprite("shop_bar");
        ui[9] = Ui("socialBut", canvas, 100, 100, typeof(Image));
        ui[10] = Ui("soundBut", canvas, 620, 100, typeof(Image));
        ui[11] = Ui("realShop", canvas, 360, 300, typeof(ScrollRect), typeof(ShopScr2), typeof(ShopMouseUp2));
        ui[12] = Ui("clock", canvas, 360, 1220);
        Label("time", ui[12]);
        Label("level", ui[12]);
        ui[13] = Ui("runScore", canvas, 120, 1220);
        Label("coins", ui[13]);
        Label("points", ui[13]);
        ui[14] = Ui("joystick", canvas, 360, 250, typeof(SimpleJoystick), typeof(Image));
        ui[14].GetComponent<Image>().sprite = new Sprite("joystick_area");
        ui[15] = Ui("thornBut", canvas, 620, 250, typeof(Button), typeof(Image));
        ui[15].GetComponent<Image>().sprite = new Sprite("btn_thorns");
        // The thorn button calls game.StartWeapon directly; its children are the icon, reload
        // fill, frame, count background and count text.
        ui[15].GetComponent<Button>().onClick.AddListener(game.StartWeapon);
        Icon("icon", ui[15], "icon_thorn");
        Icon("reloadBar", ui[15], "reload_fill");
        Icon("frame", ui[15], "thorn_frame");
        Icon("countBack", ui[15], "count_back");
        Label("count", ui[15]);
        ui[16] = Ui("backBut", canvas, 60, 1220, typeof(Image));
        ui[16].GetComponent<Image>().sprite = new Sprite("btn_back");
        ui[17] = Ui("pauseMenu", canvas, 360, 640);
        Icon("resumeBut", ui[17], "btn_resume");
        Icon("restartBut", ui[17], "btn_restart");
        Icon("menuBut", ui[17], "btn_menu");
        Icon("soundBut", ui[17], null);
        ui[18] = Ui("results", canvas, 360, 640);
        Icon("restartBut", ui[18], "btn_restart");
        // Only the continue and no-ads buttons on the results panel get an On Click here; the
        // other results buttons are images only.
        Icon("continueBut", ui[18], "btn_continue_video").AddComponent<Button>().onClick.AddListener(game.ShowVideoToContinue);
        Icon("menuBut", ui[18], "btn_menu");
        Icon("ratingBut", ui[18], "btn_rating");
        Icon("noAdsBut", ui[18], "btn_no_ads").AddComponent<Button>().onClick.AddListener(game.NoAddAtEndGame);
        Icon("shopBut", ui[18], "btn_shop");
        // The score table sits at a world position inside the results panel, with a coin icon and
        // three value and three caption labels.
        GameObject table = Ui("table", ui[18], 360, 800);
        Icon("coinIcon", table, "icon_coin");
        foreach (string label in new[] { "points", "best", "coins", "pointsLabel", "bestLabel", "coinsLabel" }) {
            Label(label, table);
        }
        ui[19] = Ui("helpRows", canvas, 360, 1000);
        ui[20] = Ui("helpPanel", canvas, 360, 640, typeof(Image));
        ui[20].GetComponent<Image>().sprite = new Sprite("help_panel");
        ui[21] = Ui("noCoins", canvas, 360, 640);
        Icon("window", ui[21], "window");
        Label("text", ui[21]);
        Icon("closeBut", ui[21], "btn_close");
        // The four popups share Popup's layout, so their yes, no and text children are found at
        // the same child indices.
        ui[22] = Popup("ratePrompt", canvas);
        ui[23] = Popup("videoOffer", canvas);
        Icon("coinIcon", ui[23], "icon_coin");
        Label("amount", ui[23]);
        ui[24] = Ui("restoreBut", canvas, 600, 1100, typeof(Image));
        ui[24].GetComponent<Image>().sprite = new Sprite("btn_restore");
        ui[25] = Popup("restorePrompt", canvas);
        ui[26] = Popup("purchaseDetails", canvas);

        // Each shop's mouse-up handler must be given its shop, since it is a separate component on
        // the same panel.
        ShopScr shop = ui[2].GetComponent<ShopScr>();
        ui[2].GetComponent<ShopMouseUp>().shop = shop;
        shop.itemPref = ItemPrefab(400, 600);
        shop.itemCont = Ui("itemCont", ui[2], 0, 820);
        shop.lArrow = Icon("lArrow", ui[2], "arrow_left");
        shop.rArrow = Icon("rArrow", ui[2], "arrow_right");
        Icon("thornIcon", ui[2], "icon_thorn");
        Label("thorns", ui[2]);
        // The vehicle shop uses the shared back button ui[16] and does not make its own.
        shop.backBut = ui[16];
        shop.butPics = Pics("btn_buy", "btn_equipped", "btn_equip");
        // One item per bike prefab, so the item count follows persPrefs.
        for (int i = 0; i < game.persPrefs.Length; i++) {
            GameObject item = Ui("bike item " + i, shop.itemCont, 0, 820, typeof(ItemScr));
            // The item's uiObjects are, in order, the picture, the manoeuvre and speed labels and
            // the buy button wired to that item's PressBut.
            item.GetComponent<ItemScr>().uiObjects = new[] { Icon("pic", item, null), Label("manoeuvre", item).gameObject, Label("speed", item).gameObject, ItemButton(item, item.GetComponent<ItemScr>().PressBut) };
        }

        ShopScr2 shop2 = ui[11].GetComponent<ShopScr2>();
        ui[11].GetComponent<ShopMouseUp2>().shop = shop2;
        shop2.itemPref = ItemPrefab(400, 500);
        shop2.itemCont = Ui("itemCont", ui[11], 0, 300);
        shop2.lArrow = Icon("lArrow", ui[11], "arrow_left");
        shop2.rArrow = Icon("rArrow", ui[11], "arrow_right");
        shop2.butPics = Pics("btn_buy_real", "btn_bought");
        for (int i = 0; i < game.realShopItems.itemParam.Length; i++) {
            // Each store item's picture is named "real_" plus its sku, and is written into the
            // shared itemParam entry that the billing list was also built from.
            game.realShopItems.itemParam[i].pic = new Sprite("real_" + game.realShopItems.itemParam[i].sku);
            GameObject item = Ui("real item " + i, shop2.itemCont, 0, 300, typeof(ItemScr2));
            // Store items have a picture, a name label and a button, but no stat labels.
            item.GetComponent<ItemScr2>().uiObjects = new[] { Icon("pic", item, null), Label("name", item).gameObject, ItemButton(item, item.GetComponent<ItemScr2>().PressBut) };
        }
        return ui;
    }

    /// <summary>
    /// The button's On Click runs press; under it are a state label and a price tag that holds the
    /// price label.
    /// </summary>
    static GameObject ItemButton(GameObject item, UnityAction press) {
        GameObject button = Icon("button", item, null);
        button.AddComponent<Button>().onClick.AddListener(press);
        Label("state", button);
        Label("price", Icon("priceTag", button, "price_tag"));
        return button;
    }

    /// <summary>
    /// An item prefab of the given size, used as the shop's item template.
    /// </summary>
    static GameObject ItemPrefab(float width, float height) {
        var item = new GameObject("shopItem", typeof(RectTransform));
        ((RectTransform)item.transform).sizeDelta = new Vector2(width, height);
        return Prefab(item);
    }

    // A window: child 0 the frame, 1 yes, 2 no, 3 the text.
    static GameObject Popup(string name, GameObject canvas) {
        GameObject popup = Ui(name, canvas, 360, 640);
        Icon("window", popup, "window");
        Icon("yesBut", popup, "btn_yes");
        Icon("noBut", popup, "btn_no");
        Label("text", popup);
        return popup;
    }

    /// <summary>The Benchmark03 scene: one object with the example script and a placeholder font.</summary>
    public static void BuildBenchmark03(int spawnType) {
        var benchmark = new GameObject("Benchmark03").AddComponent<TMPro.Examples.Benchmark03>();
        benchmark.SpawnType = spawnType;
        benchmark.NumberOfNPC = 12;
        benchmark.TheFont = new Font { name = "placeholder font", material = new Material { name = "placeholder font material" } };
    }

    /// <summary>
    /// Wraps one bike's base speed, turn speed and cost.
    /// </summary>
    static PersController.PersParams Bike(float speed, float rotation, int cost) {
        return new PersController.PersParams { persBaseSpeed = speed, persRotationSpeed = rotation, persCost = cost };
    }

    /// <summary>
    /// The min and max values become the x and y of each range; drift range 0.5 and drift speed 5
    /// are the same for every enemy.
    /// </summary>
    static GameControll.EnemyParams Enemy(float minSpeed, float maxSpeed, float minTurn, float maxTurn, float liveTime) {
        return new GameControll.EnemyParams { EnemySpeedMinMax = new Vector2(minSpeed, maxSpeed), EnemyRotationMinMax = new Vector2(minTurn, maxTurn),
            enemyDriftRange = 0.5f, enemyDriftAngleSpeed = 5f, enemyLiveTime = liveTime };
    }

    static GameControll.HelpItem Tip(string english, string russian, GameControll.ComponentType field) {
        return new GameControll.HelpItem { text_eng = english, text_ru = russian, PicFon = field };
    }

    static GameControll.TrapTypes Trap(string name, bool canDamage) {
        return new GameControll.TrapTypes { normalPic = new Sprite(name), destroyPic = new Sprite(name + "_broken"), scalePics = 1f, canDamage = canDamage };
    }

    static GameControll.LevelParams Level(string name, int points, int enemyMax, float minTimer, float maxTimer, float enemy0, float enemy1, float enemy2, float coins) {
        // The coin chance is kept and what is left is split evenly over the five other bonuses:
        // with coins 0.4, each other bonus gets 0.12, and all six add up to 1.
        float other = (1f - coins) / 5f;
        return new GameControll.LevelParams { name = name, pointsToStart = points, enemyMax = enemyMax, enemyStartTimerRandom = new Vector2(minTimer, maxTimer),
            enemyChances = new GameControll.EnemyChances { enemy_0_chance = enemy0, enemy_1_chance = enemy1, enemy_2_chance = enemy2 },
            bonusChances = new GameControll.BonusChances { bonusCoin = coins, bonusSpeed = other, bonusInvisible = other, bonusManevr = other, bonusWeapon = other, bonusTime = other } };
    }

    /// <summary>
    /// Only the rewards named at a call site differ from false or 0; numberInShop is given by the
    /// caller, not worked out from the array position.
    /// </summary>
    static GameControll.RealItemParam Item(string sku, string english, string russian, int number, float cost, bool showListWind,
        bool addManevr = false, bool addSpeed = false, bool removeBanner = false, int addCoins = 0, int addThorns = 0) {
        return new GameControll.RealItemParam { sku = sku, name_eng = english, name_ru = russian, numberInShop = number, cost = cost, showListWind = showListWind,
            addManevr = addManevr, addSpeed = addSpeed, removeBanner = removeBanner, addCoins = addCoins, addThorns = addThorns };
    }

    static Sprite[] Pics(params string[] names) {
        // One sprite per name, in the order given.
        return names.Select(n => new Sprite(n)).ToArray();
    }

    /// <summary>
    /// Registers the object with the engine host as a prefab and hands back the same object, so
    /// callers can store it inline.
    /// </summary>
    static GameObject Prefab(GameObject go) {
        EngineHost.MakePrefab(go);
        return go;
    }

    /// <summary>
    /// Sets localPosition, so x and y are offsets from the parent; Ui below sets world positions
    /// instead.
    /// </summary>
    static GameObject Node(string name, GameObject parent, float x, float y, params Type[] types) {
        var go = new GameObject(name, types);
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static GameObject Ui(string name, GameObject parent, float x, float y, params Type[] types) {
        // A RectTransform is always first in the component list, ahead of any types the caller
        // passes.
        var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(types).ToArray());
        go.transform.SetParent(parent.transform);
        // This is a world position, so children made by Icon and Label start exactly where their
        // parent is.
        go.transform.position = new Vector3(x, y);
        return go;
    }

    static GameObject Icon(string name, GameObject parent, string sprite) {
        GameObject go = Ui(name, parent, parent.transform.position.x, parent.transform.position.y, typeof(Image));
        // A null name leaves the Image with no sprite, for images whose sprite is set later or
        // never.
        go.GetComponent<Image>().sprite = sprite == null ? null : new Sprite(sprite);
        return go;
    }

    /// <summary>
    /// Puts a TextMeshPro UI text at its parent's position and returns the text component rather
    /// than the object.
    /// </summary>
    static TextMeshProUGUI Label(string name, GameObject parent) {
        return Ui(name, parent, parent.transform.position.x, parent.transform.position.y, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
    }

    static void Set(object target, string field, object value) {
        // If the field name does not match a private instance field, GetField returns null and
        // this call throws a NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
