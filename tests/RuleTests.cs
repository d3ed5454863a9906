/*
 * Checks the rules underneath the job tests through the same GameTest base class. Each test edits
 * the setup in its Start lambda so that only one rule can fire: timers are shortened, chances are
 * forced to a single kind, and caps are lowered or raised. Objects are then moved by hand and time
 * is stepped in short waits, often 0.03 to 0.05 seconds, before fields on the live objects are
 * checked. The topics are language choice, level rises, spawning, enemy collisions and reuse, tile
 * indexing, edge signs, trap reshuffling, bonus effects, thorn ammunition, the shops, continuing
 * after a video, help rows, paused sounds, and how Run reports bad commands.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest {
    /// <summary>
    /// An explicit Eng or Ru setting ignores the culture. With System, ru-RU picks Russian and
    /// de-DE falls back to English.
    /// </summary>
    [Theory]
    [InlineData(GameControll.LangType.Eng, "ru-RU", "logo_en")]
    [InlineData(GameControll.LangType.Ru, "en-US", "logo_ru")]
    [InlineData(GameControll.LangType.System, "ru-RU", "logo_ru")]
    [InlineData(GameControll.LangType.System, "de-DE", "logo_en")]
    public void TheLanguageIsTheSettingOrTheSystems(GameControll.LangType setting, string culture, string logo) {
        // CurrentUICulture is shared by the whole thread, so it is restored in finally, even when
        // the assertion fails.
        CultureInfo before = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try {
            Assert.Contains("menuTitle: [" + logo + "] " + (logo == "logo_en" ? "Best" : "Рекорд"), Start(s => s.game.curLang = setting));
        } finally {
            CultureInfo.CurrentUICulture = before;
        }
    }

    /// <summary>
    /// With the level 1 and level 2 thresholds at 5 and 10 and addPointsProp[8] set to 5, the run
    /// reaches Level 2 within 0.05 seconds at 25 points. One more second brings the total to 30.
    /// </summary>
    [Fact]
    public void LevelsRiseOneAtATimeWithBonusPointsUpToTheLast() {
        Start(s => {
            Calm(s);
            s.game.addPointsProp[8].point = 5;
            s.game.levelsProps[1].pointsToStart = 5;
            s.game.levelsProps[2].pointsToStart = 10;
        });
        Run("tap GameControll.PressStartGame");
        Assert.Contains("Level 2", Run("wait 0.05"));
        Assert.Equal(25, Points());
        Run("wait 1");
        Assert.Equal(30, Points());
    }

    /// <summary>
    /// When a level's chance puts all weight on one kind, every pick lands on it. The enemy is type
    /// 2, and only the first bonus of a batch takes the chance of 4, while the rest are type 0.
    /// </summary>
    [Fact]
    public void EnemyAndBonusKindsFollowTheLevelsChances() {
        Start(s => {
            Calm(s);
            s.game.createTimerForFirstEnemy = 0.2f;
            s.game.bonusCreateTimer = 0.2f;
            s.game.levelsProps[0].enemyChances = new GameControll.EnemyChances { enemy_2_chance = 1f };
            s.game.levelsProps[0].bonusChances = new GameControll.BonusChances { bonusWeapon = 1f };
        });
        Run("tap GameControll.PressStartGame");
        Run("wait 0.25");
        Assert.Equal(2, Active<EnemyControll>().Single().enemyType);
        BonusScr[] batch = Active<BonusScr>();
        Assert.Equal(4, batch[0].bonusType);
        Assert.All(batch.Skip(1), b => Assert.Equal(0, b.bonusType));
    }

    /// <summary>
    /// Three enemies spawn a tenth of a second apart. Putting enemy 1 on enemy 0 kills both and
    /// scores 20, which is 10 each.
    /// </summary>
    [Fact]
    public void EnemiesDieOnEachOtherFarOnesAreDroppedAndTheDeadAreReused() {
        Start(s => {
            Calm(s);
            Still(s);
            s.game.createTimerForFirstEnemy = 0.1f;
            s.game.levelsProps[0].enemyStartTimerRandom = new Vector2(0.1f, 0.1f);
            s.game.levelsProps[0].enemyMax = 3;
        });
        Run("tap GameControll.PressStartGame");
        Run("wait 0.4");
        EnemyControll[] enemies = Active<EnemyControll>();
        Assert.Equal(3, enemies.Length);
        int points = Points();
        enemies[1].transform.position = enemies[0].transform.position;
        Run("wait 0.05");
        Assert.True(enemies[0].death && enemies[1].death);
        Assert.Equal(points + 20, Points());
        // An enemy moved 5000 units away is dropped with a DistanceEnemyHide message and scores
        // nothing.
        enemies[2].transform.position = new Vector2(enemies[2].transform.position.x + 5000f, enemies[2].transform.position.y);
        Assert.Contains("DistanceEnemyHide", Run("wait 0.05"));
        Assert.Equal(points + 20, Points());
        // After 5.7 seconds the same three objects are active and alive again, so dead and dropped
        // enemies are reused rather than replaced.
        Run("wait 5.7");
        Assert.All(enemies, e => Assert.True(e.gameObject.activeSelf && !e.death));
    }

    [Fact]
    public void TheTileUnderAnEnemyFollowsItsOffsetFromTheBackground() {
        // distanceToHide is set huge so that the far offsets below do not drop the enemy.
        Start(s => { Calm(s); Still(s); s.game.createTimerForFirstEnemy = 0.1f; s.game.distanceToHide = 1e6f; });
        Run("tap GameControll.PressStartGame");
        Run("wait 0.15");
        EnemyControll enemy = Active<EnemyControll>().Single();
        // The x offset picks bit 0 and the y offset picks bit 1 of onFonNum: (1000, 1000) gives 0,
        // (4000, 1000) gives 1, (1000, 4000) gives 2 and (4000, 4000) gives 3.
        float[][] offsets = { new[] { 1000f, 1000f }, new[] { 4000f, 1000f }, new[] { 1000f, 4000f }, new[] { 4000f, 4000f } };
        for (int tile = 0; tile < 4; tile++) {
            Vector3 fon = Pers.fon.transform.position;
            enemy.transform.position = new Vector2(fon.x + offsets[tile][0], fon.y + offsets[tile][1]);
            Run("wait 0.03");
            Assert.Equal(tile, enemy.onFonNum);
        }
    }

    [Fact]
    public void AnEdgeSignSitsOnTheScreenEdgeTurnedTowardIt() {
        // bonusLiveTime is 100 so the bonus cannot expire while it is moved around.
        Start(s => { Calm(s); Still(s); s.game.bonusCreateTimer = 0.1f; s.game.bonusStartNumMax = 1; s.game.bonusLiveTime = 100f; });
        Run("tap GameControll.PressStartGame");
        Run("wait 0.15");
        Game.bonusCreateTimer = 1e6f;
        BonusScr bonus = Active<BonusScr>().Single();
        Vector3 cam = Camera.main.transform.position;
        // Each case holds the offset from the camera, the expected sign x and y, and its z angle.
        // A bonus far to the right puts the sign at x 720, mid-height 640, turned to 270 degrees.
        // Above puts it at y 1280 and 0 degrees, below at y 0 and 180, and left at x 0 and 90.
        float[][] cases = { new[] { 1000f, 0f, 720f, 640f, 270f }, new[] { -1000f, 0f, 0f, 640f, 90f }, new[] { 0f, -1000f, 360f, 0f, 180f }, new[] { 0f, 1000f, 360f, 1280f, 0f } };
        foreach (float[] c in cases) {
            bonus.transform.position = new Vector2(cam.x + c[0], cam.y + c[1]);
            Run("wait 0.03");
            Transform sign = bonus.sign.transform;
            Assert.True(sign.gameObject.activeSelf);
            // These overloads compare within a tolerance: one unit for position and 0.01 degrees
            // for angle.
            Assert.Equal(c[2], sign.position.x, 1f);
            Assert.Equal(c[3], sign.position.y, 1f);
            Assert.Equal(c[4], sign.eulerAngles.z, 0.01f);
        }
        // A bonus only 200 units off on each axis hides its sign.
        bonus.transform.position = new Vector2(cam.x + 200f, cam.y + 200f);
        Run("wait 0.03");
        Assert.False(bonus.sign.activeSelf);
    }

    [Fact]
    public void TrapsOutOfViewAreReshuffledAndTheOnesInViewKept() {
        // Still is applied while the menu is showing. All sixteen slots are destroyed before the
        // bike jumps 2999 units to the right.
        Start(Still);
        Run("wait 0.05");
        for (int slot = 1; slot <= 16; slot++) {
            Pers.DestroyTrapNum(slot);
        }
        Pers.pers.transform.position = new Vector2(Pers.pers.transform.position.x + 2999f, Pers.pers.transform.position.y);
        Run("wait 0.05");
        Vector2 cam = Camera.main.transform.position;
        for (int tile = 0; tile < 4; tile++) {
            for (int slot = 1; slot <= 16; slot++) {
                // A slot stays destroyed only if some tile's copy of that slot lies within scH
                // plus 100 of the camera. Slots out of view are reset on every tile.
                bool seen = Enumerable.Range(0, 4).Any(t => Vector2.Distance(Pers.fon.transform.GetChild(t).GetChild(slot).position, cam) <= GD.scH + 100);
                Assert.Equal(seen, Pers.fon.transform.GetChild(tile).GetChild(slot).GetComponent<TrapScr>().destroyed);
            }
        }
    }

    [Fact]
    public void EachBonusKindHasItsEffect() {
        // Each pass waits for a fresh bonus, takes the newest one not yet marked for removal,
        // overwrites its type and collects it.
        Start(s => { Calm(s); Still(s); s.game.bonusCreateTimer = 0.2f; s.game.bonusStartNumMax = 1; s.game.bonusStartDest = 1000f; });
        Run("tap GameControll.PressStartGame");
        for (int kind = 1; kind <= 5; kind++) {
            Run("wait 0.2");
            BonusScr bonus = Active<BonusScr>().Last(b => !b.remove);
            bonus.bonusType = kind;
            string clock = Text(12, 0);
            bonus.transform.position = Pers.persPic.transform.position;
            Run("wait 0.07");
            switch (kind) {
                case 1: Assert.Equal(Pers.persAccelCoef, Pers.targetAccel); break;
                case 2: Assert.Equal(0.5f, Pers.persPic.GetComponent<SpriteRenderer>().color.a); break;
                case 3: Assert.Equal(Pers.bonusRotationSpeed, Pers.targetBRSpeed); break;
                // Kind 4 adds one thorn to the default 3.
                case 4: Assert.Equal("4", Text(15, 4)); Assert.Equal(4, GD.thorns); break;
                // The clock text is minutes and seconds, so "00:" is prefixed to parse it as
                // hours, minutes and seconds. If the clock read 00:52, the check would expect
                // 01:02.
                case 5: Assert.Equal(TimeSpan.Parse("00:" + clock) + TimeSpan.FromSeconds(10), TimeSpan.Parse("00:" + Text(12, 0))); break;
            }
        }
    }

    /// <summary>
    /// A bonus 150 units from the camera outlives its 0.5 second lifetime while it stays in view.
    /// Moved 1000 units away, it disappears within three seconds.
    /// </summary>
    [Fact]
    public void UnseenBonusesExpireWhileSeenOnesWait() {
        Start(s => { Calm(s); Still(s); s.game.bonusCreateTimer = 0.1f; s.game.bonusStartNumMax = 1; s.game.bonusStartDest = 1500f; s.game.bonusLiveTime = 0.5f; });
        Run("tap GameControll.PressStartGame");
        Run("wait 0.15");
        Game.bonusCreateTimer = 1e6f;
        BonusScr bonus = Active<BonusScr>().Single();
        Vector3 cam = Camera.main.transform.position;
        bonus.transform.position = new Vector2(cam.x + 150f, cam.y + 150f);
        Run("wait 1");
        Assert.True(bonus.gameObject.activeSelf);
        bonus.transform.position = new Vector2(cam.x + 1000f, cam.y);
        Run("wait 3");
        Assert.False(bonus.gameObject.activeSelf);
    }

    /// <summary>
    /// With a single thorn, firing leaves the button off with a count of 0 and an empty reload.
    /// Restarting does not refill it, and GD.thorns stays at 0.
    /// </summary>
    [Fact]
    public void TheThornButtonStaysOffWhenNoThornsAreLeft() {
        Start(s => { Calm(s); s.game.basethorns = 1; });
        Run("tap GameControll.PressStartGame");
        Run("tap GameControll.StartWeapon");
        Assert.Contains("thornBut: [btn_thorns off] [icon_thorn] [reload_fill 0%] [thorn_frame] [count_back] 0", Run("wait 4"));
        Assert.Contains("thornBut: [btn_thorns off]", Run("tap GameControll.PressRestartGame"));
        Assert.Contains("GameControll.StartWeapon: its button is off", Run("tap GameControll.StartWeapon"));
        Assert.Equal(0, GD.thorns);
    }

    [Theory]
    [InlineData("ShopScr", 0.25f)]
    [InlineData("ShopScr2", 0.2f)]
    public void ASwipeSnapsForwardOrBackToAnItemAndStopsAtTheEnds(string shop, float step) {
        Start();
        Run("tap GameControll.PressOpenShop");
        Component list = EngineHost.FindActive<Component>().First(c => c.GetType().Name == shop);
        ScrollRect scroll = list.GetComponent<ScrollRect>();
        GameObject left = shop == "ShopScr" ? ((ShopScr)list).lArrow : ((ShopScr2)list).lArrow;
        GameObject right = shop == "ShopScr" ? ((ShopScr)list).rArrow : ((ShopScr2)list).rArrow;
        Run("swipe " + shop + " 0.3");
        // The 1.5 second waits let each snap settle before the position is read.
        Run("wait 1.5");
        Assert.Equal(2 * step, scroll.horizontalNormalizedPosition, 0.001f);
        Assert.True(left.activeSelf && right.activeSelf);
        Run("swipe " + shop + " 0.35");
        Run("wait 1.5");
        Assert.Equal(1 * step, scroll.horizontalNormalizedPosition, 0.001f);
        Run("swipe " + shop + " 1.3");
        Run("wait 1.5");
        Assert.Equal(1f, scroll.horizontalNormalizedPosition, 0.001f);
        Assert.False(right.activeSelf);
        Run("swipe " + shop + " -0.3");
        Run("wait 1.5");
        Assert.Equal(0f, scroll.horizontalNormalizedPosition, 0.001f);
        Assert.False(left.activeSelf);
        Assert.True(right.activeSelf);
    }

    /// <summary>
    /// numberInShop runs 5 down to 0, which reverses the item order. Unbought items are listed by
    /// ascending number: 5, 4, 3, 2, 0. Item 1 was just bought, so it goes last.
    /// </summary>
    [Fact]
    public void TheRealMoneyShopListsUnboughtItemsByNumberThenTheBoughtOnes() {
        Start(s => {
            for (int i = 0; i < s.game.realShopItems.itemParam.Length; i++) {
                s.game.realShopItems.itemParam[i].numberInShop = 5 - i;
            }
        });
        Run("tap GameControll.PressOpenShop");
        Run("tap GameControll.CompleteBuyRealItem 1");
        string[] names = Enumerable.Range(0, 6).Select(i => Game.uiObjects[11].GetComponent<ShopScr2>().itemCont.transform.GetChild(i).GetChild(1).GetComponent<TMPro.TMP_Text>().text).ToArray();
        Assert.Equal(new[] { "Super pack", "10 thorns", "1000 coins", "Manoeuvre boost", "No ads", "Speed boost" }, names);
    }

    /// <summary>
    /// Item 3 raises money to 2000 over two purchases and item 4 gives 13 thorns, yet neither is
    /// ever marked bought. Buying items 0, 1 and 2 also marks item 5 as bought, and item 0 clears
    /// addOn.
    /// </summary>
    [Fact]
    public void ConsumablesStayBuyableAndABundleCountsAsBoughtOnceAllItsEffectsAre() {
        Start();
        Run("tap GameControll.PressOpenShop");
        Run("tap GameControll.CompleteBuyRealItem 3");
        Run("tap GameControll.CompleteBuyRealItem 3");
        Assert.Equal(2000, GD.money);
        Assert.Equal(0, GD.itemsInShop2Bougth[3]);
        Run("tap GameControll.CompleteBuyRealItem 4");
        Assert.Equal(13, GD.thorns);
        Assert.Equal("13", Child(2, 4).GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal(0, GD.itemsInShop2Bougth[4]);
        Run("tap GameControll.CompleteBuyRealItem 0");
        Run("tap GameControll.CompleteBuyRealItem 1");
        Assert.Equal(new[] { 1, 1, 0, 0, 0, 0 }, GD.itemsInShop2Bougth.Take(6));
        Run("tap GameControll.CompleteBuyRealItem 2");
        Assert.Equal(new[] { 1, 1, 1, 0, 0, 1 }, GD.itemsInShop2Bougth.Take(6));
        Assert.Equal(0, GD.addOn);
    }

    /// <summary>
    /// Watching the video to continue brings the HUD back at once. The score is kept, and the coins
    /// credited at the results go back to 0 so they are not paid twice.
    /// </summary>
    [Fact]
    public void ContinuingAfterAVideoKeepsTheScoreOnceAndTakesTheCreditBack() {
        Start(s => { Calm(s); s.game.gameTimeSec = 3; });
        PlayRun(true);
        int points = int.Parse(Text(18, 6, 1));
        Assert.Equal(points / 2, GD.money);
        Run("tap GameControll.ShowVideoToContinue");
        string screen = Run("wait 0.05");
        Assert.Contains("hud:", screen);
        Assert.True(Points() >= points);
        Assert.Equal(0, GD.money);
        // After the second end, the continue button is off. Tapping it shows no video and does not
        // return to the HUD.
        Assert.Contains("[btn_continue_video off]", Run("wait 6"));
        string refused = Run("tap GameControll.ShowVideoToContinue") + Run("wait 1");
        Assert.Contains("its button is off", refused);
        Assert.DoesNotContain("rewarded video", refused);
        Assert.DoesNotContain("hud:", refused);
    }

    /// <summary>
    /// A cap of 10 rows is above the number of tips, so the menu shows each Russian tip text
    /// exactly once in any order. The help on the pause screen shows 3 rows.
    /// </summary>
    [Fact]
    public void HelpRowsAreCappedByTheTipsAndFollowTheLanguage() {
        Start(s => { Calm(s); s.game.numHelpOnScreenH = 10; s.game.curLang = GameControll.LangType.Ru; });
        Run("tap GameControll.OpenHelp");
        string[] rows = Enumerable.Range(0, Child(19).childCount).Select(i => Child(19).GetChild(i)).Where(r => r.gameObject.activeSelf)
            .Select(r => r.GetChild(0).GetComponent<TMPro.TMP_Text>().text).ToArray();
        Assert.Equal(Game.helpItems.Select(h => h.text_ru).OrderBy(t => t), rows.OrderBy(t => t));
        Run("tap GameControll.PressStartGame");
        Run("tap GameControll.PressPauseGame");
        Assert.Equal(3, Enumerable.Range(0, Child(19).childCount).Count(i => Child(19).GetChild(i).gameObject.activeSelf));
    }

    /// <summary>
    /// Resuming with sound off leaves both the bike's engine and the enemy's engine silent.
    /// Resuming after sound is switched back on restarts both.
    /// </summary>
    [Fact]
    public void PausedSoundsResumeOnlyWithSoundOn() {
        Start(s => { Calm(s); Still(s); s.game.createTimerForFirstEnemy = 0.1f; });
        Run("tap GameControll.PressStartGame");
        Run("wait 0.15");
        AudioSource engine = Pers.pers.GetComponent<UnitPicsCont>().sounds[0];
        AudioSource enemyEngine = Active<EnemyControll>().Single().GetComponent<UnitPicsCont>().sounds[0];
        Run("tap GameControll.PressPauseGame");
        Run("tap GameControll.SndOnOff");
        Run("tap GameControll.PressResumeGame");
        Assert.False(engine.isPlaying || enemyEngine.isPlaying);
        Run("tap GameControll.PressPauseGame");
        Run("tap GameControll.SndOnOff");
        Run("tap GameControll.PressResumeGame");
        Assert.True(engine.isPlaying && enemyEngine.isPlaying);
    }

    /// <summary>
    /// Run returns unknown commands and exceptions from taps as text instead of throwing. A later
    /// screen command still shows the menu.
    /// </summary>
    [Fact]
    public void AnUnknownCommandOrAFailingTapIsReportedAndTheLoopGoesOn() {
        Start();
        Assert.StartsWith("unknown command 'jump'", Run("jump"));
        Assert.StartsWith("error: ArgumentException: no active ShopScr number 0", Run("tap ShopScr.MoveRight"));
        Assert.StartsWith("error: InvalidOperationException: the joystick is not on screen", Run("stick 1 0"));
        Assert.Contains("menuTitle:", Run("screen"));
    }
}
