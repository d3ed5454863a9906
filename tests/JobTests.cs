/*
 * Plays the game end to end, one test per player-visible job, through the GameTest base class.
 * Each test calls Start, optionally with a lambda that edits the setup before launch, and then
 * feeds text commands to Run, such as tap, wait, stick, release, key and swipe. It checks the
 * returned screen text together with live scene objects, GD fields and the prefs file. Calling
 * Fresh and then Start relaunches the game inside one test, so the second launch reads back
 * whatever the first one persisted. PlayRun plays a run through to its results, and each test
 * passes true on its first call.
 */
using System.IO;
using System.Linq;
using Branovia.BitcoinDealer.Library.Common;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

/// <summary>One short test a job of JOBS.md, through the player's scene and commands.</summary>
public class JobTests : GameTest {
    /// <summary>
    /// With no setup edits, the first screen shows the menu with a best of 0 and 0 coins. The first
    /// launch also writes its defaults to prefs as tab-separated key and value lines; later tests
    /// read money, maxPoints and showRate in the same format.
    /// </summary>
    [Fact]
    public void StartShowsTheMenuWritesTheDefaultsAndDrivesInTheBackground() {
        string screen = Start();
        Assert.Contains("menuTitle: [logo_en] Best 0", screen);
        Assert.Contains("coins: 0 [icon_coin]", screen);
        Assert.Contains("socialBut: [icon_facebook]", screen);
        Assert.Contains("soundBut: [sound_on]", screen);
        Assert.Equal("Магазин", GD.someTexts[1][12]);
        Assert.Contains("thorns\t3", File.ReadAllText(prefs));
        // The height is sampled before waiting because the bike keeps driving behind the menu, so
        // it must climb more than 250 units within one second.
        float y = Pers.pers.transform.position.y;
        Run("wait 1");
        Assert.True(Pers.pers.transform.position.y > y + 250);
    }

    /// <summary>
    /// With a 12 second clock, the 0.3 and 1.6 second waits add up to about 1.9 seconds, which
    /// leaves 10.1 seconds and shows as 00:10. The 2 points scored by then match one point per
    /// elapsed second.
    /// </summary>
    [Fact]
    public void ARunSteersCountsDownAndScoresEachSecond() {
        Start(s => { Calm(s); s.game.gameTimeSec = 12; });
        Run("tap GameControll.PressStartGame");
        // Holding the stick fully right must switch the bike to its right-turn sprite and start
        // sound 1 within 0.3 seconds.
        Run("stick 1 0");
        Run("wait 0.3");
        Assert.Equal("bike0_right", Pers.persPic.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Pers.pers.GetComponent<UnitPicsCont>().sounds[1].isPlaying);
        string screen = Run("wait 1.6");
        Assert.Contains("clock: 00:10 Level 0", screen);
        Assert.Equal(2, Points());
        // Steering right turns the bike to about 270 degrees, and the camera's x tracks the bike
        // exactly.
        Assert.InRange(Pers.pers.transform.eulerAngles.z, 265f, 275f);
        Assert.Equal(Pers.pers.transform.position.x, Camera.main.transform.position.x);
        // The countdown sound is still silent at 10 seconds left and plays one second after
        // release. The heading also holds once the stick is let go.
        Assert.False(Game.audioScr.countSound.isPlaying);
        Run("release");
        Run("wait 1");
        Assert.True(Game.audioScr.countSound.isPlaying);
        Assert.InRange(Pers.pers.transform.eulerAngles.z, 265f, 275f);
    }

    /// <summary>
    /// persCanDie lets contact with an enemy end the run, and the 0.5 second first-enemy timer
    /// means that exactly one type0 enemy exists after 0.6 seconds. Its sign on screen must target
    /// that enemy and use the enemy sprite.
    /// </summary>
    [Fact]
    public void AnEnemySpawnsOffScreenChasesAndEndsTheRunOnThePlayer() {
        Start(s => { Calm(s); Still(s); s.game.persCanDie = true; s.game.createTimerForFirstEnemy = 0.5f; });
        Run("tap GameControll.PressStartGame");
        string screen = Run("wait 0.6");
        Assert.Contains("enemies 1 type0", screen);
        EnemyControll enemy = Active<EnemyControll>().Single();
        Assert.Contains(Active<SignScr>(), sign => sign.target == enemy.gameObject && sign.GetComponent<UnityEngine.UI.Image>().sprite.name == "sign_enemy");
        float distance = Vector2.Distance(enemy.transform.position, Pers.pers.transform.position);
        Run("wait 1");
        // The chase check needs the gap to close by more than 150 units within one second, and the
        // run must then end within eight seconds while still scoring at least 10 more points.
        Assert.True(Vector2.Distance(enemy.transform.position, Pers.pers.transform.position) < distance - 150);
        int points = Points();
        screen = Run("wait 8");
        Assert.Contains("results:", screen);
        Assert.True(Points() >= points + 10);
    }

    /// <summary>
    /// Only trap kind 0 is kept, and the bike is placed on slot 5 of tile 0 at 1.1 seconds. The 0.1
    /// second wait does not cross a whole second, so the rise of exactly 5 comes from the trap
    /// alone.
    /// </summary>
    [Fact]
    public void AHarmlessTrapScoresAndBreaksInAllTilesADamagingOneEndsTheRun() {
        Start(s => { Calm(s); s.game.trapProps = new[] { s.game.trapProps[0] }; });
        Run("tap GameControll.PressStartGame");
        Run("wait 1.1");
        int points = Points();
        Pers.pers.transform.position = Pers.fon.transform.GetChild(0).GetChild(5).position;
        Run("wait 0.1");
        Assert.Equal(points + 5, Points());
        // Breaking a trap changes the same slot on all four tiles, not only the one that was hit.
        for (int tile = 0; tile < 4; tile++) {
            Assert.Equal("puddle_broken", Pers.fon.transform.GetChild(tile).GetChild(5).GetComponent<SpriteRenderer>().sprite.name);
        }
        Assert.Equal("trapSmashed", Game.audioScr.sSource.lastOneShot.name);

        // The second Start relaunches with only trap kind 1 and with death enabled, so landing on
        // the same slot must end the run within three seconds.
        Start(s => { Calm(s); s.game.persCanDie = true; s.game.trapProps = new[] { s.game.trapProps[1] }; });
        Run("tap GameControll.PressStartGame");
        Pers.pers.transform.position = Pers.fon.transform.GetChild(0).GetChild(5).position;
        Assert.Contains("results:", Run("wait 3"));
    }

    /// <summary>
    /// A bonus is forced to appear after 0.5 seconds, one at a time, 1000 units away, and the level
    /// 0 chances allow only coins.
    /// </summary>
    [Fact]
    public void ABonusShowsItsSignAndIsCollectedForCoinAndPoints() {
        Start(s => { Calm(s); s.game.bonusCreateTimer = 0.5f; s.game.bonusStartNumMax = 1; s.game.bonusStartDest = 1000f;
            s.game.levelsProps[0].bonusChances = new GameControll.BonusChances { bonusCoin = 1f }; });
        Run("tap GameControll.PressStartGame");
        Run("wait 0.55");
        // Pushing the timer far out stops further bonuses, so Single below sees exactly one.
        Game.bonusCreateTimer = 1e6f;
        BonusScr bonus = Active<BonusScr>().Single();
        Assert.Contains(Active<SignScr>(), sign => sign.target == bonus.gameObject && sign.GetComponent<UnityEngine.UI.Image>().sprite.name == "sign_coin");
        int points = Points();
        // Moving the bonus onto the bike's picture collects it. That adds 1 to the run score, 2
        // points and 1 coin, and within half a second both the bonus and its sign are gone.
        bonus.transform.position = Pers.persPic.transform.position;
        string screen = Run("wait 0.1");
        Assert.Contains("runScore: 1 ", screen);
        Assert.Equal(points + 2, Points());
        Assert.Equal(1, GD.money);
        Run("wait 0.5");
        Assert.Empty(Active<BonusScr>());
        Assert.Empty(Active<SignScr>());
    }

    /// <summary>
    /// The thorn button starts on, and one tap fires it and turns it off. A second tap is refused
    /// with a message, and the HUD count drops from the default 3 to 2.
    /// </summary>
    [Fact]
    public void TheThornButtonFiresAfterReloadAndThornsKillEnemies() {
        Start(s => { Calm(s); Still(s); s.game.createTimerForFirstEnemy = 0.5f; });
        Assert.Contains("thornBut: [btn_thorns] ", Run("tap GameControll.PressStartGame"));
        string screen = Run("tap GameControll.StartWeapon");
        Assert.Contains("thornBut: [btn_thorns off]", screen);
        Assert.Contains("GameControll.StartWeapon: its button is off", Run("tap GameControll.StartWeapon"));
        Assert.Equal("2", Text(15, 4));
        Assert.Contains("thorns flying 3", Run("wait 1"));
        // After three thorns fly, the button comes back on once about three seconds have passed
        // since firing.
        Assert.Contains("thornBut: [btn_thorns] ", Run("wait 2.1"));
        EnemyControll enemy = Active<EnemyControll>().Single(e => !e.death);
        // The enemy and its picture are both moved onto the first thorn's child. Within 0.05
        // seconds the enemy must be dead and 10 points awarded.
        enemy.transform.position = Active<WeaponScr>()[0].transform.GetChild(0).position;
        enemy.enemyPic.transform.position = enemy.transform.position;
        int points = Points();
        Run("wait 0.05");
        Assert.True(enemy.death);
        Assert.Equal(points + 10, Points());
    }

    /// <summary>
    /// With a 3 second clock, the clock reads 00:00 at 3.1 seconds and the joystick leaves the
    /// screen. The bike's picture stays active, but every child from index 2 on is hidden.
    /// </summary>
    [Fact]
    public void GameOverHidesTheBikeLightsShowsResultsAndCreditsCoinsAtOnce() {
        Start(s => { Calm(s); s.game.gameTimeSec = 3; });
        Run("tap GameControll.PressStartGame");
        string screen = Run("wait 3.1");
        Assert.Contains("clock: 00:00", screen);
        Assert.DoesNotContain("joystick:", screen);
        Transform pic = Pers.pers.transform.GetChild(0);
        Assert.True(pic.gameObject.activeSelf);
        Assert.All(Enumerable.Range(2, pic.childCount - 2), i => Assert.False(pic.GetChild(i).gameObject.activeSelf));
        screen = Run("wait 2");
        Assert.Contains("results:", screen);
        // Coins are half the points with integer division, so 7 points would give 3 coins. They
        // are in GD.money and prefs as soon as the results show. The trailing newline makes the
        // maxPoints check match the whole value rather than a prefix.
        int points = int.Parse(Text(18, 6, 1));
        Assert.Equal(points / 2, GD.money);
        Assert.Contains("money\t" + points / 2, File.ReadAllText(prefs));
        Assert.True(points > 0);
        Assert.Contains("maxPoints\t" + points + "\n", File.ReadAllText(prefs));
        Assert.Equal(points, GD.maxPoints);
        Assert.Equal("Points", Text(18, 6, 4));
        // Three seconds later the results show 0 in the points field and the credited coins in
        // field 3.
        Run("wait 3");
        Assert.Equal("0", Text(18, 6, 1));
        Assert.Equal("" + points / 2, Text(18, 6, 3));
    }

    /// <summary>
    /// Pausing shows the pause header and menu, silences the engine, and freezes the clock across a
    /// one second wait. Resuming restarts both the engine and the clock.
    /// </summary>
    [Fact]
    public void PauseResumeRestartMenuAndTheBackKey() {
        Start(Calm);
        Run("tap GameControll.PressStartGame");
        Run("wait 1");
        string screen = Run("tap GameControll.PressPauseGame");
        Assert.Contains("header: Pause", screen);
        Assert.Contains("pauseMenu:", screen);
        Assert.False(Pers.pers.GetComponent<UnitPicsCont>().sounds[0].isPlaying);
        string clock = Text(12, 0);
        Run("wait 1");
        Assert.Equal(clock, Text(12, 0));
        Run("tap GameControll.PressResumeGame");
        Assert.True(Pers.pers.GetComponent<UnitPicsCont>().sounds[0].isPlaying);
        Run("wait 1");
        Assert.NotEqual(clock, Text(12, 0));
        // Restart gives a fresh clock of 00:59. Escape during a run still shows the HUD, while
        // escape from the shop or help returns to the main menu. Escape on the main menu is the
        // only step here that sets QuitRequested.
        Run("tap GameControll.PressRestartGame");
        Assert.Contains("clock: 00:59", Run("wait 0.1"));
        Assert.Contains("hud:", Run("key escape"));
        Assert.Contains("menuTitle:", Run("tap GameControll.PressToMainMenu"));
        Run("tap GameControll.PressOpenShop");
        Assert.Contains("menuTitle:", Run("key escape"));
        Run("tap GameControll.OpenHelp");
        Assert.Contains("menuTitle:", Run("key escape"));
        Assert.False(EngineHost.QuitRequested);
        Run("key escape");
        Assert.True(EngineHost.QuitRequested);
    }

    /// <summary>
    /// Switching sound off sets all four sources to volume 0, plays no click, and keeps the engine
    /// silent when a run starts. The pause screen shows the same state with its own icon.
    /// </summary>
    [Fact]
    public void TheSoundButtonSwitchesIconsVolumesAndSounds() {
        Start();
        Audio audio = Game.audioScr;
        Assert.Contains("soundBut: [sound_off]", Run("tap GameControll.SndOnOff"));
        Assert.All(new[] { audio.mSource, audio.m2Source, audio.sSource, audio.lSource }, source => Assert.Equal(0f, source.volume));
        Assert.Null(audio.sSource.lastOneShot);
        Assert.False(Pers.pers.GetComponent<UnitPicsCont>().sounds[0].isPlaying);
        Run("tap GameControll.PressStartGame");
        Assert.False(Pers.pers.GetComponent<UnitPicsCont>().sounds[0].isPlaying);
        Assert.Contains("[pause_sound_off]", Run("tap GameControll.PressPauseGame"));
        // Switching sound back on from the pause menu restores volume 1 on all four sources and
        // plays a click.
        string screen = Run("tap GameControll.SndOnOff");
        Assert.Contains("[pause_sound_on]", screen);
        Assert.All(new[] { audio.mSource, audio.m2Source, audio.sSource, audio.lSource }, source => Assert.Equal(1f, source.volume));
        Assert.Equal("click", audio.sSource.lastOneShot.name);
    }

    /// <summary>
    /// The help screen shows five active rows with distinct texts. Each row's background is
    /// coloredFields at PicFon minus one, so PicFon counts from 1: a tip with PicFon 1 uses
    /// coloredFields[0].
    /// </summary>
    [Fact]
    public void HelpShowsDistinctTipsOnTheirColouredFields() {
        Start();
        string screen = Run("tap GameControll.OpenHelp");
        Assert.Contains("header: Help", screen);
        Transform[] rows = Enumerable.Range(0, Child(19).childCount).Select(i => Child(19).GetChild(i)).Where(r => r.gameObject.activeSelf).ToArray();
        Assert.Equal(5, rows.Length);
        Assert.Equal(5, rows.Select(r => r.GetChild(0).GetComponent<TMPro.TMP_Text>().text).Distinct().Count());
        foreach (Transform row in rows) {
            GameControll.HelpItem tip = Game.helpItems.Single(t => t.text_eng == row.GetChild(0).GetComponent<TMPro.TMP_Text>().text);
            Assert.Equal(Game.coloredFields[(int)tip.PicFon - 1], row.GetComponent<UnityEngine.UI.Image>().sprite);
        }
    }

    [Fact]
    public void TheVehicleShopSellsAndEquipsABikeThatRidesNext() {
        Start();
        // Money is set directly to 300. Buying bike 1 for 100 leaves 200 and turns its button to
        // Equip, and a second tap equips it.
        GD.money = 300;
        string screen = Run("tap GameControll.PressOpenShop");
        Assert.Contains("bike item 1: [shop_bike1] 1 2 [btn_buy] [price_tag] 100", screen);
        screen = Run("tap ItemScr.PressBut 1");
        Assert.Contains("coins: 200", screen);
        Assert.Contains("bike item 1: [shop_bike1] 1 2 [btn_equip] Equip", screen);
        Assert.Contains("bike item 1: [shop_bike1] 1 2 [btn_equipped off] Owned", Run("tap ItemScr.PressBut 1"));
        // Item 4 cannot be bought with the 200 that remains. The no-coins window appears, closes
        // with ShowHideNoMoney false, and leaves persBougth[4] at 0.
        Assert.Contains("noCoins: [window] Not enough coins", Run("tap ItemScr.PressBut 4"));
        Assert.DoesNotContain("noCoins:", Run("tap GameControll.ShowHideNoMoney false"));
        Assert.Equal(0, GD.persBougth[4]);
        Run("tap GameControll.PressStartGame");
        // The next run spawns the equipped bike's clone.
        Assert.Equal("bike1(Clone)", Pers.pers.name);
    }

    /// <summary>
    /// The no-ads offer on the results screen opens a purchase window, and closing it leaves addOn
    /// at 1. While billing is not paying, agreeing logs FAILED, closes the window and leaves
    /// realSpeedCoef at 0.
    /// </summary>
    [Fact]
    public void TheRealMoneyShopGrantsNothingUnpaidAndTheBoostWhenPaid() {
        Start(s => { Calm(s); s.game.gameTimeSec = 3; });
        PlayRun(true);
        Assert.Contains("purchaseDetails: [window] [btn_yes] [btn_no] No ads", Run("tap GameControll.NoAddAtEndGame"));
        Assert.DoesNotContain("purchaseDetails:", Run("tap GameControll.CloseRealItemListWind"));
        Assert.Equal(1, GD.addOn);
        Run("tap GameControll.PressOpenShop");
        Assert.Contains("purchaseDetails: [window] [btn_yes] [btn_no] Higher speed <size=130%>Buy?", Run("tap ItemScr2.PressBut 1"));
        string output = Run("tap GameControll.AgreeBuyRealItem");
        Assert.Contains("speed_boost, FAILED", output);
        Assert.DoesNotContain("purchaseDetails:", output);
        Assert.Equal(0f, GD.realSpeedCoef);

        // Once SetPaying(true) is called, the same purchase sets the coefficient to 1.2 and lists
        // the item as owned.
        NPBinding.Billing.SetPaying(true);
        Run("tap ItemScr2.PressBut 1");
        string screen = Run("tap GameControll.AgreeBuyRealItem");
        Assert.Equal(1.2f, GD.realSpeedCoef);
        Assert.Contains("real item 5: [real_speed_boost] Speed boost [btn_bought off] Owned", screen);
    }

    [Fact]
    public void RestoreBringsBackWhatTheStoreRemembers() {
        // The restore prompt opens and closes, and a paid purchase of item 2 sets realManevrCoef
        // to 1.2.
        Start();
        Run("tap GameControll.PressOpenShop");
        Assert.Contains("restorePrompt: [window] [btn_yes] [btn_no] Restore your purchases?", Run("tap GameControll.PressRestoreBut"));
        Assert.DoesNotContain("restorePrompt:", Run("tap GameControll.RestoreWindClose"));
        NPBinding.Billing.SetPaying(true);
        Run("tap GameControll.PressBuyRealItem 2");
        Assert.Equal(1.2f, GD.realManevrCoef);

        // Deleting prefs after Fresh removes the local save, so the values must come back through
        // RestoreWindYes rather than from the prefs file.
        Fresh();
        File.Delete(prefs);
        Start();
        Run("tap GameControll.PressOpenShop");
        Run("tap GameControll.PressRestoreBut");
        Assert.DoesNotContain("restorePrompt:", Run("tap GameControll.RestoreWindYes"));
        Assert.Equal(1.2f, GD.realManevrCoef);
        Assert.Equal(1, GD.itemsInShop2Bougth[2]);
    }

    /// <summary>
    /// Item 3 adds 1000 coins and item 1 gives the speed boost. Buying bike 2 then leaves 750, so
    /// it costs 250. Sound is switched off and the game is rated before the relaunch.
    /// </summary>
    [Fact]
    public void ProgressSurvivesARestartOfThePlayer() {
        Start();
        Run("tap GameControll.CompleteBuyRealItem 3");
        Run("tap GameControll.CompleteBuyRealItem 1");
        Run("tap GameControll.PressOpenShop");
        Run("tap ItemScr.PressBut 2");
        Run("tap GameControll.PressToMainMenu");
        Run("tap GameControll.SndOnOff");
        Run("tap GameControll.YesRateGame");

        // After Fresh and Start, every change must be reloaded. persBougth marks bike 0 and bike 2
        // as owned, and the thorns stay at their default of 3.
        Fresh();
        string screen = Start();
        Assert.Contains("coins: 750", screen);
        Assert.Contains("soundBut: [sound_off]", screen);
        Assert.Equal(1.2f, GD.realSpeedCoef);
        Assert.Equal(new[] { 1, 0, 1, 0, 0 }, GD.persBougth);
        Assert.Equal(0, GD.showRate);
        Assert.Equal(3, GD.thorns);
    }

    /// <summary>
    /// The offer promises 50 coins. Accepting closes the window but leaves money at 0 in that same
    /// call, and the coins show up after a 0.1 second wait.
    /// </summary>
    [Fact]
    public void ARewardedVideoPaysItsCoinsOnALaterFrame() {
        Start();
        Assert.Contains("videoOffer: [window] [btn_yes] [btn_no] Watch a video for coins? [icon_coin] 50", Run("tap GameControll.OpenVidWind"));
        Assert.DoesNotContain("videoOffer:", Run("tap GameControll.CloseVidWind"));
        Run("tap GameControll.OpenVidWind");
        Assert.DoesNotContain("videoOffer:", Run("tap GameControll.YesShowVid"));
        Assert.Equal(0, GD.money);
        Assert.Contains("coins: 50", Run("wait 0.1"));
    }

    /// <summary>
    /// The banner is hidden from launch. Over the first three results the interstitial shows on the
    /// second only. After item 0 is bought, the fourth result, which would otherwise follow that
    /// pattern, shows neither an interstitial nor a banner.
    /// </summary>
    [Fact]
    public void AnInterstitialEveryNthResultWhileAdsAreOnAndNoBanner() {
        string output = Start(s => { Calm(s); s.game.gameTimeSec = 1; });
        Assert.Contains("banner hidden", output);
        Assert.DoesNotContain("interstitial shown", PlayRun(true));
        Assert.Contains("interstitial shown", PlayRun());
        Assert.DoesNotContain("interstitial shown", PlayRun());
        Run("tap GameControll.CompleteBuyRealItem 0");
        Assert.DoesNotContain("interstitial shown", output = PlayRun());
        Assert.DoesNotContain("banner shown", output);
    }

    /// <summary>
    /// The prompt first appears on the third result. After it is closed, it stays away for two
    /// results and returns on the sixth, so it comes every third result. Once the player agrees to
    /// rate, it never returns, and showRate is saved as 0.
    /// </summary>
    [Fact]
    public void TheRatePromptComesAfterEnoughResultsUntilRated() {
        Start(s => { Calm(s); s.game.gameTimeSec = 1; });
        Assert.DoesNotContain("ratePrompt:", PlayRun(true) + PlayRun());
        Assert.Contains("ratePrompt: [window] [btn_yes] [btn_no] Like the game? Rate it!", PlayRun());
        Assert.DoesNotContain("ratePrompt:", Run("tap GameControll.CloseRateWind"));
        Assert.DoesNotContain("ratePrompt:", PlayRun() + PlayRun());
        Assert.Contains("ratePrompt:", PlayRun());
        Assert.Contains("OpenURL: market://details?id=com.example.bikechase", Run("tap GameControll.YesRateGame"));
        Assert.DoesNotContain("ratePrompt:", PlayRun() + PlayRun() + PlayRun());
        Assert.Contains("showRate\t0", File.ReadAllText(prefs));
    }

    /// <summary>
    /// Showing the rating signs in and lists the run's best score. Achievement progress is a
    /// fraction of the target, so 250 toward coins_500 shows 50 percent.
    /// </summary>
    [Fact]
    public void TheLeaderboardSignsInAndShowsTheRunsScore() {
        Start(s => { Calm(s); s.game.gameTimeSec = 1; });
        PlayRun(true);
        string output = Run("tap GameControll.ShowRating");
        Assert.Contains("signed in", output);
        Assert.Contains("[Leaderboard best_points] " + GD.maxPoints, output);
        Assert.Contains("[Achievements] first_run 0%, coins_500 0%", Run("tap GameControll.ShowAchieve"));
        Run("tap ServicesHelper.SendAchiev first_run");
        Run("tap ServicesHelper.SendAchiev coins_500 250");
        Assert.Contains("[Achievements] first_run 100%, coins_500 50%", Run("tap GameControll.ShowAchieve"));
        // A sent score of 999 is listed ahead of the run's lower best. Signing out and back in
        // flips what IsSignedInServices returns.
        Run("tap ServicesHelper.SendScore best_points 999");
        Assert.Contains("[Leaderboard best_points] 999, " + GD.maxPoints, Run("tap ServicesHelper.ShowLeaderbord best_points"));
        Assert.Contains("completed: success=True", Run("tap ServicesHelper.SignOutServices"));
        Assert.Contains("IsSignedInServices returned False", Run("tap ServicesHelper.IsSignedInServices"));
        Assert.Contains("IsSignedInServices returned True", Run("tap ServicesHelper.SignInServices") + Run("tap ServicesHelper.IsSignedInServices"));
    }

    /// <summary>
    /// Each launch sets the language explicitly, and the link that opens must match it.
    /// </summary>
    [Fact]
    public void TheSocialLinkFollowsTheLanguage() {
        Start(s => s.game.curLang = GameControll.LangType.Eng);
        Assert.Contains("OpenURL: https://www.facebook.com/example.bike.chase", Run("tap GameControll.OpenLinkToSN"));
        Start(s => s.game.curLang = GameControll.LangType.Ru);
        Assert.Contains("OpenURL: https://vk.com/example_bike_chase", Run("tap GameControll.OpenLinkToSN"));
    }

    /// <summary>
    /// Mode 0 yields twelve TextMeshPro labels and mode 1 yields twelve legacy TextMesh labels, all
    /// in the same style. RemoveEmptyEntries drops the empty piece after the final newline.
    /// </summary>
    [Fact]
    public void Benchmark03MakesItsLabels() {
        string[] labels = Player.Benchmark03(0).Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(12, labels.Length);
        Assert.All(labels, l => Assert.StartsWith("TextMeshPro '@' size 96 rgba(1, 1, 0, 1) Center", l));
        labels = Player.Benchmark03(1).Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(12, labels.Length);
        Assert.All(labels, l => Assert.StartsWith("TextMesh '@' size 96 rgba(1, 1, 0, 1) MiddleCenter font placeholder font material placeholder font material", l));
    }
}
