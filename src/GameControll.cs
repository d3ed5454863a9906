/*
 * Runs a top-down chase round on one MonoBehaviour: it spawns pooled enemies, bonuses, spikes,
 * explosions and screen-edge markers around the camera, tests their distances against the player
 * and the background traps each frame, and turns hits into points, levels, coins or the player's
 * death. Screen flow is driven by the string curLocation together with ShowUIObjects, which hides
 * every entry of uiObjects and then shows a chosen index set. ReloadGame returns every active
 * object to its pool and resets the round counters; it runs on each entry into the menu, the shop,
 * a new round or a restart. After death a short timer leads to EndGame, which credits coins,
 * records the best score, may show an interstitial or the rate window, and then Update drains the
 * on-screen point counter. Purchases, ads and leaderboards go through helper components on the
 * same object, and purchase results come back through the event bound in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using UnityEngine.SocialPlatforms;

using Branovia.BitcoinDealer.Library.Common;
using TMPro;

public class GameControll : MonoBehaviour
{
    /// <summary>
    /// These Inspector values tune the rounds. The arrays among them are read at fixed indices by
    /// the methods below, so each must be at least as long as the highest index used; for example,
    /// addPointsProp is read up to index 10.
    /// </summary>
    [Header("Параметры для смены баланса игры:")]
    [Space]
    [Tooltip("Характеристики трех врагов")]
    public EnemyTypesProps enemyTypesProps;

    [Tooltip("Враг появляется на этой дистанции от игрока")]
    public float enemyStartDest;

    [Tooltip("Если враг на такой дистанции от игрока, то он пропадает")]
    public float distanceToHide;

    [Tooltip("через скольк осекунд появится первый враг")]
    public float createTimerForFirstEnemy;

    [Tooltip("масштаб мотоциклов врагов")]
    public float enemyScale;

    [Tooltip("Максимальное кол-во бонусов которые появятся в одной партии.")]
    public int bonusStartNumMax;

    [Tooltip("Дистанция до бонусов при их появлении")]
    public float bonusStartDest;

    [Tooltip("Время через которое появляются бонусы")]
    public float bonusCreateTimer;

    [Tooltip("Время жизни бонусов")]
    public float bonusLiveTime;



    [Tooltip("Время жизни шипов")]
    public float weaponLiveTime;

    [Tooltip("Время перезарядки шипов")]
    public float weaponReloadTime;

    [Tooltip("Сколько шипов вылетит за один раз")]
    public int weaponCreateNum;

    [Tooltip("интервал между появлением каждого шипа")]
    public float weaponCreateInterval;

    [Tooltip("Если галочка выключена, персонаж не будет умирать. Для тестирования")]
    public bool persCanDie;

    [Tooltip("данные хелпов")]
    public HelpItem[] helpItems;

    [Tooltip("сколько полосок будет в хелпе")]
    public int numHelpOnScreenH;

    [Tooltip("сколько полосок будет на паузе")]
    public int numHelpOnScreenP;

    [Tooltip("сколько полосок будет в клнце игры")]
    public int numHelpOnScreenE;

    [Tooltip("Тексты в игре")]
    public SomeTexts[] gameSomeTexts;

    [Tooltip("Настройки преград")]
    public TrapTypes[] trapProps;

    [Tooltip("Текущий язык. Англ, рус, или определяется системой")]
    public LangType curLang;

    /// <summary>
    /// Indices 0 to 2 score enemy kills by enemy type, 3 to 6 score touching a harmless trap by
    /// trap type, 7 any pickup other than a coin, 8 each elapsed second of the clock, 9 a level-up
    /// and 10 a coin pickup.
    /// </summary>
    [Tooltip("Скольк ои за что начисляется очков")]
    public PointsTypes[] addPointsProp;

    /// <summary>
    /// Entry 0 is the level every round starts on; AddPoints moves to the next entry once its
    /// pointsToStart is reached and never goes past the last entry.
    /// </summary>
    [Tooltip("настройки уровней")]
    public LevelParams[] levelsProps;

    [Tooltip("Время игры")]
    public int gameTimeSec;

    /// <summary>
    /// At round end the player is credited floor(points × this) coins at once, and the on-screen
    /// coin counter then rises by this amount for each point drained.
    /// </summary>
    [Tooltip("Коэффициент превращения очков в звезды. Сколько дается звезд за одно очко")]
    public float pointToStarCoef;

    [Tooltip("Время ожидания, после смерти и до окна результатов")]
    public float bToEWaitTimer;

    [Tooltip("Время ожидания, перед тем как очки начну тпревращатсья в звезды")]
    public float pToSWaitTimer;

    [Tooltip("ссылка для пальца на андроид")]
    public string rateLinkAndroid;

    [Tooltip("ссылка для пальца на иос")]
    public string rateLinkIOS;

    [Tooltip("кол-во игр перед тем как вылезет окно оценить")]
    public int numPlaysBeforeRate;

    [Tooltip("Сколько монет добавится при просмотре видео")]
    public int addCoinsForVideo;

    public string appAdKeyAndroid;
    public string appAdKeyIOS;

    [Tooltip("кол-во игр перед тем как вылезет большой баннер")]
    public int numPlaysBeforeBanner;

    [Tooltip("Покупки за реал")]
    public RealShopItemData realShopItems;

    [Tooltip("Сколько шипов дается в начале игры")]
    public int basethorns;

    [Tooltip("ссылка на группу в вк")]
    public string linkToVK;

    [Tooltip("ссылка на группу в фб")]
    public string linkToFB;

    public Color topColor;
    public Color backColor;
    public Color backColorBreak;
    public Color enemyLeftColor;
    public Color enemyRightColor;

    [Space]
    [Header("Параметры не влияющие на баланс игры:")]

    public GameObject[] enemyPrefabs;

    public PersController persScr;
    public GameObject[] persPrefs;
    public GameObject gameCont;
    public Sprite[] namePics;
    public Sprite[] persPicsForShop;

    /// <summary>
    /// Screens and widgets are addressed only by index: 5 holds the title text, 7 the total money,
    /// 12 the clock and level labels, 13 the round coins and points, 15 the spike button, 18 the
    /// results window, 19 the help list, and 22, 23, 25 and 26 the rate, video, restore and
    /// purchase-list windows.
    /// </summary>
    public GameObject[] uiObjects;

    public GameObject bonusPref;
    public GameObject weaponPref;
    public GameObject explPref;

    public GameObject bonusCont;
    public GameObject weaponCont;
    public GameObject explCont;

    public Sprite[] bonusPics;
    public Canvas gameCanv;

    public GameObject signPref;
    public Sprite[] signPic;
    public GameObject signCont;

    public Sprite[] uiPicItems;

    public GameObject helpPref;

    public Sprite[] coloredFields;

//==============================================

    private int uI;
    /// <summary>
    /// uI and uJ are loop indices shared by several methods; the nested collision loops in Update
    /// reuse uJ inside the uI loop, so a method called from inside those loops that changed them
    /// would disturb the iteration.
    /// </summary>
    private int uJ;

    /// <summary>
    /// One pool per enemy type, indexed by EnemyControll.enemyType; Start adds the three inner
    /// lists before any enemy can be created.
    /// </summary>
    private List<List<GameObject>> enemyPull = new List<List<GameObject>>();
    /// <summary>
    /// Each Pull/Active pair works the same way: Pull holds objects waiting for reuse, Active holds
    /// live objects that Update processes and returns to Pull when they are finished.
    /// </summary>
    private List<GameObject> enemyActive = new List<GameObject>();

    private List<GameObject> bonusPull = new List<GameObject>();
    private List<GameObject> bonusActive = new List<GameObject>();

    private List<GameObject> weaponPull = new List<GameObject>();
    private List<GameObject> weaponActive = new List<GameObject>();

    private List<GameObject> explPull = new List<GameObject>();
    private List<GameObject> explActive = new List<GameObject>();

    private List<GameObject> signPull = new List<GameObject>();
    private List<GameObject> signActive = new List<GameObject>();

    private float timerEnemyCreate;
    private GameObject enemy;
    private Camera cam;
    private bool gameStart;

    private float bonusTimer;
    private float curWeaponCreatedNum;
    private float curWeaponReloadTime;
    private bool startCreateWeapon;
    private float weaponCreateTimer;

    /// <summary>
    /// Start rescales this to 80 / 2 × (persScale + enemyScale), so with both scales at 1 it stays
    /// 80. Player–enemy and enemy–enemy hits use the full value; spike hits, trap reach and the
    /// pickup radius are built from halves of it.
    /// </summary>
    private float distanceToHit = 80;

    /// <summary>
    /// Scratch values for placing and turning the edge markers in Update.
    /// </summary>
    private float signCoef;
    private float signRotation;

    private ShopScr shop;
    private ShopScr2 shop2;
    public Audio audioScr;

    /// <summary>
    /// Remaining round seconds; oldTime trails it so ChangeGameTime can detect each whole-second
    /// crossing and award the per-second points once per crossing.
    /// </summary>
    private float gameTime;
    private float oldTime;

    /// <summary>
    /// Seconds between enemy spawns; it starts at createTimerForFirstEnemy and is redrawn from the
    /// current level's enemyStartTimerRandom range after every spawn.
    /// </summary>
    private float curCreateEnemyTimer;

    /// <summary>
    /// Set by BeforeEndGame; while true, the round block in Update is skipped, so nothing moves,
    /// spawns or collides during the death delay.
    /// </summary>
    private bool persDeath;

    private GameObject weapon;

    private Image weaponReloadBar;

    private string curLocation;

    public Sprite[] snIcos;

    private GameObject trapU;

    /// <summary>
    /// curPoints is also the counter drained on the results screen, so it is snapshotted into
    /// savePoints in EndGame before the drain begins.
    /// </summary>
    private int curPoints;
    private int curLevel;

    /// <summary>
    /// A float because the end-of-round drain adds pointToStarCoef, which may be fractional, for
    /// each point; labels show it floored.
    /// </summary>
    private float curMoney;

    /// <summary>
    /// Tracks whether the countdown sound is playing so PlayCountSound is called only when the
    /// state changes.
    /// </summary>
    private bool sndCoundPlay;

    private float timerChangeCountEndGame;
    private float pointToStarSpeed;

    private string rateLink;

    private int numGamePlayed;
    /// <summary>
    /// Counts down once per EndGame; at zero or below the rate window is offered, and CloseRateWind
    /// resets it to numPlaysBeforeRate.
    /// </summary>
    private int numPBeforeRate;

    private SaveGameScr save;

    /// <summary>
    /// addPointsWaitTimer delays the start of the results drain; endGameWaitTimer is the pause
    /// between death and the results screen.
    /// </summary>
    private float addPointsWaitTimer;
    private float endGameWaitTimer;

    /// <summary>
    /// Remembered by PressBuyRealItem so AgreeBuyRealItem, called later from the list window, knows
    /// which item to buy.
    /// </summary>
    private int curRealItemNum;

    /// <summary>
    /// Set true by PressStartGame and false after one video continue, which enables the results
    /// window's continue button at most once until the next PressStartGame.
    /// </summary>
    private bool canContinueAfterVideo;

    /// <summary>
    /// Snapshot taken in EndGame before the score drain so RestartGameAfterShowVideo can resume the
    /// round with the same points, level and collected coins and take back the coins EndGame
    /// credited.
    /// </summary>
    private int savePoints;
    private int saveLevel;
    private int saveCollectedMoney;
    private int saveMoneyToRemove;

    private string linkToSS;

 



    /// <summary>
    /// Binds the purchase callback before Start runs; the sku reported by the purchase helper is
    /// mapped back to its index in realShopItems.itemParam by exact string match, and that index is
    /// passed to CompleteBuyRealItem.
    /// </summary>
    private void Awake()
    {
        Application.targetFrameRate = 60;
        GetComponent<PremPurchaseHelper>().OnApplyPurchase += (string sku) => { 

            CompleteBuyRealItem(System.Array.FindIndex(realShopItems.itemParam, item => item.sku.Equals(sku))); 
        };
    }

    /// <summary>
    /// Order matters here: language and texts are set before any label is written, the enemy pools
    /// and persScr exist before ReloadGame runs, and the player created here is replaced by the one
    /// ReloadGame creates inside PressToMainMenu, after the save has been loaded.
    /// </summary>
    private void Start()
    {
        


        // The Inspector choice is compared by enum name. System picks Russian only when the device
        // language is Russian and English otherwise; GD.curLang 0 then selects English texts and 1
        // Russian across the whole class.
        if (curLang.ToString() == "System")
        {
            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                GD.curLang = 1;
            }
            else
            {
                GD.curLang = 0;
            }
        }
        else if (curLang.ToString() == "Eng")
        {
            GD.curLang = 0;
        }
        else
        {
            GD.curLang = 1;
        }

        // English selects the first social icon and the FB link, Russian the second icon and the
        // VK link, and OpenLinkToSN later opens whichever was chosen.
        if (GD.curLang == 0)
        {
            linkToSS = linkToFB;
            uiObjects[9].GetComponent<Image>().sprite = snIcos[0];
        }
        else
        {
            linkToSS = linkToVK;
            uiObjects[9].GetComponent<Image>().sprite = snIcos[1];
        }


        // Copies Inspector texts into the per-language tables; the count comes from
        // GD.someTexts[0], so gameSomeTexts needs at least that many entries in the same order as
        // the indices used by the labels.
        for (uI = 0; uI < GD.someTexts[0].Length; uI++)
        {
            GD.someTexts[0][uI] = gameSomeTexts[uI].text_eng;
            GD.someTexts[1][uI] = gameSomeTexts[uI].text_ru;
        }

        numPBeforeRate = numPlaysBeforeRate;


        cam = Camera.main;
        audioScr = GetComponent<Audio>();
        // Three inner pools, one per enemy type, matching the three weights in EnemyChances and
        // the three rolls CreateEnemy can produce.
        enemyPull.Add(new List<GameObject>());
        enemyPull.Add(new List<GameObject>());
        enemyPull.Add(new List<GameObject>());
        persScr = GetComponent<PersController>();
        persScr.ChangeBlockPics(true, false);

        distanceToHit = distanceToHit / 2 * (persScr.persScale + enemyScale);

        CreatePers(new Vector2(0,1));

        shop = uiObjects[2].GetComponent<ShopScr>();
        shop2 = uiObjects[11].GetComponent<ShopScr2>();

        

        // The fill image is child 1 of the spike button; Update and StartWeapon drive its
        // fillAmount from the reload timer.
        weaponReloadBar = uiObjects[15].transform.GetChild(1).GetComponent<Image>();

        rateLink = rateLinkAndroid; 

        save = GetComponent<SaveGameScr>();
        save.LoadGame();

        audioScr.ChangeVolume();
        // A zero change only refreshes the money label from the loaded total and writes the save
        // again.
        ChangeMoney(0);
        // CreateShopData appends to lists without clearing them, so it runs once here, after
        // persScr has been fetched.
        CreateShopData();
        // Passing true skips the click sound that PressToMainMenu otherwise plays.
        PressToMainMenu(true);
    }

    /// <summary>
    /// Spawns the player prefab selected by GD.curPers at half of GD.scW and GD.scH inside
    /// gameCont, hands it to persScr, and gives it the sound entries 17 and 22 from audioScr.
    /// </summary>
    public void CreatePers(Vector2 pos)
    {
        GameObject go = Instantiate(persPrefs[GD.curPers], new Vector2(GD.scW / 2, GD.scH / 2), Quaternion.identity, gameCont.transform);
        persScr.StartPers(go);

        persScr.ReloadSounds(audioScr.soundsData[17].clip[0], audioScr.soundsData[17].volume, audioScr.soundsData[22].clip[0], audioScr.soundsData[22].volume);
    }

    /// <summary>
    /// Runs each frame in this order: results drain, death delay, back key, shop refresh, spike
    /// pool top-up, player update and then, only while a round runs and the player lives, spawning,
    /// clock, bonuses, collisions, markers, spikes and explosions. Each removal from an Active list
    /// is followed by stepping the index back so the next element is not skipped.
    /// </summary>
    private void Update()
    {
        // The results drain runs only while points remain, which also keeps the zero-score case
        // from using the divisor set in EndGame.
        if (curLocation == "end" && curPoints > 0)
        {
            // First waits pToSWaitTimer seconds; the sound plays once, on the frame the wait runs
            // out.
            if (addPointsWaitTimer > 0)
            {
                addPointsWaitTimer -= Time.deltaTime;
                if (addPointsWaitTimer <= 0)
                {
                    audioScr.PlaySnd(7);
                }
            }
            else
            {
                // Subtracting the step keeps the leftover time, but at most one point drains per
                // frame. With 70 points the step is 0.02 s, so at 60 frames per second the counter
                // empties in about 70 frames; larger scores are capped by the frame rate and take
                // longer than 1.4 s.
                timerChangeCountEndGame += Time.deltaTime;
                if (timerChangeCountEndGame >= pointToStarSpeed)
                {
                    timerChangeCountEndGame -= pointToStarSpeed;
                    curPoints--;
                    if (curPoints < 0)
                    {
                        curPoints = 0;
                    }
                    else
                    {
                        // curMoney here only feeds the label; the coins themselves were already
                        // credited by ChangeMoney in EndGame.
                        curMoney += pointToStarCoef;
                    }
                }
                uiObjects[18].transform.GetChild(6).GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + curPoints;
                uiObjects[18].transform.GetChild(6).GetChild(3).GetComponent<TextMeshProUGUI>().text = "" + Mathf.FloorToInt(curMoney);
            }
        }

        // BeforeEndGame sets the location to before and arms this timer; EndGame runs once when it
        // reaches zero.
        if (curLocation == "before" && endGameWaitTimer > 0)
        {
            endGameWaitTimer -= Time.deltaTime;
            if (endGameWaitTimer <= 0)
            {
                EndGame();
            }
        }

        // The back key quits from the menu and returns to the menu from the help and shop screens;
        // other screens ignore it.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            switch (curLocation)
            {
                case "menu":
                    Application.Quit();
                    break;
                case "help":
                    PressToMainMenu();
                    break;
                case "shop":
                    PressToMainMenu();
                    break;
            }
        }

        // Both shop components are refreshed every frame while the shop screen is shown.
        if (uiObjects[2].activeSelf)
        {
            shop.UpdateShop();
            shop2.UpdateShop();
        }

        // Adds at most one spare spike per frame until the pool holds 30, so creating instances is
        // spread over frames rather than done during a burst.
        CreateFreeWeapon();

        // The player is updated even outside a round; gameStart tells persScr whether a round is
        // running.
        if (persScr.pers != null)
        {
            persScr.PersUpdate(gameStart);
        }
        if (gameStart == true && persDeath == false)
        {
            timerEnemyCreate += Time.deltaTime;
            // Leftover time is kept on a spawn: with an interval of 2.5 s and a timer of 2.6 s, an
            // enemy spawns and the timer restarts at 0.1 s against the newly drawn interval.
            if (timerEnemyCreate >= curCreateEnemyTimer)
            {
                if (enemyActive.Count < levelsProps[curLevel].enemyMax)
                {
                    timerEnemyCreate -= curCreateEnemyTimer;
                    curCreateEnemyTimer = Random.Range(levelsProps[curLevel].enemyStartTimerRandom.x, levelsProps[curLevel].enemyStartTimerRandom.y);
                    CreateEnemy();
                }
                else
                {
                    // Holding the timer at the interval makes the spawn happen on the first frame
                    // a slot frees up below enemyMax.
                    timerEnemyCreate = curCreateEnemyTimer;
                }
            }

            // ChangeGameTime may call BeforeEndGame when the clock hits zero; the rest of this
            // frame's round block still runs.
            ChangeGameTime();



             // Leftover time is kept here too, so one batch of bonuses appears every
             // bonusCreateTimer seconds on average.
             bonusTimer += Time.deltaTime;
            if (bonusTimer >= bonusCreateTimer)
            {
                bonusTimer -= bonusCreateTimer;
                CreateBonus();
            }

            for (uI = 0; uI < enemyActive.Count; uI++)
            {                
                // Each enemy moves first, and every test below uses its new position.
                enemyActive[uI].GetComponent<EnemyControll>().EnemyUpdate();
                
                if (enemyActive[uI].GetComponent<EnemyControll>().death == false)
                {
                    // Player and enemy collide when their pictures' centres are within
                    // distanceToHit; the enemy always dies and scores by its type, while the round
                    // ends only if persCanDie is ticked.
                    if (Vector2.Distance(enemyActive[uI].GetComponent<EnemyControll>().enemyPic.transform.position, persScr.persPic.transform.position) <= distanceToHit)
                    {
                        enemyActive[uI].GetComponent<EnemyControll>().death = true;
                        CreateExplosion(new Vector2(enemyActive[uI].transform.position.x, enemyActive[uI].transform.position.y), "enemy");
                        AddPoints(addPointsProp[enemyActive[uI].GetComponent<EnemyControll>().enemyType].point);

                        if (persCanDie)
                        {
                            BeforeEndGame();
                        }
                    }


                    if (enemyActive[uI].GetComponent<EnemyControll>().death == false)
                    {
                        // Uses the enemy root rather than its picture. An enemy that drifts beyond
                        // distanceToHide is marked dead without points or explosion, then goes
                        // through the normal death delay back to its pool.
                        if (Vector2.Distance(enemyActive[uI].transform.position, persScr.persPic.transform.position) >= distanceToHide)
                        {
                            enemyActive[uI].GetComponent<EnemyControll>().death = true;
                            print("DistanceEnemyHide");
                        }
                    }



                    // Starting at uI + 1 tests each pair once; both enemies of a colliding pair
                    // die, explode and score.
                    for (uJ = uI + 1; uJ < enemyActive.Count; uJ++)
                    {
                        if (enemyActive[uI].GetComponent<EnemyControll>().death == false && enemyActive[uJ].GetComponent<EnemyControll>().death == false)
                        {
                            if (Vector2.Distance(enemyActive[uI].GetComponent<EnemyControll>().enemyPic.transform.position, enemyActive[uJ].GetComponent<EnemyControll>().enemyPic.transform.position) <= distanceToHit)
                            {
                                enemyActive[uI].GetComponent<EnemyControll>().death = true;
                                enemyActive[uJ].GetComponent<EnemyControll>().death = true;


                                CreateExplosion(new Vector2(enemyActive[uI].transform.position.x, enemyActive[uI].transform.position.y), "enemy");
                                CreateExplosion(new Vector2(enemyActive[uJ].transform.position.x, enemyActive[uJ].transform.position.y), "enemy");

                                AddPoints(addPointsProp[enemyActive[uI].GetComponent<EnemyControll>().enemyType].point);
                                AddPoints(addPointsProp[enemyActive[uJ].GetComponent<EnemyControll>().enemyType].point);
                            }
                        }
                    }

                    for (uJ = 0; uJ < weaponActive.Count; uJ++)
                    {
                        // A spike hits at half distanceToHit measured to its first child, and it
                        // is pooled only when it kills a live enemy; stepping uJ back after
                        // RemoveAt keeps the next spike from being skipped.
                        if (Vector2.Distance(enemyActive[uI].GetComponent<EnemyControll>().enemyPic.transform.position, weaponActive[uJ].transform.GetChild(0).position) <= distanceToHit / 2)
                        {
                            if (enemyActive[uI].GetComponent<EnemyControll>().death == false)
                            {
                                enemyActive[uI].GetComponent<EnemyControll>().death = true;
                                CreateExplosion(new Vector2(enemyActive[uI].transform.position.x, enemyActive[uI].transform.position.y), "enemy");

                                AddPoints(addPointsProp[enemyActive[uI].GetComponent<EnemyControll>().enemyType].point);

                                weaponPull.Add(weaponActive[uJ]);
                                weaponActive[uJ].SetActive(false);
                                weaponActive.RemoveAt(uJ);
                                uJ -= 1;
                            }
                        }
                    }


                    // The background has four trap tiles. Comparing the picture position with
                    // persScr.fon and fonPicSize picks child 0 or 2 when x is within the first
                    // width and 1 or 3 otherwise, and 0 or 1 when y is within the first height and
                    // 2 or 3 otherwise; only traps on that tile are tested.
                    if (enemyActive[uI].GetComponent<EnemyControll>().death == false)
                    {
                        if (enemyActive[uI].GetComponent<EnemyControll>().enemyPic.transform.position.x - persScr.fon.transform.position.x - distanceToHit / 2 < persScr.fonPicSize.x)
                        {
                            if (enemyActive[uI].GetComponent<EnemyControll>().enemyPic.transform.position.y - persScr.fon.transform.position.y - distanceToHit < persScr.fonPicSize.y)
                            {
                                enemyActive[uI].GetComponent<EnemyControll>().onFonNum = 0;
                            }
                            else
                            {
                                enemyActive[uI].GetComponent<EnemyControll>().onFonNum = 2;
                            }

                        }
                        else if (enemyActive[uI].GetComponent<EnemyControll>().enemyPic.transform.position.y - persScr.fon.transform.position.y - distanceToHit < persScr.fonPicSize.y)
                        {
                            enemyActive[uI].GetComponent<EnemyControll>().onFonNum = 1;
                        }
                        else
                        {
                            enemyActive[uI].GetComponent<EnemyControll>().onFonNum = 3;
                        }

                        // Child 0 of each tile is skipped, so traps are children from index 1
                        // onward.
                        for (uJ = 1; uJ < persScr.fon.transform.GetChild(enemyActive[uI].GetComponent<EnemyControll>().onFonNum).childCount; uJ++)
                        {
                           
                            trapU = persScr.fon.transform.GetChild(enemyActive[uI].GetComponent<EnemyControll>().onFonNum).GetChild(uJ).gameObject;
                            // Trap reach grows with picScale: with distanceToHit 80 and picScale 1
                            // the reach is 40 + 40 = 80, and with picScale 0.5 it is 40 + 20 = 60.
                            if (Vector2.Distance(enemyActive[uI].GetComponent<EnemyControll>().enemyPic.transform.position, trapU.transform.position) <= distanceToHit / 2 + distanceToHit / 2 * trapU.GetComponent<TrapScr>().picScale)
                            {
                                if (trapU.activeSelf)
                                {
                                    if (trapU.GetComponent<TrapScr>().destroyed == false)
                                    {
                                        // Enemies affect traps only while their picture lies
                                        // within the camera's area of half GD.scW and half GD.scH
                                        // around cam, with half distanceToHit as vertical margin
                                        // and a quarter as horizontal margin.
                                        if (enemyActive[uI].GetComponent<EnemyControll>().enemyPic.transform.position.y + distanceToHit / 2 >= cam.transform.position.y - GD.scH / 2)
                                        {

                                            if (enemyActive[uI].GetComponent<EnemyControll>().enemyPic.transform.position.y - distanceToHit / 2 <= cam.transform.position.y + GD.scH / 2)
                                            {
                                                if (enemyActive[uI].GetComponent<EnemyControll>().enemyPic.transform.position.x + distanceToHit / 4 >= cam.transform.position.x - GD.scW / 2)
                                                {

                                                    if (enemyActive[uI].GetComponent<EnemyControll>().enemyPic.transform.position.x - distanceToHit / 4 <= cam.transform.position.x + GD.scW / 2)
                                                    {
                                                        if (trapU.GetComponent<TrapScr>().canDamage)
                                                        {
                                                            enemyActive[uI].GetComponent<EnemyControll>().death = true;
                                                            CreateExplosion(new Vector2(enemyActive[uI].transform.position.x, enemyActive[uI].transform.position.y), "enemy");

                                                            AddPoints(addPointsProp[enemyActive[uI].GetComponent<EnemyControll>().enemyType].point);

                                                        }

                                                        // The trap is destroyed on contact even when it is
                                                        // harmless; only a canDamage trap kills the enemy
                                                        // and scores.
                                                        persScr.DestroyTrapNum(trapU.GetComponent<TrapScr>().num);
                                                    }
                                                }
                                  
                                            }
                                        }
                                    }
                                }
                            }

                        }

                    }





                }

                // A dead enemy stays in the list until its waitAfterDeath reaches 5. Before that,
                // while its picture's sprite renderer is enabled, its effects are stopped and
                // children 2 and 3 are hidden; afterwards its marker is released and the enemy
                // returns to the pool of its type.
                if (enemyActive[uI].GetComponent<EnemyControll>().death == true)
                {
                    if (enemyActive[uI].GetComponent<EnemyControll>().waitAfterDeath < 5)
                    {
                        if (enemyActive[uI].transform.GetChild(0).GetComponent<SpriteRenderer>().enabled)
                        {
                            enemyActive[uI].GetComponent<EnemyControll>().StartEffects(false);
                            enemyActive[uI].transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
                            enemyActive[uI].transform.GetChild(0).GetChild(3).gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // Clearing the marker's target lets the marker loop below pool it in this
                        // same frame, since it runs after this loop.
                        enemyActive[uI].GetComponent<EnemyControll>().sign.GetComponent<SignScr>().target = null;
                        enemyActive[uI].GetComponent<EnemyControll>().sign = null;
                                       
                        enemyActive[uI].SetActive(false);
                        enemyPull[enemyActive[uI].GetComponent<EnemyControll>().enemyType].Add(enemyActive[uI]);
                        enemyActive.RemoveAt(uI);
                        uI -= 1;
                    }
                }
            }



            // Same four-tile choice as for enemies, applied to the player's picture.
            if (persScr.persPic.transform.position.x - persScr.fon.transform.position.x - distanceToHit / 2 < persScr.fonPicSize.x)
            {
                if (persScr.persPic.transform.position.y - persScr.fon.transform.position.y - distanceToHit < persScr.fonPicSize.y)
                {
                    persScr.onFonNum = 0;
                }
                else
                {
                    persScr.onFonNum = 2;
                }
 
            }
            else if (persScr.persPic.transform.position.y - persScr.fon.transform.position.y - distanceToHit < persScr.fonPicSize.y)
            {
                persScr.onFonNum = 1;
            }
            else
            {
                persScr.onFonNum = 3;
            }


            // Unlike the enemy test, the player is tested against its tile's traps wherever it is,
            // with no camera-view condition.
            for (uJ = 1; uJ < persScr.fon.transform.GetChild(persScr.onFonNum).childCount; uJ++)
            {

                trapU = persScr.fon.transform.GetChild(persScr.onFonNum).GetChild(uJ).gameObject;
                if (Vector2.Distance(persScr.persPic.transform.position, trapU.transform.position) <= distanceToHit / 2 + distanceToHit / 2 * trapU.GetComponent<TrapScr>().picScale)
                {
                    if (trapU.activeSelf)
                    {
                        if (trapU.GetComponent<TrapScr>().destroyed == false)
                        {
                            // Harmless traps score by trap type: type 0 uses entry 5, 1 uses 4, 2
                            // uses 3 and 3 uses 6 of addPointsProp; any other type scores nothing
                            // but is still destroyed.
                            if (!trapU.GetComponent<TrapScr>().canDamage)
                            {
                                switch(trapU.GetComponent<TrapScr>().trapType)
                                {
                                    case 0:
                                        AddPoints(addPointsProp[5].point);
                                        break;
                                    case 1:
                                        AddPoints(addPointsProp[4].point);
                                        break;
                                    case 2:
                                        AddPoints(addPointsProp[3].point);
                                        break;
                                    case 3:
                                        AddPoints(addPointsProp[6].point);
                                        break;
                                }

                            }
                            else
                            {
                               // A damaging trap ends the round only when persCanDie is ticked; in
                               // both cases it is destroyed so it cannot be hit again.
                               if (persCanDie)
                                {
                                    BeforeEndGame();
                                }
                            }

                            persScr.DestroyTrapNum(trapU.GetComponent<TrapScr>().num);
                        }

                    }
                }

            }



            for (uI = 0; uI < bonusActive.Count; uI++)
            {
                if (bonusActive[uI].GetComponent<BonusScr>().animStart == false)
                {
                    if (bonusActive[uI].GetComponent<BonusScr>().remove == false)
                    {
                        // Lifetime counts down only while the bonus is not picked up and not
                        // removed. When it runs out while the bonus is within the view plus 20
                        // units it gets 3 more seconds, so expired bonuses are removed only once
                        // they are off screen.
                        bonusActive[uI].GetComponent<BonusScr>().bonusTimer -= Time.deltaTime;
                        if (bonusActive[uI].GetComponent<BonusScr>().bonusTimer <= 0)
                        {

                            if (bonusActive[uI].transform.position.x + 20 >= (cam.transform.position.x - GD.scW / 2))
                            {

                                if (bonusActive[uI].transform.position.x - 20 <= (cam.transform.position.x + GD.scW / 2))
                                {
                                    if (bonusActive[uI].transform.position.y + 20 >= (cam.transform.position.y - GD.scH / 2))
                                    {

                                        if (bonusActive[uI].transform.position.y - 20 <= (cam.transform.position.y + GD.scH / 2))
                                        {
                                            bonusActive[uI].GetComponent<BonusScr>().bonusTimer += 3;
                                        }
                                        else
                                        {
                                            bonusActive[uI].GetComponent<BonusScr>().remove = true;
                                        }
                                    }
                                    else
                                    {
                                        bonusActive[uI].GetComponent<BonusScr>().remove = true;
                                    }

                                }
                                else
                                {
                                    bonusActive[uI].GetComponent<BonusScr>().remove = true;
                                }

                            }
                            else
                            {
                                bonusActive[uI].GetComponent<BonusScr>().remove = true;
                            }


                        }
                    }

                    if (bonusActive[uI].GetComponent<BonusScr>().remove == false)
                    {
                        // Here distanceToHide is measured to persScr's own transform rather than
                        // to persPic.
                        if (Vector2.Distance(bonusActive[uI].transform.position, persScr.transform.position) >= distanceToHide)
                        {
                            bonusActive[uI].GetComponent<BonusScr>().remove = true;
                        }
                    }



                    if (bonusActive[uI].GetComponent<BonusScr>().remove == false)
                    {
                        // Pickup radius is half distanceToHit plus 15, which is 55 when
                        // distanceToHit is 80.
                        if (Vector2.Distance(bonusActive[uI].transform.position, persScr.persPic.transform.position) <= distanceToHit / 2 + 15)
                        {

                            bonusActive[uI].GetComponent<BonusScr>().StartAnim();
                            // Type numbers follow the field order of BonusChances and the order of
                            // bonusPics: 0 coin, 1 acceleration, 2 shield, 3 rotation boost, 4 one
                            // spike, 5 extra time.
                            switch (bonusActive[uI].GetComponent<BonusScr>().bonusType)
                            {
                                case 0:
                                  
                                    // Adds to the saved money and to the round's coin count, and
                                    // ChangeMoney writes the save on each coin.
                                    ChangeMoney(1, true);
                                    Camera.main.GetComponent<GameControll>().audioScr.PlaySnd(11);
                                    AddPoints(addPointsProp[10].point);
                                    break;

                                case 1:
                                    persScr.accelTimer = 0;
                                    persScr.targetAccel = persScr.persAccelCoef;
                                    Camera.main.GetComponent<GameControll>().audioScr.PlaySnd(0);
                                    AddPoints(addPointsProp[7].point);
                                    break;

                                case 2:
                                    persScr.shildTimer = 0;
                                    persScr.useShield = true;
                                    Camera.main.GetComponent<GameControll>().audioScr.PlaySnd(1);
                                    AddPoints(addPointsProp[7].point);
                                    break;

                                case 3:
                                    persScr.bonusRotationTimer = 0;
                                    persScr.targetBRSpeed = persScr.bonusRotationSpeed;
                                    Camera.main.GetComponent<GameControll>().audioScr.PlaySnd(2);
                                    AddPoints(addPointsProp[7].point);
                                    break;

                                case 4:
                                    // The spike is added to the saved total GD.thorns, not only to
                                    // the round count.
                                    GD.thorns++;
                                    persScr.curWeaponNum = GD.thorns;
                                    uiObjects[15].transform.GetChild(4).GetComponent<TextMeshProUGUI>().text = "" + persScr.curWeaponNum;
                                    Camera.main.GetComponent<GameControll>().audioScr.PlaySnd(4);
                                    AddPoints(addPointsProp[7].point);
                                    break;
                                case 5:
                                    // oldTime is left unchanged, so the per-second points pause
                                    // until the clock falls back below it: with oldTime 30.2 and a
                                    // 5 s bonus the clock goes to 35.2, and points resume only
                                    // once it drops below 30.
                                    gameTime += persScr.timeBonus;


                                    Camera.main.GetComponent<GameControll>().audioScr.PlaySnd(4);
                                    AddPoints(addPointsProp[7].point);
                                    break;
                            }

                        }
                    }



                    // A removed bonus whose animation has not started releases its marker and
                    // returns to the pool.
                    if (bonusActive[uI].GetComponent<BonusScr>().remove == true)
                    {
                        if (bonusActive[uI].GetComponent<BonusScr>().animStart == false)
                        {
                            bonusActive[uI].GetComponent<BonusScr>().sign.GetComponent<SignScr>().target = null;
                            bonusActive[uI].GetComponent<BonusScr>().sign = null;
                            bonusActive[uI].gameObject.SetActive(false);
                            bonusPull.Add(bonusActive[uI]);
                            bonusActive.RemoveAt(uI);
                            uI -= 1;
                        }
                    }

                }
            }


            for (uI = 0; uI < signActive.Count; uI++)
            {
                // Markers show only while their target is outside the view extended by 10 units on
                // each side, and are hidden while it is inside.
                if (signActive[uI].GetComponent<SignScr>().target != null)
                {

               
                    if (signActive[uI].GetComponent<SignScr>().target.transform.position.x + 10 >= (cam.transform.position.x - GD.scW / 2))
                    {

                        if (signActive[uI].GetComponent<SignScr>().target.transform.position.x - 10 <= (cam.transform.position.x + GD.scW / 2))
                        {
                            if (signActive[uI].GetComponent<SignScr>().target.transform.position.y + 10 >= (cam.transform.position.y - GD.scH / 2))
                            {

                                if (signActive[uI].GetComponent<SignScr>().target.transform.position.y - 10 <= (cam.transform.position.y + GD.scH / 2))
                                {
                                    if (signActive[uI].activeSelf)
                                    {
                                        signActive[uI].SetActive(false);
                                    }

                                }
                                else
                                {
                                    if (signActive[uI].activeSelf == false)
                                    {
                                        signActive[uI].SetActive(true);
                                    }
                                }
                            }
                            else
                            {
                                if (signActive[uI].activeSelf == false)
                                {
                                    signActive[uI].SetActive(true);
                                }
                            }

                        }
                        else
                        {
                            if (signActive[uI].activeSelf == false)
                            {
                                signActive[uI].SetActive(true);
                            }
                        }

                    }
                    else
                    {
                        if (signActive[uI].activeSelf == false)
                        {
                            signActive[uI].SetActive(true);
                        }
                    }

                    // The scale factor pushes the offset out to the nearest screen edge. With
                    // GD.sW 1000, GD.sH 2000 and the target 2000 right and 500 up of the camera,
                    // the factor is min(500/2000, 1000/500) = 0.25, placing the marker at (1000,
                    // 1125) on the right edge.
                    signCoef = Mathf.Min(Mathf.Abs((GD.sW / 2) / (signActive[uI].GetComponent<SignScr>().target.transform.position.x - cam.transform.position.x)), Mathf.Abs((GD.sH / 2) / (signActive[uI].GetComponent<SignScr>().target.transform.position.y - cam.transform.position.y)));

                    signActive[uI].transform.position = new Vector2((GD.sW / 2) + (signActive[uI].GetComponent<SignScr>().target.transform.position.x - cam.transform.position.x) * signCoef, (GD.sH / 2) + (signActive[uI].GetComponent<SignScr>().target.transform.position.y - cam.transform.position.y) * signCoef);

                    // The marker turns by the edge it lies within 10 units of: left edge 90, right
                    // edge −90, bottom 180, and 0 otherwise, which covers the top edge.
                    if (signActive[uI].transform.position.x <= 10 && signActive[uI].transform.position.x >= -10)
                    {
                        signRotation = 90;
                    }
                    else if (signActive[uI].transform.position.x <= GD.sW + 10 && signActive[uI].transform.position.x >= GD.sW - 10)
                    {
                        signRotation = -90;
                    }
                    else if (signActive[uI].transform.position.y <= 10 && signActive[uI].transform.position.y >= -10)
                    {
                        signRotation = 180;
                    }
                    else
                    {
                        signRotation = 0;
                    }
                    signActive[uI].transform.eulerAngles = new Vector3(0, 0, signRotation);

                }

                // Targets are cleared when their enemy or bonus is pooled, and such markers are
                // pooled here.
                if (signActive[uI].GetComponent<SignScr>().target == null)
                {
                    signPull.Add(signActive[uI]);
                    signActive[uI].SetActive(false);
                    signActive.RemoveAt(uI);
                    uI -= 1;
                }
            }



            // Each spike updates itself and is pooled once its destroy flag is set.
            for (uI = 0; uI < weaponActive.Count; uI++)
            {
                weapon = weaponActive[uI];
                weapon.GetComponent<WeaponScr>().WeaponUpdate();
                if (weapon.GetComponent<WeaponScr>().destroy == true)
                {
                    weaponPull.Add(weapon);
                    weapon.SetActive(false);
                    weaponActive.RemoveAt(uI);
                    uI -= 1;
                }
            }

            // The reload counts down only while spikes remain, and the bar fills as 1 − remaining
            // / total: with 3 of 4 s left it shows 0.25; the button is enabled again when the
            // countdown reaches zero.
            if (curWeaponReloadTime > 0)
            {
                if (persScr.curWeaponNum > 0)
                {
                    curWeaponReloadTime -= Time.deltaTime;
                    if (curWeaponReloadTime <= 0)
                    {
                        curWeaponReloadTime = 0;

                        TurnOnOffWeaponBut(true);
                    }

                    weaponReloadBar.fillAmount = 1 - curWeaponReloadTime / weaponReloadTime;
                }
            }


            // A burst started by StartWeapon creates one spike every weaponCreateInterval until
            // weaponCreateNum have been made, the first after a full interval.
            if (startCreateWeapon == true)
            {
                if (curWeaponCreatedNum < weaponCreateNum)
                {
                    weaponCreateTimer += Time.deltaTime;
                    if (weaponCreateTimer >= weaponCreateInterval)
                    {
                        weaponCreateTimer = 0;
                        CreateWeapon();
                    }
                }
                else
                {
                    startCreateWeapon = false;
                }
            }

            // An explosion goes back to its pool once its particle system has stopped.
            for (uI = 0; uI < explActive.Count; uI++)
            {

                if (explActive[uI].GetComponent<ParticleSystem>().isStopped == true)
                {
                    explPull.Add(explActive[uI]);
                    explActive[uI].SetActive(false);
                    explActive.RemoveAt(uI);
                    uI -= 1;
                }
            }
        }
    }

    /// <summary>
    /// Chooses an enemy type by weight: the level's three chances are scaled to percentages of
    /// their sum, which therefore must not be zero. With 0.5, 0.3 and 0.2 they become 50, 30 and
    /// 20.
    /// </summary>
    private void CreateEnemy()
    {

        float[] chances = new float[3] { levelsProps[curLevel].enemyChances.enemy_0_chance, levelsProps[curLevel].enemyChances.enemy_1_chance, levelsProps[curLevel].enemyChances.enemy_2_chance };
        int ij;
        float curSum = 0;

        curSum = chances[0] + chances[1] + chances[2];
        for (ij = 0; ij < 3; ij++)
        {
            chances[ij] = chances[ij] / curSum * 100;
        }
        // The roll is compared with each percentage and reduced by it when larger: with the
        // percentages above, a roll of 60 passes type 0, becomes 10 and selects type 1.
        float shanse = Random.Range(0, 99);
        int enemyTypeToCreate = -1;
        for (ij = 0; ij < 3; ij++)
        {
            if (shanse <= chances[ij])
            {
                enemyTypeToCreate = ij;
                break;
            }

            shanse -= chances[ij];
        }


            
        

        // A pooled enemy of the chosen type is reused; a new instance is scaled to enemyScale only
        // once, when it is created.
        if (enemyPull[enemyTypeToCreate].Count > 0)
        {
            enemy = enemyPull[enemyTypeToCreate][0];
            enemyPull[enemyTypeToCreate].RemoveAt(0);
        }
        else
        {
            enemy = Instantiate(enemyPrefabs[enemyTypeToCreate], new Vector2(0, 0), Quaternion.identity, gameCont.transform);
            enemy.transform.localScale = new Vector3(enemyScale, enemyScale, enemyScale);
        }
        enemy.GetComponent<EnemyControll>().enemyType = enemyTypeToCreate;

        // The spawn point lies on a circle of radius enemyStartDest around the camera; sine gives
        // x and cosine y, so angle 0 is straight above the camera and 90 is to its right.
        int ugol = Random.Range(0, 360);
        Vector2 posOfStart = new Vector2(Mathf.Sin((Mathf.PI / 180) * ugol) * enemyStartDest, Mathf.Cos((Mathf.PI / 180) * ugol) * enemyStartDest);
        enemy.GetComponent<EnemyControll>().ReloadEnemy(this, new Vector2(cam.transform.position.x + posOfStart.x, cam.transform.position.y + posOfStart.y),
                                                            Random.Range(enemyTypesProps.enemyParams[enemyTypeToCreate].EnemySpeedMinMax.x, enemyTypesProps.enemyParams[enemyTypeToCreate].EnemySpeedMinMax.y),
                                                            Random.Range(enemyTypesProps.enemyParams[enemyTypeToCreate].EnemyRotationMinMax.x, enemyTypesProps.enemyParams[enemyTypeToCreate].EnemyRotationMinMax.y),
                                                            enemyTypesProps.enemyParams[enemyTypeToCreate].enemyDriftRange,
                                                            enemyTypesProps.enemyParams[enemyTypeToCreate].enemyDriftAngleSpeed,
                                                            enemyTypesProps.enemyParams[enemyTypeToCreate].enemyLiveTime);


        enemyActive.Add(enemy);

        // Children 2 and 3 of the picture are shown again, since the death handling in Update hid
        // them.
        enemy.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
        enemy.transform.GetChild(0).GetChild(3).gameObject.SetActive(true);
        // The last marker sprite is the one reserved for enemies, and CreateSign uses that index
        // to attach the marker to EnemyControll.
        CreateSign(enemy, signPic.Length - 1);


        // Sound entries are chosen by type: 18 + type for the engine sound and 24 + type for the
        // third clip, with entry 22 shared by all.
        enemy.GetComponent<EnemyControll>().ReloadSounds(audioScr.soundsData[18 + enemyTypeToCreate].clip[0], audioScr.soundsData[18 + enemyTypeToCreate].volume, audioScr.soundsData[22].clip[0], audioScr.soundsData[22].volume, audioScr.soundsData[24 + enemyTypeToCreate].clip[0], audioScr.soundsData[24 + enemyTypeToCreate].volume);
    }

    /// <summary>
    /// Hides every entry of uiObjects, then shows the listed indices and refreshes the few that
    /// depend on state: 10 and 17 get the sound-on or sound-off icon, 18 sets its ad and continue
    /// buttons, and 19 rebuilds the help list.
    /// </summary>
    private void ShowUIObjects(int[] nums)
    {
        int ij;

        Color newColor = Color.white;

        for (ij = 0; ij < uiObjects.Length; ij++)
        {
            uiObjects[ij].SetActive(false);
        }

        for (ij = 0; ij < nums.Length; ij++)
        {
            uiObjects[nums[ij]].SetActive(true);
            if (nums[ij] == 10)
            {
                if (GD.sndOn == 1)
                {
                    uiObjects[nums[ij]].GetComponent<Image>().sprite = uiPicItems[0];
                }
                else
                {
                    uiObjects[nums[ij]].GetComponent<Image>().sprite = uiPicItems[1];
                }
            }

            if (nums[ij] == 17)
            {
                if (GD.sndOn == 1)
                {
                    uiObjects[nums[ij]].transform.GetChild(3).GetComponent<Image>().sprite = uiPicItems[2];
                }
                else
                {
                    uiObjects[nums[ij]].transform.GetChild(3).GetComponent<Image>().sprite = uiPicItems[3];
                }
            }

            // On the results window, child 4 is enabled only while ads are on and faded to half
            // alpha otherwise; child 1, the continue button, is enabled only if
            // canContinueAfterVideo and is faded to half alpha when not.
            if (nums[ij] == 18)
            {
                if (GD.addOn == 1)
                {
                    uiObjects[nums[ij]].transform.GetChild(4).GetComponent<Button>().enabled = true;
                }
                else
                {
                    newColor.a = 0.5f;
                    uiObjects[nums[ij]].transform.GetChild(4).GetComponent<Image>().color = newColor;
                    uiObjects[nums[ij]].transform.GetChild(4).GetComponent<Button>().enabled = false;
                }

                if (canContinueAfterVideo)
                {
                    newColor.a = 1;
                    uiObjects[nums[ij]].transform.GetChild(1).GetComponent<Button>().enabled = true;
                }
                else
                {
                    newColor.a = 0.5f;
                    uiObjects[nums[ij]].transform.GetChild(1).GetComponent<Button>().enabled = false;
                }
                uiObjects[nums[ij]].transform.GetChild(1).GetComponent<Image>().color = newColor;
            }

            // CreateHelpPrefs picks its count from curLocation, so callers must set curLocation
            // before calling this.
            if (nums[ij] == 19)
            {

                CreateHelpPrefs();
            }

        }
    }

    /// <summary>
    /// canContinueAfterVideo is re-armed here, and ReloadGame resets the round before gameStart
    /// lets Update run it.
    /// </summary>
    public void PressStartGame()
    {
        curLocation = "game";
        canContinueAfterVideo = true;
        ShowUIObjects(new int[] { 1, 12, 13, 14, 15 });
        gameStart = true;
        ReloadGame();
        audioScr.PlaySnd(5);
    }

    /// <summary>
    /// Setting timeScale to 0 freezes every Time.deltaTime timer in Update while the screen is
    /// shown; enemy, player and countdown sounds are paused at the same time.
    /// </summary>
    public void PressPauseGame()
    {
        curLocation = "pause";
        ShowUIObjects(new int[] { 12, 13, 14, 16,17,5,19});
        Time.timeScale = 0;

        uiObjects[5].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = GD.someTexts[GD.curLang][15];
        audioScr.PlaySnd(5);

        for (int i = 0; i < enemyActive.Count; i++)
        {
            enemyActive[i].GetComponent<EnemyControll>().PauseSounds(true);
        }
        persScr.PauseSounds(true);
        audioScr.PauseCountSound(true, gameTime);
    }

    /// <summary>
    /// Mirrors PressPauseGame: restores the game screens, timeScale and sounds.
    /// </summary>
    public void PressResumeGame()
    {
        ShowUIObjects(new int[] { 1, 12, 13, 14, 15 });
        Time.timeScale = 1;
        audioScr.PlaySnd(5);
        for (int i = 0; i < enemyActive.Count; i++)
        {
            enemyActive[i].GetComponent<EnemyControll>().PauseSounds(false);
        }
        persScr.PauseSounds(false);
        audioScr.PauseCountSound(false, gameTime);
    }

    /// <summary>
    /// ReloadGame runs before the screens are shown, and timeScale is restored because a restart
    /// can be reached from the paused state.
    /// </summary>
    public void PressRestartGame()
    {
        ReloadGame();
        curLocation = "game";
        ShowUIObjects(new int[] { 1, 12, 13, 14, 15 });
        Time.timeScale = 1;
        audioScr.PlaySnd(5);
    }

    /// <summary>
    /// The shop resets the round state, hides the player created by ReloadGame, and clears
    /// gameStart so the round block in Update stops.
    /// </summary>
    public void PressOpenShop()
    {
        curLocation = "shop";
        ShowUIObjects(new int[] { 2, 5, 6, 7, 8,11,16,24 });
        shop.CreateShop(gameCanv.GetComponent<RectTransform>().localScale.y);
        shop2.CreateShop(gameCanv.GetComponent<RectTransform>().localScale.y);
        shop.transform.GetChild(4).GetComponent<TextMeshProUGUI>().text = "" + GD.thorns;
        ReloadGame();
        persScr.pers.SetActive(false);
        gameStart = false;
        uiObjects[5].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = GD.someTexts[GD.curLang][12];
        audioScr.PlaySnd(5);
    }

    /// <summary>
    /// Each call writes the save, including zero changes used only to refresh labels; with inGame
    /// the amount is also added to the round's coin count and its label.
    /// </summary>
    public void ChangeMoney(int num, bool inGame = false)
    {
        GD.money += num;
        uiObjects[7].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "" + GD.money;

        if (inGame)
        {
            curMoney += num;
            uiObjects[13].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "" + Mathf.FloorToInt(curMoney);
        }

        save.SaveGame();
    }

    /// <summary>
    /// Returning to the menu restores the player and timeScale, resets the round, and stops the
    /// countdown sound if it was still playing.
    /// </summary>
    public void PressToMainMenu(bool st = false)
    {
        curLocation = "menu";
        ShowUIObjects(new int[] {3,4, 6, 7,9,10});
        persScr.pers.SetActive(true);
        ReloadGame();
        uiObjects[3].transform.GetChild(0).GetComponent<Image>().sprite = namePics[GD.curLang];
        uiObjects[3].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + GD.someTexts[GD.curLang][14];
        uiObjects[3].transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = "" + GD.maxPoints;

        Time.timeScale = 1;

        gameStart = false;
        if (!st)
        {
            audioScr.PlaySnd(5);
        }


       

        if (sndCoundPlay)
        {
            sndCoundPlay = false;
            audioScr.PlayCountSound(sndCoundPlay);
        }


    }

    /// <summary>
    /// Spawns a batch of one to bonusStartNumMax bonuses around a point bonusStartDest away from
    /// the camera. The type is chosen by weight the same way as in CreateEnemy, so the six level
    /// chances must not sum to zero.
    /// </summary>
    private void CreateBonus()
    {




        float[] chances = new float[6] { levelsProps[curLevel].bonusChances.bonusCoin,
            levelsProps[curLevel].bonusChances.bonusSpeed,
            levelsProps[curLevel].bonusChances.bonusInvisible,
            levelsProps[curLevel].bonusChances.bonusManevr,
            levelsProps[curLevel].bonusChances.bonusWeapon,
            levelsProps[curLevel].bonusChances.bonusTime};
        int ij;
        float curSum = 0;

        curSum = chances[0] + chances[1] + chances[2] + chances[3] + chances[4] + chances[5];

        for (ij = 0; ij < 6; ij++)
        {
            chances[ij] = chances[ij] / curSum * 100;
        }

        float shanse = Random.Range(0, 99);
        int bonusTypeToCreate = -1;
        for (ij = 0; ij < 6; ij++)
        {
            if (shanse <= chances[ij])
            {
                bonusTypeToCreate = ij;
                break;
            }

            shanse -= chances[ij];
        }



        GameObject bonus;

        // The upper bound of an int Random.Range is exclusive, so the +1 allows exactly
        // bonusStartNumMax.
        int bonusNum = Random.Range(1,bonusStartNumMax+1);
        int ugol;
        Vector2 posOfStart = new Vector2(0, 0);
        Vector2 posToOffset;


        int distBetweenBonus = 300;

        ugol = Random.Range(0, 360);
        posOfStart = new Vector2(Mathf.Sin((Mathf.PI / 180) * ugol) * bonusStartDest, Mathf.Cos((Mathf.PI / 180) * ugol) * bonusStartDest);


        // Bonuses are spaced evenly on a ring from a random start angle: 3 bonuses are 120° apart,
        // and with 7 the integer division gives 51°.
        int uguld = 360 / bonusNum;
        int ugodlStart = Random.Range(0, 360);

        for (ij = 0; ij < bonusNum; ij++)
        {

            if (bonusPull.Count > 0)
            {

                bonus = bonusPull[0];
                bonusPull.RemoveAt(0);
                bonus.SetActive(true);
            }
            else
            {
                bonus = Instantiate(bonusPref, new Vector2(0, 0), Quaternion.identity, bonusCont.transform);
            }

            int newUgod = uguld * ij + ugodlStart;
            if (newUgod > 360)
            {
                newUgod -= 360;
            }
            // The ring radius is distBetweenBonus − 200, which is 100 units around the batch
            // centre.
            posToOffset = new Vector2(Mathf.Sin((Mathf.PI / 180) * newUgod) * (distBetweenBonus - 200), Mathf.Cos((Mathf.PI / 180) * newUgod) * (distBetweenBonus - 200)); 
            bonusActive.Add(bonus);
            bonus.transform.position = new Vector2(cam.transform.position.x + posOfStart.x + posToOffset.x, cam.transform.position.y + posOfStart.y + posToOffset.y);
            // Only the first bonus of a batch gets the rolled type; the others are always coins.
            if (ij == 0)
            {
                bonus.GetComponent<BonusScr>().bonusType = bonusTypeToCreate;
            }
            else
            {
                bonus.GetComponent<BonusScr>().bonusType = 0;
            }
            bonus.GetComponent<BonusScr>().bonusTimer = bonusLiveTime;
            bonus.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = bonusPics[bonus.GetComponent<BonusScr>().bonusType];
            bonus.GetComponent<BonusScr>().remove = false;
            bonus.GetComponent<BonusScr>().animStart = false;
            bonus.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 1;

            CreateSign(bonus, bonus.GetComponent<BonusScr>().bonusType);
        }
  
    }

    /// <summary>
    /// Takes a pooled marker or creates one, links it both ways with its target, and sets its
    /// sprite. A type equal to the last sprite index links the marker to an EnemyControll; every
    /// other type links it to a BonusScr, so bonus types must stay below that index.
    /// </summary>
    private void CreateSign(GameObject go, int type)
    {
        GameObject sign;
        if (signPull.Count > 0)
        {

            sign = signPull[0];
            signPull.RemoveAt(0);
            sign.SetActive(true);
        }
        else
        {
            sign = Instantiate(signPref, new Vector2(0, 0), Quaternion.identity, signCont.transform);
        }

        if (type == signPic.Length - 1)
        {
            go.GetComponent<EnemyControll>().sign = sign;
        }
        else
        {
            go.GetComponent<BonusScr>().sign = sign;
        }
        sign.GetComponent<SignScr>().target = go;
        sign.GetComponent<Image>().sprite = signPic[type];
        signActive.Add(sign);
    }

    /// <summary>
    /// Starts the death delay: marks the player dead, explodes it, silences the countdown, enemy
    /// and player sounds, and hides the player's sprite and its children from index 2 onward, then
    /// Update calls EndGame after bToEWaitTimer seconds.
    /// </summary>
    private void BeforeEndGame()
    {
        curLocation = "before";
        ShowUIObjects(new int[] { 1, 12, 13,15});
        persDeath = true;
        persScr.death = true;
        CreateExplosion(new Vector2(persScr.pers.transform.position.x, persScr.pers.transform.position.y), "pers");
        if (sndCoundPlay)
        {
            sndCoundPlay = false;
            audioScr.PlayCountSound(sndCoundPlay);
        }

        for (int ij = 0; ij < enemyActive.Count; ij++)
        {
            enemyActive[ij].GetComponent<EnemyControll>().PauseSounds(true);
        }
        persScr.PauseSounds(true);




        endGameWaitTimer = bToEWaitTimer;




        persScr.pers.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
        for (int ij = 2; ij < persScr.pers.transform.GetChild(0).childCount; ij++)
        {
            persScr.pers.transform.GetChild(0).GetChild(ij).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Credits coins at once, keeps the best score, snapshots the round for a possible video
    /// continue, and fills the results window; the visible drain then runs in Update after
    /// pToSWaitTimer.
    /// </summary>
    private void EndGame()
    {


        addPointsWaitTimer = pToSWaitTimer;
        timerChangeCountEndGame = 0;
        curLocation = "end";


        if (curPoints > GD.maxPoints)
        {
            GD.maxPoints = curPoints;
        }
        // With 70 points and a coefficient of 0.5 the player is credited 35 coins, and the same
        // amount is kept to be taken back if the round is continued after a video.
        ChangeMoney(Mathf.FloorToInt(curPoints * pointToStarCoef));

        saveMoneyToRemove = Mathf.FloorToInt(curPoints * pointToStarCoef);

        // The drain is timed to take 1.4 s in total, one point per step, as long as a step is not
        // shorter than a frame.
        pointToStarSpeed = 1.4f / curPoints;




        ShowUIObjects(new int[] { 12,13,16,18,5,19});

        persScr.StopSounds();
        uiObjects[5].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = GD.someTexts[GD.curLang][16];


        uiObjects[18].transform.GetChild(6).GetChild(1).GetComponent<TextMeshProUGUI>().text = "" + curPoints;
        savePoints = curPoints;
        saveLevel = curLevel;
        saveCollectedMoney = Mathf.FloorToInt(curMoney);

        uiObjects[18].transform.GetChild(6).GetChild(2).GetComponent<TextMeshProUGUI>().text = "" + GD.maxPoints;
        uiObjects[18].transform.GetChild(6).GetChild(3).GetComponent<TextMeshProUGUI>().text = "" + Mathf.FloorToInt(curMoney);

        uiObjects[18].transform.GetChild(6).GetChild(4).GetComponent<TextMeshProUGUI>().text = GD.someTexts[GD.curLang][20];
        uiObjects[18].transform.GetChild(6).GetChild(5).GetComponent<TextMeshProUGUI>().text = GD.someTexts[GD.curLang][21];
        uiObjects[18].transform.GetChild(6).GetChild(6).GetComponent<TextMeshProUGUI>().text = GD.someTexts[GD.curLang][22];



        audioScr.PlaySnd(14);

        numGamePlayed++;
        numPBeforeRate--;

        // The interstitial shows when numGamePlayed is a whole multiple of numPlaysBeforeBanner,
        // for example on games 3, 6 and 9 when it is 3, and only while ads are on.
        if ((float)numGamePlayed / (float)numPlaysBeforeBanner == Mathf.Floor((float)numGamePlayed / (float)numPlaysBeforeBanner))
        {
            if (GD.addOn == 1)
            {
                ShowINTERSTITIAL();
            }

        }

        // The rate window appears once the countdown is used up and only if rating is still
        // enabled.
        if (numPBeforeRate <= 0)
        {
            if (GD.showRate == 1)
            {
                uiObjects[22].transform.GetChild(3).GetComponent<TextMeshProUGUI>().text = GD.someTexts[GD.curLang][23];
                uiObjects[22].SetActive(true);
            }

        }



        // The score is sent with curPoints before the drain in Update starts reducing it.
        SendRecordData();
    }

    /// <summary>
    /// Destroys and recreates the player, returns every active enemy, bonus, marker, spike and
    /// explosion to its pool, and resets clock, points, level, round coins and spike state. Enemies
    /// and bonuses release their markers before the marker loop pools them.
    /// </summary>
    private void ReloadGame()
    {
        Destroy(persScr.pers);
        persScr.pers = null;
        CreatePers(new Vector2(0,1));

        while (enemyActive.Count > 0)
        {
            enemyActive[0].GetComponent<EnemyControll>().sign.GetComponent<SignScr>().target = null;
            enemyActive[0].GetComponent<EnemyControll>().sign = null;
            enemyActive[0].SetActive(false);
            enemyPull[enemyActive[0].GetComponent<EnemyControll>().enemyType].Add(enemyActive[0]);
            enemyActive.RemoveAt(0);
        }

        while (bonusActive.Count > 0)
        {
           
            bonusActive[0].GetComponent<BonusScr>().sign.GetComponent<SignScr>().target = null;
            bonusActive[0].GetComponent<BonusScr>().sign = null;


            bonusActive[0].SetActive(false);
            bonusPull.Add(bonusActive[0]);
            bonusActive.RemoveAt(0);
        }

        while (signActive.Count > 0)
        {
 
            signPull.Add(signActive[0]);
            signActive[0].SetActive(false);
            signActive.RemoveAt(0);
        }

        while (weaponActive.Count > 0)
        {
            weaponPull.Add(weaponActive[0]);
            weaponActive[0].SetActive(false);
            weaponActive.RemoveAt(0);
        }

        while (explActive.Count > 0)
        {
            explPull.Add(explActive[0]);
            explActive[0].GetComponent<ParticleSystem>().Stop();
            explActive[0].SetActive(false);
            explActive.RemoveAt(0);
        }

        persScr.ChangeBlockPics(true, false);


        timerEnemyCreate = 0;
        bonusTimer = 0;

        gameTime = gameTimeSec;
        oldTime = gameTime;

        // Points and level are set directly with st so the reset does not trigger a level-up or
        // its bonus points.
        AddPoints(0, true);
        ChangeLevel(0, true);
        curMoney = 0;
        ChangeMoney(0, true);









        // The reload starts full, but the button is enabled at once when saved spikes remain, so
        // the first burst can be fired at the start of a round.
        curWeaponReloadTime = weaponReloadTime;
        TurnOnOffWeaponBut(GD.thorns > 0);
        startCreateWeapon = false;
        persDeath = false;
        curCreateEnemyTimer = createTimerForFirstEnemy;
        weaponReloadBar.fillAmount = 0;
        persScr.curWeaponNum = GD.thorns;
        uiObjects[15].transform.GetChild(4).GetComponent<TextMeshProUGUI>().text = "" + persScr.curWeaponNum;
    }

    /// <summary>
    /// Counts the clock down, awards the per-second points on each whole-second crossing, switches
    /// the countdown sound at 10 s, ends the round at zero and writes the clock label. For 75.4 s,
    /// min is 1 and sec is 15, giving 01:15.
    /// </summary>
    private void ChangeGameTime()
    {
        gameTime -= Time.deltaTime;
        if (Mathf.FloorToInt(oldTime) > Mathf.FloorToInt(gameTime))
        {
            AddPoints(addPointsProp[8].point);
            oldTime = gameTime;
        }

        if (gameTime <= 10)
        {
            if (!sndCoundPlay)
            {
                sndCoundPlay = true;
                audioScr.PlayCountSound(sndCoundPlay);
            }

        }
        else
        {
            if (sndCoundPlay)
            {
                sndCoundPlay = false;
                audioScr.PlayCountSound(sndCoundPlay);
            }
        }

        if (gameTime <= 0)
        {
            // The clock is clamped to zero after BeforeEndGame so the label shows 00:00.
            BeforeEndGame();
            gameTime = 0;
        }


        int min = Mathf.FloorToInt(gameTime / 60);

        string minutes;
        int sec = Mathf.FloorToInt((gameTime - min * 60));

        if (min < 10)
        {
            minutes = "0" + min;
        }
        else
        {
            minutes = "" + min;
        }

        string secondes;
        if (sec < 10)
        {
            secondes = "0" + sec;
        }
        else
        {
            secondes = "" + sec;
        }

        uiObjects[12].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = minutes + ":" + secondes;
    }

    /// <summary>
    /// Converts each player type's speed and rotation into whole shop steps above the first type:
    /// with base speed 10, a type at 14 and a coefficient of 2, the step is ceil(4 / 2) = 2. Each
    /// call appends to the GD lists.
    /// </summary>
    private void CreateShopData()
    {
        int ij;
        float curPersBaseSpeed;
        float curPersBaseRotat;

        curPersBaseSpeed = persScr.persTypesProps.persParams[0].persBaseSpeed;
        curPersBaseRotat = persScr.persTypesProps.persParams[0].persRotationSpeed;


        for (ij = 0; ij < persScr.persTypesProps.persParams.Length; ij++)
        {
            int curBase = Mathf.CeilToInt((persScr.persTypesProps.persParams[ij].persBaseSpeed - curPersBaseSpeed) / persScr.persSpeedShopGameCoef);
            GD.persSpeed.Add(curBase);
            curBase = Mathf.CeilToInt((persScr.persTypesProps.persParams[ij].persRotationSpeed - curPersBaseRotat) / persScr.persRotatShopgameCoef);
            GD.persManevr.Add(curBase);
            GD.persCosts.Add(persScr.persTypesProps.persParams[ij].persCost);
        }
    }

    /// <summary>
    /// Spends one saved spike, restarts the reload from full, disables the button and starts a
    /// burst that Update completes one spike at a time.
    /// </summary>
    public void StartWeapon()
    {
        curWeaponReloadTime = weaponReloadTime;
        weaponReloadBar.fillAmount = 0;


        GD.thorns--;
        persScr.curWeaponNum = GD.thorns;
        uiObjects[15].transform.GetChild(4).GetComponent<TextMeshProUGUI>().text = "" + persScr.curWeaponNum;
        TurnOnOffWeaponBut(false);

        curWeaponCreatedNum = 0;
        startCreateWeapon = true;
        weaponCreateTimer = 0;

        Camera.main.GetComponent<GameControll>().audioScr.PlaySnd(3);
    }

    /// <summary>
    /// Takes a pooled spike or creates one, launches it from the first child of the player's
    /// picture with weaponLiveTime, and counts it toward the current burst.
    /// </summary>
    private void CreateWeapon()
    {
        GameObject weapon;
        if (weaponPull.Count > 0)
        {
            weapon = weaponPull[0];
            weaponPull.RemoveAt(0);
            weapon.SetActive(true);
        }
        else
        {
            weapon = Instantiate(weaponPref, new Vector2(0, 0), Quaternion.identity, weaponCont.transform);
        }

        weapon.GetComponent<WeaponScr>().StartWeapon(new Vector2(persScr.pers.transform.GetChild(0).GetChild(0).position.x, persScr.pers.transform.GetChild(0).GetChild(0).position.y), weaponLiveTime);
        weaponActive.Add(weapon);
        curWeaponCreatedNum++;
    }

    private void CreateFreeWeapon()
    {
        if (weaponPull.Count < 30)
        {
            GameObject weapon = Instantiate(weaponPref, new Vector2(0, 0), Quaternion.identity, weaponCont.transform);
            weaponPull.Add(weapon);
            weapon.SetActive(false);
        }
    }

    /// <summary>
    /// Only the Button component is toggled, so the button stays visible while disabled.
    /// </summary>
    private void TurnOnOffWeaponBut(bool b)
    {
        uiObjects[15].GetComponent<Button>().enabled = b;
    }




    /// <summary>
    /// A reused explosion is moved to pos before playing, while a new one is created at pos; the
    /// player's explosion plays sound 15 and others play sound 16.
    /// </summary>
    private void CreateExplosion(Vector2 pos, string tar)
    {
        GameObject explosion;
        if (explPull.Count > 0)
        {
            explosion = explPull[0];
            explPull.RemoveAt(0);
            explosion.SetActive(true);
            explosion.transform.position = pos;
        }
        else
        {
            explosion = Instantiate(explPref, pos, Quaternion.identity, explCont.transform);
        }


        explosion.GetComponent<ParticleSystem>().Play();

        explActive.Add(explosion);

        if (tar == "pers")
        {
            audioScr.PlaySnd(15);
        }
        else
        {
            audioScr.PlaySnd(16);
        }
    }

    /// <summary>
    /// Flips the saved sound flag, updates both sound icons, and in the menu pauses or resumes the
    /// player sounds to match before applying the volume.
    /// </summary>
    public void SndOnOff()
    {
        if (GD.sndOn == 1)
        {
            GD.sndOn = 0;
        }
        else
        {
            GD.sndOn = 1;
        }



        if (GD.sndOn == 1)
        {
            uiObjects[10].GetComponent<Image>().sprite = uiPicItems[0];
        }
        else
        {
            uiObjects[10].GetComponent<Image>().sprite = uiPicItems[1];
        }


        if (GD.sndOn == 1)
        {
            uiObjects[17].transform.GetChild(3).GetComponent<Image>().sprite = uiPicItems[2];
        }
        else
        {
            uiObjects[17].transform.GetChild(3).GetComponent<Image>().sprite = uiPicItems[3];
        }




        if (curLocation == "menu")
        {
            if (GD.sndOn == 1)
            {
                persScr.PauseSounds(false);
            }
            else
            {
                persScr.PauseSounds(true);
            }
        }


        audioScr.ChangeVolume();
        audioScr.PlaySnd(5);
    }

    /// <summary>
    /// Fills the help list with numToShow distinct random help items, reusing existing rows and
    /// creating more only when needed; rows beyond the count stay hidden.
    /// </summary>
    private void CreateHelpPrefs()
    {
        int ij;
        float heightItem = helpPref.GetComponent<RectTransform>().sizeDelta.y;

        GameObject helpItemGo;

        List<int> randItemNum = new List<int>();
        int curRand;
        int numToShow = 0;

        switch (curLocation)
        {
            case "end":
                numToShow = numHelpOnScreenE;
                break;
            case "pause":
                numToShow = numHelpOnScreenP;
                break;
            case "help":
                numToShow = numHelpOnScreenH;
                break;
        }


        // Capping the count at the number of help items keeps the random picks from running out of
        // candidates.
        if (numToShow > helpItems.Length)
        {
            numToShow = helpItems.Length;
        }


        for (ij = 0; ij < helpItems.Length; ij++)
        {
            randItemNum.Add(ij);
        }


        for (ij = 0; ij < uiObjects[19].transform.childCount; ij++)
        {
            uiObjects[19].transform.GetChild(ij).gameObject.SetActive(false);
        }
        
        for (ij = 0; ij < numToShow; ij++)
        {
            int randNum = Random.Range(0, randItemNum.Count);
            curRand = randItemNum[randNum];
            randItemNum.RemoveAt(randNum);


            if (ij >= uiObjects[19].transform.childCount)
            {
                helpItemGo = Instantiate(helpPref, Vector2.zero, Quaternion.identity, uiObjects[19].transform);

            }
            else
            {
                helpItemGo = uiObjects[19].transform.GetChild(ij).gameObject;
            }

            // Rows are stacked downward from the list's position: each row is heightItem + 7 units
            // tall, scaled by GD.coefW, so with a height of 60 and a coefficient of 1 the third
            // row sits 134 units below the first.
            helpItemGo.transform.position = new Vector2(helpItemGo.transform.position.x, uiObjects[19].transform.position.y - ij * (heightItem + 7) * GD.coefW);
            helpItemGo.SetActive(true);     


            // A value with no case here leaves the row with the sprite it had before.
            switch (helpItems[curRand].PicFon)
            {
                case ComponentType.Gray:
                    helpItemGo.GetComponent<Image>().sprite = coloredFields[0];

                    break;
                case ComponentType.Green:
                    helpItemGo.GetComponent<Image>().sprite = coloredFields[1];
                    break;
                case ComponentType.Red:
                    helpItemGo.GetComponent<Image>().sprite = coloredFields[2];
                    break;

            }

            if (GD.curLang == 0)
            {
                helpItemGo.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = helpItems[curRand].text_eng;
            }
            else
            {
                helpItemGo.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = helpItems[curRand].text_ru;
            }


        }
    }

    /// <summary>
    /// Shows the help screen; ShowUIObjects builds the help list after curLocation has been set to
    /// help.
    /// </summary>
    public void OpenHelp()
    {
        curLocation = "help";
        ShowUIObjects(new int[] { 6,7,9,10,19,20,16,5});

    
        uiObjects[5].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = GD.someTexts[GD.curLang][17];
        audioScr.PlaySnd(5);

        
    }

    /// <summary>
    /// Fills the no-money text only when showing, then shows or hides the window.
    /// </summary>
    public void ShowHideNoMoney(bool b)
    {
        if (b)
        {
            uiObjects[21].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = GD.someTexts[GD.curLang][18];
        }
        uiObjects[21].SetActive(b);
    }

    /// <summary>
    /// With st the total is set directly, with no level check. Otherwise, crossing the next level's
    /// pointsToStart moves up one level and adds the level-up points, and that recursive call can
    /// move up again: with thresholds 100 and 120 and a level-up bonus of 25, reaching 100 points
    /// gives 125 and moves up two levels.
    /// </summary>
    private void AddPoints(int num, bool st = false)
    {
        if (st)
        {
            curPoints = num;
        }
        else
        {
            curPoints += num;
            if (curLevel + 1 < levelsProps.Length)
            {
                if (curPoints >= levelsProps[curLevel + 1].pointsToStart)
                {
                    ChangeLevel(1);
                    AddPoints(addPointsProp[9].point);
                }
            }
        }

        uiObjects[13].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = curPoints + " " + GD.someTexts[GD.curLang][19];
    }

    /// <summary>
    /// With st the level is set to num; without st it rises by exactly one whatever num is.
    /// </summary>
    private void ChangeLevel(int num, bool st = false)
    {
        if (st)
        {
            curLevel = num;
        }
        else
        {
            curLevel += 1;
        }

        uiObjects[12].transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = GD.someTexts[GD.curLang][13] + " "+ curLevel;

    }


    /// <summary>
    /// Closing the rate window restarts the countdown, so the window returns after
    /// numPlaysBeforeRate more games.
    /// </summary>
    public void CloseRateWind()
    {
        uiObjects[22].SetActive(false);
        numPBeforeRate = numPlaysBeforeRate;
    }

    /// <summary>
    /// Accepting the rate prompt turns the prompt off in the save before opening the store page.
    /// </summary>
    public void YesRateGame()
    {
        CloseRateWind();
        GD.showRate = 0;
        save.SaveGame();
        Application.OpenURL(rateLink);
    }

    public void OpenVidWind()
    {
        uiObjects[23].transform.GetChild(3).GetComponent<TextMeshProUGUI>().text = GD.someTexts[GD.curLang][24];
        uiObjects[23].transform.GetChild(5).GetComponent<TextMeshProUGUI>().text = "" + addCoinsForVideo;
        uiObjects[23].SetActive(true);
    }

    public void CloseVidWind()
    {
        uiObjects[23].SetActive(false);
    }


    /// <summary>
    /// The coins are added only in the callback that the ads helper calls after the video.
    /// </summary>
    public void YesShowVid()
    {
        CloseVidWind();

        GetComponent<AdsHelper>().PlayVideo(() =>
        {
            ChangeMoney(addCoinsForVideo);
        });

    }


    public void ShowINTERSTITIAL()
    {
        GetComponent<AdsHelper>().ShowInterstitial();
    }

    /// <summary>
    /// A zero score is not sent to the leaderboard.
    /// </summary>
    public void SendRecordData()
    {

        if (curPoints > 0)

        {
            GetComponent<ServicesHelper>().SendScore(GetComponent<ServicesHelper>().LeaderboardId, curPoints);
        }
    }

    public void ShowRating()
    {
        GetComponent<ServicesHelper>().ShowLeaderbord(GetComponent<ServicesHelper>().LeaderboardId,
            (success)=>{
            }
        );
    }

    public void ShowAchieve()
    {
        GetComponent<ServicesHelper>().ShowAchevs((success) => {
        });
    }

    /// <summary>
    /// Starts the purchase of the ad-removal item whose index is set in realShopItems.adsOffNum.
    /// </summary>
    public void NoAddAtEndGame()
    {
        PressBuyRealItem(realShopItems.adsOffNum);
    }

    public void CloseRealItemListWind()
    {
        uiObjects[26].SetActive(false);
    }

    /// <summary>
    /// Items with showListWind first show a list of what the purchase would add; effects the player
    /// already has are left out of the list. Other items go straight to the store through
    /// AgreeBuyRealItem.
    /// </summary>
    public void PressBuyRealItem(int itemInData)
    {
        curRealItemNum = itemInData;

        if (realShopItems.itemParam[itemInData].showListWind)
        {
            uiObjects[26].SetActive(true);

            string text = string.Empty;
            if (realShopItems.itemParam[itemInData].addManevr)
            {
                if (GD.realManevrCoef == 0)
                {
                    text += GD.someTexts[GD.curLang][26] + "\n\n";
                }
            }

            if (realShopItems.itemParam[itemInData].addSpeed)
            {
                if (GD.realSpeedCoef == 0)
                {
                    text += GD.someTexts[GD.curLang][27] + "\n\n";
                }
            }

            if (realShopItems.itemParam[itemInData].removeBanner)
            {
                if (GD.addOn == 1)
                {
                    text += GD.someTexts[GD.curLang][28] + "\n\n";
                }
            }

            if (realShopItems.itemParam[itemInData].addCoins > 0)
            {
                text += GD.someTexts[GD.curLang][29] + realShopItems.itemParam[itemInData].addCoins + "\n\n";
            }

            if (realShopItems.itemParam[itemInData].addThorns > 0)
            {
                text += GD.someTexts[GD.curLang][30] + realShopItems.itemParam[itemInData].addThorns + "\n\n";
            }

            // The size tag is TextMeshPro rich text and enlarges the closing line of the list.
            text += "<size=130%>" + GD.someTexts[GD.curLang][31];

            uiObjects[26].transform.GetChild(3).GetComponent<TextMeshProUGUI>().text = text;
        }
        else
        {
            AgreeBuyRealItem();
        }
    }

    /// <summary>
    /// Only starts the store purchase; a successful result arrives through the event bound in
    /// Awake, which calls CompleteBuyRealItem.
    /// </summary>
    public void AgreeBuyRealItem()
    {



        CloseRealItemListWind();


        GetComponent<PremPurchaseHelper>().MakePurchase(realShopItems.itemParam[curRealItemNum].sku, 
            (error)=>{
            }
        );







    }

    public void CancelBuyItem()
    {
    }

    /// <summary>
    /// Applies a bought item and updates the bought flags. Permanent effects set the saved
    /// coefficients or turn ads off. Coins and spikes are granted only if the item was not flagged
    /// before, and an item that grants only coins or spikes is unflagged again so it can be bought
    /// again.
    /// </summary>
    public void CompleteBuyRealItem(int itemInData)
    {
        int boughtBefore = GD.itemsInShop2Bougth[itemInData];
        GD.itemsInShop2Bougth[itemInData] = 1;






        if (realShopItems.itemParam[itemInData].addManevr)
        {
            GD.realManevrCoef = realShopItems.manevrCoef;
        }

        if (realShopItems.itemParam[itemInData].addSpeed)
        {
            GD.realSpeedCoef = realShopItems.SpeedCoef;
        }

        if (realShopItems.itemParam[itemInData].removeBanner)
        {
            GD.addOn = 0;
        }

        if (realShopItems.itemParam[itemInData].addThorns > 0 && boughtBefore <= 0)
        {

            GD.thorns += realShopItems.itemParam[itemInData].addThorns;

           
            shop.transform.GetChild(4).GetComponent<TextMeshProUGUI>().text = "" + GD.thorns;

            if (!realShopItems.itemParam[itemInData].addSpeed &&
                !realShopItems.itemParam[itemInData].removeBanner &&
                !realShopItems.itemParam[itemInData].addManevr)
            {
                GD.itemsInShop2Bougth[itemInData] = 0;
            }


        }

        if (realShopItems.itemParam[itemInData].addCoins > 0 && boughtBefore <= 0)
        {

            ChangeMoney(realShopItems.itemParam[itemInData].addCoins);

            if (!realShopItems.itemParam[itemInData].addSpeed &&
                !realShopItems.itemParam[itemInData].removeBanner &&
                !realShopItems.itemParam[itemInData].addManevr)
            {
                GD.itemsInShop2Bougth[itemInData] = 0;
            }

        }

        // Then every item with no coins or spikes is flagged as bought once all its permanent
        // effects are already active; for example, a speed-only item becomes flagged after a
        // bundle that grants speed has been bought.
        for (int ij = 0; ij < realShopItems.itemParam.Length; ij++)
        {
            bool markAsUsed = true;
            if (realShopItems.itemParam[ij].addCoins == 0 && realShopItems.itemParam[ij].addThorns == 0)
            {
                if (markAsUsed)
                {
                    if (realShopItems.itemParam[ij].addManevr)
                    {
                        if (GD.realManevrCoef == 0)
                        {
                            markAsUsed = false;

                        }
                    }
                }

                if (markAsUsed)
                {
                    if (realShopItems.itemParam[ij].addSpeed)
                    {
                        if (GD.realSpeedCoef == 0)
                        {
                            markAsUsed = false;

                        }
                    }
                }

                if (markAsUsed)
                {
                    if (realShopItems.itemParam[ij].removeBanner)
                    {
                        if (GD.addOn == 1)
                        {
                            markAsUsed = false;
                        }
                    }
                }
            }
            else
            {
                markAsUsed = false;
            }


            if (markAsUsed)
            {
                GD.itemsInShop2Bougth[ij] = 1;
                save.SaveGame();
            }
        }





        // The second shop is rebuilt so the new bought flags show at once.
        shop2.CreateShop(gameCanv.GetComponent<RectTransform>().localScale.y);
        audioScr.PlaySnd(9);
    }

    public void PressRestoreBut()
    {
        uiObjects[25].transform.GetChild(3).GetComponent<TextMeshProUGUI>().text = GD.someTexts[GD.curLang][25];
        uiObjects[25].SetActive(true);
    }

    public void RestoreWindYes()
    {
        RestoreWindClose();
        GetComponent<PremPurchaseHelper>().RestoreCompletedTransactions(
            (error) =>
            {
            }
        );
    }

    public void RestoreWindClose()
    {
        uiObjects[25].SetActive(false);
    }

    public void ShowVideoToContinue()
    {
        GetComponent<AdsHelper>().PlayVideo(() =>
        {
            RestartGameAfterShowVideo();
        });
    }

    /// <summary>
    /// Restarts the round and then restores the snapshot from EndGame. With 70 points, 12 collected
    /// coins and 35 coins credited, the round resumes at 70 points and 12 coins while the 35 are
    /// removed from the total, since EndGame will credit them again.
    /// </summary>
    public void RestartGameAfterShowVideo()
    {
        canContinueAfterVideo = false;
        PressRestartGame();

        AddPoints(savePoints, true);
        ChangeLevel(saveLevel, true);
        curMoney = saveCollectedMoney;
        uiObjects[13].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "" + Mathf.FloorToInt(curMoney);
        ChangeMoney(-saveMoneyToRemove);
    }

    public void OpenLinkToSN()
    {
        Application.OpenURL(linkToSS);
    }


    /// <summary>
    /// One row of gameSomeTexts; Start copies text_eng and text_ru into the per-language tables at
    /// the same index.
    /// </summary>
    [System.Serializable]
    public struct SomeTexts
    {
        [Tooltip("Где будет текст")]
        public string text_dir;
        [Tooltip("Текст на англ")]
        public string text_eng;
        [Tooltip("Текст на русском")]
        public string text_ru;
    }

    /// <summary>
    /// One entry per enemy type in enemyTypesProps.enemyParams; CreateEnemy draws speed and
    /// rotation uniformly between the x and y components and passes the rest unchanged to
    /// ReloadEnemy.
    /// </summary>
    [System.Serializable]
    public struct EnemyParams
    {
        [Tooltip("Минимальная и максимальная скорость. При создании врага, скорость рандомная между двумя этими вариантами")]
        public Vector2 EnemySpeedMinMax;
        [Tooltip("Скорость поворота. Рандомно между двумя вариантами")]
        public Vector2 EnemyRotationMinMax;
        [Tooltip("На сколько сильным будет занос. При заносе, отдельно поворачиваются сам объект и картинка. Если значение будет 0, картинка будет поворачиваться вместе с объектом в итоге заноса не будет. Если значение 1, картинка будет поворачваться вслед за джойстиком - это максимальный занос. Это значение указывает к какому повороту стремится картинка между углом поворота объекта и углом поворота джойстика")]
        [Range(0, 1)]
        public float enemyDriftRange;
        [Tooltip("Скорость поворота картинки. Поворот картинки влияет только на занос. Не влияет на радиус поворота всего объекта")]
        public float enemyDriftAngleSpeed;
        [Tooltip("Сколько секунд будет жить враг. Потом останавливается")]
        public float enemyLiveTime;
    }

    /// <summary>
    /// Relative weights in the same order as bonus types 0 to 5; CreateBonus divides them by their
    /// sum, so they need not add up to 1 but must not all be zero.
    /// </summary>
    [System.Serializable]
    public struct BonusChances
    {
        [Tooltip("Шанс появления монетки")]
        [Range(0, 1)]
        public float bonusCoin;
        [Tooltip("Шанс появления ускорения")]
        [Range(0, 1)]
        public float bonusSpeed;
        [Tooltip("Шанс появления невидимости")]
        [Range(0, 1)]
        public float bonusInvisible;
        [Tooltip("бонус маневренности")]
        [Range(0, 1)]
        public float bonusManevr;
        [Tooltip("бонус шипы")]
        [Range(0, 1)]
        public float bonusWeapon;
        [Tooltip("бонус время")]
        [Range(0, 1)]
        public float bonusTime;
    }

    /// <summary>
    /// Relative weights for the three enemy types, normalized by CreateEnemy in the same way.
    /// </summary>
    [System.Serializable]
    public struct EnemyChances
    {
        [Tooltip("Шанс появления первого типа врага")]
        [Range(0, 1)]
        public float enemy_0_chance;
        [Tooltip("Шанс появления второго типа врага")]
        [Range(0, 1)]
        public float enemy_1_chance;
        [Tooltip("Шанс появления третьего типа врага")]
        [Range(0, 1)]
        public float enemy_2_chance;
    }

    [System.Serializable]
    public struct EnemyTypesProps
    {
        public EnemyParams[] enemyParams;
    }

    /// <summary>
    /// pointsToStart is the score that moves the game up to this level, enemyMax caps the live
    /// enemies, and enemyStartTimerRandom gives the minimum and maximum spawn interval as x and y.
    /// </summary>
    [System.Serializable]
    public struct LevelParams
    {
        public string name;
        public int pointsToStart;
        public int enemyMax;
        public Vector2 enemyStartTimerRandom;
        public EnemyChances enemyChances;
        public BonusChances bonusChances;
    }

    /// <summary>
    /// The name serves only the Inspector; point is read by index in addPointsProp.
    /// </summary>
    [System.Serializable]
    public struct PointsTypes
    {
        public string name;  
        public int point;       
    }

    [System.Serializable]
    public struct TrapTypes
    {
        [Tooltip("Картинка до разрушения")]
        public Sprite normalPic;
        [Tooltip("Картинка после разрушения")]
        public Sprite destroyPic;
        [Tooltip("Масштаб всех картинок. Не реккомендуется менять")]
        public float scalePics;
        [Tooltip("Будет ли столкновение с этой преградой фатальным")]
        public bool canDamage;
        [Tooltip("Будет ли столкновение с этой преградой после того как она разрушена")]
        public bool canDamageAfterDestroy;
    }

    /// <summary>
    /// One candidate row for the help, pause and results lists; CreateHelpPrefs picks the text by
    /// language and the row background by PicFon.
    /// </summary>
    [System.Serializable]
    public struct HelpItem
    {
        [Tooltip("Текст на англ")]
        public string text_eng;
        [Tooltip("Текст на русском")]
        public string text_ru;
        [Tooltip("Цвет плашки под текстом")]
        public ComponentType PicFon;
    }

    /// <summary>
    /// Start compares the selected value by its name, not its number, so the member names decide
    /// which language branch is taken.
    /// </summary>
    public enum LangType
    {
        Eng = 1,
        Ru = 2,
        System = 3
    }

    /// <summary>
    /// CreateHelpPrefs maps Gray, Green and Red to coloredFields 0, 1 and 2.
    /// </summary>
    public enum ComponentType
    {
        Gray = 1,
        Green = 2,
        Red = 3
    }

    /// <summary>
    /// adsOffNum is the itemParam index that NoAddAtEndGame buys, and the two coefficients are
    /// written to the saved values when an item with addManevr or addSpeed is bought.
    /// </summary>
    [System.Serializable]
    public struct RealShopItemData
    {
        [Tooltip("Коэф маневренности")]
        public float manevrCoef;
        [Tooltip("Коэф скорости")]
        public float SpeedCoef;
        [Tooltip("Под каким номером идет отключение рекламы. Начиная с 0. Это нужно чтобы работала кнопка в конце игры")]
        public int adsOffNum;
        [Tooltip("Максимум 15 элементов")]
        public RealItemParam[] itemParam;
    }

    /// <summary>
    /// The sku must match the store identifier exactly, since Awake finds the item by string
    /// equality; the add flags and amounts are what CompleteBuyRealItem applies and what
    /// PressBuyRealItem lists.
    /// </summary>
    [System.Serializable]
    public struct RealItemParam
    {

        [Tooltip("Ключ в магазине Android и iOS")]
        public string sku;

        [Tooltip("Навание на анг. Отображается в магазине")]
        public string name_eng;

        [Tooltip("Навание на ру. Отображается в магазине")]
        public string name_ru;

        [Tooltip("Номер в списке покупок. начиная с 0")]
        public int numberInShop;

        [Tooltip("Картинка которая отображается в магазине")]
        public Sprite pic;

        [Tooltip("Цена в долларах. Знак доллара допишется сам")]
        public float cost;

        [Tooltip("Коэф маневренности")]
        public bool addManevr;

        [Tooltip("Коэф скорости")]
        public bool addSpeed;

        [Tooltip("Уберет баннер?")]
        public bool removeBanner;

        [Tooltip("Сколько добавит монет")]
        public int addCoins;

        [Tooltip("Сколько добавит Шипов")]
        public int addThorns;

        [Tooltip("Показывать окно со списком покупок?")]
        public bool showListWind;
    }

}
