/*
 * Drives the whole game through the static TestHost, with one xunit test for each job a player or
 * the SDK layer does. Fresh() starts a new session, and Wait advances game time. Execute takes a
 * text command (send a message to an object, click, drag, type, key or wait) and returns the
 * screen as text that begins with the list of open panels. Results are read from that text and
 * from static game state such as GameManager, GameCtrl, PlayerPrefs and the Log of platform calls.
 * Restart reopens the game on the saved PlayerPrefs file, so tests of saved settings and one-time
 * rewards span two sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestHost;

/// <summary>One test a job of the game, played through the host as a player would.</summary>
public class JobTests
{
    /// <summary>
    /// The tip line shows the result of shop, redeem and ad actions, so tests read it right after
    /// the command that set it.
    /// </summary>
    static string Tip => GameManager.instance.tipText.text;

    /// <summary>
    /// A first start must write FirstGame, the default Knife0 skin and today's DailyInit, load 16
    /// level rows and set up both Android bridges before the title shows best stage 0.
    /// </summary>
    [Fact]
    public void StartSetsUpSdkFirstRunAndDailyInitThenOpensTitle()
    {
        var s = Fresh();
        var screen = s.Screen();
        Assert.StartsWith("panels: Title\n", screen);
        Assert.Contains("PlayButton: 开始游戏", screen);
        Assert.Contains("BestStage: 关卡 0", screen);
        Assert.Contains("KnifeSkin: [Knife/0.png]", screen);
        Assert.True(PlayerPrefs.HasKey("FirstGame") && PlayerPrefs.HasKey("Knife0"));
        Assert.Equal(MyFunction.ConvertDateTimeInt(DateTime.Today), PlayerPrefs.GetInt("DailyInit"));
        Assert.Equal(16, DataManager._GameLvData.LvDataList.Count);
        Assert.Contains("java com.belnoto.dynamic.Main.init(placeholder, placeholder, placeholder)", Log.ToString());
        Assert.Contains("java com.meizu.ads.Main.setCallBack(TJDK, TJShenQiAd_OnCallback)", Log.ToString());
    }

    /// <summary>
    /// Redeem and the gold shop close with an animation, so the title shows alone only after a 1.5
    /// s wait. Inside the game, OpenRedeem and OpenShop stack both panels over Game.
    /// </summary>
    [Fact]
    public void TitleButtonsOpenSettingsKnifeShopRedeemShopAndGame()
    {
        var s = Fresh();
        Assert.StartsWith("panels: Title, Setting\n", s.Execute("send Title OpenSetting"));
        Assert.StartsWith("panels: Title\n", s.Execute("send Setting Close"));
        Assert.StartsWith("panels: Title, KnifeShop\n", s.Execute("send Title OpenKnifeShop"));
        Assert.StartsWith("panels: Title\n", s.Execute("send KnifeShop Close"));
        Assert.StartsWith("panels: Title, Redeem\n", s.Execute("send Title OpenRedeemBtn"));
        s.Execute("send Redeem OnCloseBtnClick");
        Assert.StartsWith("panels: Title\n", s.Execute("wait 1.5"));
        Assert.StartsWith("panels: Title, Shop\n", s.Execute("send Title OpenShopBtn"));
        s.Execute("click Close");
        Assert.StartsWith("panels: Title\n", s.Execute("wait 1.5"));
        Assert.StartsWith("panels: Game\n", s.Execute("send Title ChangeToGame"));
        s.Execute("send GameManager OpenRedeem");
        Assert.StartsWith("panels: Game, Shop, Redeem\n", s.Execute("send GameManager OpenShop"));
    }

    /// <summary>
    /// A level has six knives. Each hit adds one point and leaves one fewer knife. Half a second
    /// after the sixth, the second of five level points is lit with six knives again, and the
    /// record score of 6 is saved.
    /// </summary>
    [Fact]
    public void LevelPlayedToSuccessScoresEachKnifeThenStartsTheNextLevel()
    {
        var s = Fresh();
        var screen = s.Execute("send Title ChangeToGame");
        Assert.Contains("game: knives left 6 of 6 | level points lit 1 of 5 | target Circle", screen);
        // Level one may start with at most one knife already stuck in the target.
        Assert.InRange(GameCtrl.CurrentCircle.KnifeList.Count, 0, 1);
        float angle = GameCtrl.CurrentCircle.transform.eulerAngles.z;
        // The target turns by itself, so 0.2 s of game time must change its z angle.
        s.Wait(0.2f);
        Assert.NotEqual(angle, GameCtrl.CurrentCircle.transform.eulerAngles.z);
        for (int i = 1; i <= 6; i++)
        {
            screen = Throw(s);
            Assert.Contains("Score: " + i + "\n", screen);
            if (i < 6)
                Assert.Contains("knives left " + (6 - i) + " of 6", screen);
        }
        screen = s.Execute("wait 0.5");
        Assert.Contains("game: knives left 6 of 6 | level points lit 2 of 5 | target Circle", screen);
        Assert.Equal(6, PlayerPrefs.GetInt("RecordScore"));
    }

    /// <summary>
    /// Levels 1 to 4 are normal, and each is cleared by throwing exactly GameCtrl.KnifeCount
    /// knives. RunUntil waits up to 3 s for the next level to start before the throws begin.
    /// </summary>
    [Fact]
    public void BossLevelFollowsLevelFourWithBannerImageSoundsAndFruitThenStageWraps()
    {
        var s = Fresh();
        s.Execute("send Title ChangeToGame");
        for (int lv = 1; lv < 5; lv++)
        {
            Assert.True(RunUntil(() => GameManager.CurrentLv == lv && GameCtrl.Bo_GameStart, 3));
            Assert.False(GameCtrl.Bo_Boss);
            for (int n = GameCtrl.KnifeCount; n > 0; n--)
                Throw(s);
        }
        // Clearing level 4 plays the boss banner with sound5, and then level 5 starts as a boss
        // level.
        Assert.True(RunUntil(() => GameCtrl.instance.BossUIAnim.isPlaying, 1));
        Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), a => a.clip.name == "sound5");
        Assert.True(RunUntil(() => GameManager.CurrentLv == 5 && GameCtrl.Bo_GameStart, 3));
        Assert.True(GameCtrl.Bo_Boss);
        // BossID picks one of three bosses from the first BossManager entry. That boss's knife
        // count, preset knives and fruits must all appear on the target.
        Assert.InRange(GameCtrl.BossID, 0, 2);
        var boss = DataManager._GameLvData.BossManager[0].BossList[GameCtrl.BossID];
        var circle = GameCtrl.CurrentCircle;
        Assert.Contains("| target Boss/" + GameCtrl.BossID + ".png", s.Screen());
        Assert.Equal(boss.KnifeCount, GameCtrl.KnifeCount);
        Assert.Equal(boss.Knife.data.Length, circle.KnifeList.Count);
        Assert.Equal(boss.Tomato.Length, circle.TomatoList.Count);

        // Aim at a preset fruit: it explodes and pays one tomato; the hit sounds the boss's clip.
        Assert.True(RunUntil(() => GameCtrl.CurrentKnife != null && circle.CheckHitPos(15) && circle.TomatoList.Any(t =>
            t.gameObject.activeSelf && Math.Abs(t.transform.position.x) < 0.12f && t.transform.position.y < GameCtrl._CircleHeight)));
        // A fruit hit pays exactly one tomato, which the screen shows as the Tomatoes count, and
        // hides that fruit.
        int gold = GameManager.Gold;
        var screen = s.Execute("send GameCtrl Shoot");
        Assert.Equal(gold + 1, GameManager.Gold);
        Assert.Contains("Tomatoes: " + (gold + 1) + "\n", screen);
        Assert.Contains(circle.TomatoList, t => !t.gameObject.activeSelf);
        Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), a => a.clip.name.StartsWith("Boss/" + GameCtrl.BossID + "-"));

        // Clearing the boss plays the second banner. Stage 2 then starts back at level point 1 of
        // 5 as a normal level, and RecordStage is saved as 2.
        for (int n = GameCtrl.KnifeCount; n > 0; n--)
            Throw(s);
        Assert.True(RunUntil(() => GameCtrl.instance.BossUIAnim2.isPlaying, 1));
        Assert.True(RunUntil(() => GameManager.CurrentStage == 2 && GameCtrl.Bo_GameStart, 3));
        Assert.Contains("Stage: 关卡 2\n", s.Screen());
        Assert.Contains("level points lit 1 of 5", s.Screen());
        Assert.False(GameCtrl.Bo_Boss);
        Assert.Equal(2, PlayerPrefs.GetInt("RecordStage"));
    }

    /// <summary>
    /// The first throw scores. Throw with true is the failing throw: the target gains only the
    /// first knife (preset + 1), the score stays at 1, knives left stays at 5, the round stops and
    /// the phone vibrates.
    /// </summary>
    [Fact]
    public void GameOverBreaksTheKnifeVibratesAndCountsDownToTheFinishView()
    {
        var s = Fresh();
        s.Execute("send Title ChangeToGame");
        int preset = GameCtrl.CurrentCircle.KnifeList.Count;
        Throw(s);
        var screen = Throw(s, true);
        Assert.Contains("Score: 1\n", screen);
        Assert.Contains("knives left 5 of 6", screen);
        Assert.Equal(preset + 1, GameCtrl.CurrentCircle.KnifeList.Count);
        Assert.False(GameCtrl.Bo_GameStart);
        Assert.Contains("Handheld.Vibrate", Log.ToString());
        // Half a second after the loss, the Finish view offers a revive by rewarded ad. The offer
        // is still up 5.5 s in, and by 7 s it has become the game-over view with the rating panel.
        screen = s.Execute("wait 0.5");
        Assert.StartsWith("panels: Game, Finish\n", screen);
        Assert.Contains("WatchAd: 看广告复活", screen);
        Assert.DoesNotContain("GameOver", s.Execute("wait 5"));
        screen = s.Execute("wait 1.5");
        Assert.StartsWith("panels: Finish, Comment\n", screen);
        Assert.Contains("GameOver: 游戏结束", screen);
        Assert.DoesNotContain("WatchAd", screen);
    }

    /// <summary>
    /// A completed rewarded ad (Incent onADComplete) revives into the same round with the knife
    /// count unchanged and uses up the one revive chance. No finish timer from the loss fires 6 s
    /// later, and the next throw adds to the old score.
    /// </summary>
    [Fact]
    public void ResurrectByRewardedAdContinuesTheRound()
    {
        var s = Fresh();
        s.Execute("send Title ChangeToGame");
        Lose(s);
        int knives = GameCtrl.KnifeCount, score = GameManager.Score;
        var screen = s.Execute("send Finish Resurrect");
        Assert.StartsWith("panels: Game\n", screen);
        Assert.Contains("TJMosAdsDynamic_OnCallback = Incent|onADComplete", Log.ToString());
        Assert.False(GameManager.Bo_ResurrectChance);
        Assert.Equal(knives, GameCtrl.KnifeCount);
        Assert.StartsWith("panels: Game\n", s.Execute("wait 6"));
        Throw(s);
        Assert.Equal(score + 1, GameManager.Score);
    }

    /// <summary>
    /// With no ad available, the revive shows a no-ad tip and falls through to the game-over view.
    /// Seven seconds later the interstitial counter stands at 1.
    /// </summary>
    [Fact]
    public void ResurrectWithNoAdTipsAndShowsTheFinishView()
    {
        var s = Fresh();
        s.Execute("send Title ChangeToGame");
        Lose(s);
        AndroidJavaObject.AdsAvailable = false;
        s.Execute("send Finish Resurrect");
        var screen = s.Execute("wait 0.5");
        Assert.StartsWith("panels: Finish, Comment\n", screen);
        Assert.Contains("TipText: 暂无广告", screen);
        Assert.Contains("GameOver: 游戏结束", screen);
        Assert.False(GameCtrl.Bo_GameStart);
        s.Wait(7);
        Assert.Equal(1, GameManager.ShowAdTimes);
    }

    /// <summary>
    /// ShowAdTimes counts finishes toward an interstitial. The first finish sets it to 1 and shows
    /// none. A finish with ads off shows none either. The next finish with ads on calls showInsert,
    /// and the count ends at 0.
    /// </summary>
    [Fact]
    public void FinishViewSkipsTheOfferPromptsRatingRestartsAndShowsAnInterstitialEverySecondFinish()
    {
        var s = Fresh();
        s.Execute("send Title ChangeToGame");
        Lose(s);
        var screen = s.Execute("send Finish NoResurrect");
        Assert.StartsWith("panels: Finish, Comment\n", screen);
        Assert.Contains("GameOver: 游戏结束", screen);
        Assert.Equal(1, GameManager.ShowAdTimes);
        Assert.DoesNotContain("showInsert", Log.ToString());
        s.Wait(2.5f);

        // Restart starts a new round at score 0, and the rating panel opened by the finish stays
        // listed over the game.
        screen = s.Execute("send Finish Restart");
        Assert.StartsWith("panels: Game, Comment\n", screen);
        Assert.Contains("Score: 0\n", screen);
        AndroidJavaObject.AdsAvailable = false;
        Lose(s);
        s.Execute("send Finish NoResurrect");
        Assert.DoesNotContain(".showInsert()", Log.ToString());
        AndroidJavaObject.AdsAvailable = true;
        s.Execute("send Finish Restart");
        Lose(s);
        s.Execute("send Finish NoResurrect");
        Assert.Contains(".showInsert()", Log.ToString());
        Assert.Equal(0, GameManager.ShowAdTimes);
        Assert.DoesNotContain("Exception", Log.ToString());
        Assert.StartsWith("panels: Title, Comment\n", s.Execute("send Finish Home"));
    }

    /// <summary>
    /// Each ad watched in the knife shop pays 60 tomatoes, up to five a day. The sixth is refused,
    /// gold stays at 300, and DailyAd stores today's date string.
    /// </summary>
    [Fact]
    public void KnifeShopPaysAdsUpToFiveADayBuysSelectsAndTheSkinIsUsedInPlay()
    {
        var s = Fresh();
        s.Execute("send Title OpenKnifeShop");
        for (int i = 1; i <= 5; i++)
        {
            s.Execute("send KnifeShop WatchAdGetCoin");
            Assert.Equal(60 * i, GameManager.Gold);
        }
        Assert.Equal("恭喜获得60番茄", Tip);
        s.Execute("send KnifeShop WatchAdGetCoin");
        Assert.Equal("观看广告次数已达上限", Tip);
        Assert.Equal(300, GameManager.Gold);
        Assert.Equal(DateTime.Today.ToString(), GameManager.instance.DailyAd);

        // With skin pages Knife0 to Knife15, a drag position of 1 is the last page, which costs
        // 800 and can't be bought. A position of 0.07 lands nearest page 1, since pages sit 1/15 ≈
        // 0.067 apart.
        Assert.Contains("Price: 800", s.Execute("drag KnifeCollection 1"));
        s.Execute("send KnifeShop BuyKnife");
        Assert.Equal("需要更多番茄", Tip);
        Assert.False(PlayerPrefs.HasKey("Knife15"));

        var screen = s.Execute("drag KnifeCollection 0.07");
        Assert.Contains("Price: 100", screen);
        Assert.Contains("ShowKnife: [Knife/1.png]", screen);
        // The centred page's knife is drawn at scale 1.5 and its neighbour's at 0.5.
        Assert.Equal(1.5f, GameObject.Find("Page1").transform.Find("Knife").localScale.x, 2);
        Assert.Equal(0.5f, GameObject.Find("Page0").transform.Find("Knife").localScale.x, 2);
        // Buying page 1 takes 100 of the 300 tomatoes, saves Knife1, selects it and hides the buy
        // button.
        s.Execute("send KnifeShop BuyKnife");
        Assert.Equal(200, GameManager.Gold);
        Assert.True(PlayerPrefs.HasKey("Knife1"));
        Assert.Equal(1, GameManager.KnifeID);
        Assert.False(GameObject.Find("KnifeShop").transform.Find("BuyKnife").gameObject.activeSelf);

        // Dragging to a skin already owned selects it, and the selected skin becomes the sprite of
        // the knife in play.
        s.Execute("drag KnifeCollection 0");
        Assert.Equal(0, GameManager.KnifeID);
        s.Execute("drag KnifeCollection 0.07");
        Assert.Equal(1, GameManager.KnifeID);
        s.Execute("send KnifeShop Close");
        s.Execute("send Title ChangeToGame");
        Assert.Equal("Knife/1.png", GameCtrl.CurrentKnife.KnifeImg.sprite.name);
    }

    /// <summary>
    /// Both switches are saved. After a Restart on the same PlayerPrefs file, both settings still
    /// read off with off icons, and the static flags are false.
    /// </summary>
    [Fact]
    public void SettingsSwitchVibrationAndSoundSavedWithIcons()
    {
        var s = Fresh();
        var screen = s.Execute("send Title OpenSetting");
        Assert.Contains("VibrationOn: 开", screen);
        Assert.Contains("SoundOn: 开", screen);
        Assert.DoesNotContain("[Off]", screen);
        s.Execute("send Setting ScreenShakeSwitch");
        screen = s.Execute("send Setting SoundSwitch");
        Assert.Contains("VibrationOff: 关", screen);
        Assert.Contains("SoundOff: 关", screen);
        Assert.Contains("VibrationIcon: [Off]", screen);
        Assert.Contains("SoundIcon: [Off]", screen);
        // Turning sound off also clears AudioManager.MusicSwitch.
        Assert.False(AudioManager.MusicSwitch);

        s = Restart(PlayerPrefs.FilePath);
        screen = s.Execute("send Title OpenSetting");
        Assert.Contains("VibrationOff: 关", screen);
        Assert.Contains("SoundIcon: [Off]", screen);
        Assert.False(SettingScene.Bo_ScreenShake || SettingScene.Bo_Sound);
    }

    /// <summary>
    /// Each kind of code unlocks two fixed skins: KNSHA123 gives 4 and 5, KNSHB42 gives 2 and 8,
    /// and KNSHC5000 gives 3 and 15. A second code that shares the first five characters, such as
    /// KNSHA7, is refused.
    /// </summary>
    [Fact]
    public void RedeemCodesOfEachKindUnlockTheirSkinsOncePerKind()
    {
        var s = Fresh();
        s.Execute("send Title OpenRedeemBtn");
        var kinds = new[]
        {
            ("KNSHA123", "恭喜您，解锁西瓜皮肤和飞镖皮肤", 4, 5),
            ("KNSHB42", "恭喜您，解锁手表皮肤和针筒皮肤", 2, 8),
            ("KNSHC5000", "恭喜您，解锁狼牙棒皮肤和木刀皮肤", 3, 15),
        };
        foreach (var (code, tip, knife1, knife2) in kinds)
        {
            s.Execute("type Code " + code);
            s.Execute("send Redeem OnConfirmBtnClick");
            Assert.Equal(tip, Tip);
            Assert.True(PlayerPrefs.HasKey("Knife" + knife1) && PlayerPrefs.HasKey("Knife" + knife2));
            s.Execute("type Code " + code.Substring(0, 5) + "7");
            s.Execute("send Redeem OnConfirmBtnClick");
            Assert.Equal("已经使用过该类型的兑换码", Tip);
        }
    }

    /// <summary>
    /// Without TJSDKBase.Paid, every pack purchase logs paid = False and adds nothing. With ads
    /// off, the ad pack pays nothing and AdTimes stays 0. The daily pack reads 0/1, and the shop's
    /// Mask is left hidden.
    /// </summary>
    [Fact]
    public void GoldShopUnpaidPacksPayNothing()
    {
        var s = Fresh();
        s.Execute("send Title OpenShopBtn");
        foreach (var pack in new[] { "1", "6", "12", "18" })
            s.Execute("click " + pack);
        AndroidJavaObject.AdsAvailable = false;
        var screen = s.Execute("click ad");
        Assert.Equal(0, GameManager.Gold);
        Assert.Equal(0, GameManager.instance.AdTimes);
        Assert.Contains("DailyBuy: 每日限购0/1", screen);
        Assert.Contains("PayAndroid(18, 18元金币, 18元金币): paid = False", Log.ToString());
        Assert.False(GameManager.instance.shopPanel.transform.Find("Mask").gameObject.activeSelf);
    }

    /// <summary>
    /// With Paid set, daily pack 1 pays 200 once and then reads 1/1 and is refused. Packs 6, 12 and
    /// 18 raise gold from 200 to 2400. The ad pack pays 60 to 100 and only once until a round is
    /// played.
    /// </summary>
    [Fact]
    public void GoldShopPaidPacksPayDailyPackOnceAndAdOncePerRound()
    {
        var s = Fresh();
        TJSDKBase.Paid = true;
        s.Execute("send Title OpenShopBtn");
        Assert.Contains("DailyBuy: 每日限购1/1", s.Execute("click 1"));
        Assert.Equal(200, GameManager.Gold);
        s.Execute("click 1");
        Assert.Equal("次数已达上限", Tip);
        foreach (var pack in new[] { "6", "12", "18" })
            s.Execute("click " + pack);
        Assert.Equal("购买成功", Tip);
        Assert.Equal(2400, GameManager.Gold);
        s.Execute("click ad");
        Assert.InRange(GameManager.Gold, 2460, 2500);
        Assert.Equal(1, GameManager.instance.AdTimes);
        s.Execute("click ad");
        Assert.Equal("进行一局游戏再来吧!", Tip);
        Assert.Equal(1, GameManager.instance.AdTimes);
    }

    /// <summary>
    /// Rating opens the store and saves the comment key. The 100-tomato reward is paid on the next
    /// start, only once, and that start has no rating panel.
    /// </summary>
    [Fact]
    public void RatingOpensTheStoreClosesThePanelAndPaysOnceOnTheNextStart()
    {
        var s = Fresh();
        GameManager.instance.commentPanel.SetActive(true);
        s.Execute("send Comment OnConfirmBtnClick");
        Assert.Contains("TJSDKBase.RateGame", Log.ToString());
        Assert.True(PlayerPrefs.HasKey("comment"));
        Assert.StartsWith("panels: Title\n", s.Execute("wait 1.5"));

        s = Restart(PlayerPrefs.FilePath);
        Assert.Equal(100, GameManager.Gold);
        Assert.Equal("恭喜您完成评价，得到100番茄", Tip);
        Assert.True(GameManager.instance.commentPanel == null);
        Restart(PlayerPrefs.FilePath);
        Assert.Equal(100, GameManager.Gold);

        // Within one session, the reward also arrives after 600 s of game time, and a later
        // restart does not pay it again.
        s = Fresh();
        GameManager.instance.commentPanel.SetActive(true);
        s.Execute("send Comment OnConfirmBtnClick");
        s.Wait(600);
        Assert.Equal(100, GameManager.Gold);
        Assert.Equal("恭喜您完成评价，得到100番茄", Tip);
        Restart(PlayerPrefs.FilePath);
        Assert.Equal(100, GameManager.Gold);
    }

    /// <summary>
    /// Escape quits the game through Application.Quit, and the host reports the quit.
    /// </summary>
    [Fact]
    public void BackKeyQuits()
    {
        var s = Fresh();
        Assert.Equal("the game has quit", s.Execute("key Escape"));
        Assert.True(s.Quit);
        Assert.Contains("Application.Quit", Log.ToString());
    }

    /// <summary>
    /// Entering play shows the banner. Going back to the title closes it through both TJSDKBase and
    /// the Java bridge.
    /// </summary>
    [Fact]
    public void BannerShowsDuringPlayAndIsRemovedOnLeaving()
    {
        var s = Fresh();
        s.Execute("send Title ChangeToGame");
        Assert.Contains("java com.belnoto.dynamic.Main.showBanner()", Log.ToString());
        Assert.DoesNotContain("closeBanner", Log.ToString());
        Assert.StartsWith("panels: Title\n", s.Execute("send Game BackToMain"));
        Assert.Contains("TJSDKBase.CloseBanner", Log.ToString());
        Assert.Contains("java com.belnoto.dynamic.Main.closeBanner()", Log.ToString());
    }

    /// <summary>
    /// Requests is filled from other threads, so every read locks it. The loop steps up to 1000
    /// frames with a 10 ms sleep each, about ten seconds at most, until all four analytics posts
    /// have arrived.
    /// </summary>
    [Fact]
    public void AnalyticsPostsInstallStartupRegisterLoggedinOnStartAndMtaForwardsEvents()
    {
        lock (Requests)
            Requests.Clear();
        var apis = new[] { "install", "startup", "register", "loggedin" };
        string Posted(string api)
        {
            lock (Requests)
                return Requests.FirstOrDefault(r => r.StartsWith("POST http://log.reyun.com/receive/rest/" + api + " "));
        }
        var s = Fresh();
        for (int i = 0; i < 1000 && apis.Any(a => Posted(a) == null); i++)
        {
            s.Wait(1 / 60f);
            Thread.Sleep(10);
        }
        foreach (var api in apis)
        {
            Assert.True(Posted(api) != null, api + " not posted");
            Assert.Contains("\"appid\":\"placeholder\"", Posted(api));
            Assert.Contains("\"channelid\":\"oppo\"", Posted(api));
        }
        Assert.Contains("\"who\":", Posted("loggedin"));

        // Every TJGsa.Api on the SDK object forwards a custom event, which reaches the MTA bridge
        // as a key-value JSON call.
        foreach (var api in VELMENEX.DevKit.TJDK.GetComponentsWithInit<TJGsa.Api>())
            api.Event(new TJGsa.Param { id = "win", dic = new Dictionary<string, string> { { "lv", "3" } } });
        Assert.Contains("java com.tj.mta.Api.TrackCustomKVEvent(win, {\"lv\":\"3\"})", Log.ToString());
    }

    /// <summary>
    /// LanguageManager.Type is static, so the finally block puts Chinese back before the other
    /// checks and tests run.
    /// </summary>
    [Fact]
    public void LanguageTextsComeFromTheTableAndAddLanguageCtrlTagsAuthoredTexts()
    {
        var s = Fresh();
        var canvas = Scene.Current.MainCanvas;
        Text Add(string text)
        {
            // Texts are added inactive and switched on only after AddLanguageCtrl runs on the
            // canvas. An English word found in the table then shows its Chinese text, while a
            // number and the existing BestScore get no LanguageCtrl.
            var go = new GameObject("Added" + text);
            go.SetActive(false);
            go.transform.SetParent(canvas, false);
            var label = go.AddComponent<Text>();
            label.text = text;
            return label;
        }
        try
        {
            LanguageManager.Type = LanguageManager.LanguageType.English;
            Assert.Contains("PlayButton: Play\n", s.Screen());
        }
        finally
        {
            LanguageManager.Type = LanguageManager.LanguageType.Chinese;
        }
        Assert.Contains("PlayButton: 开始游戏\n", s.Screen());

        // The editor's helper, on texts authored in English under the canvas.
        Text restart = Add("Restart"), number = Add("42");
        canvas.SendMessage("AddLanguageCtrl");
        restart.gameObject.SetActive(true);
        number.gameObject.SetActive(true);
        Assert.Equal("重新开始", restart.text);
        Assert.Null(number.GetComponent<LanguageCtrl>());
        Assert.Null(GameObject.Find("BestScore").GetComponent<LanguageCtrl>());
    }

    /// <summary>
    /// Two sounds play on two pooled sources at full volume. After 0.5 s the first source is reused
    /// for sound2, and music adds a third, looping source. Every volume follows
    /// SettingScene.Bo_Sound at once, so they read 0 while it is false.
    /// </summary>
    [Fact]
    public void AudioPoolsSourcesFollowsTheSwitchesAndSoundManagerPlaysByKey()
    {
        var s = Fresh();
        var sources = AudioManager.Instance.gameObject;
        AudioManager.PlaySound(4);
        AudioManager.PlaySound(7);
        Assert.Equal(new[] { "sound4", "sound7" }, sources.GetComponents<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name));
        Assert.All(sources.GetComponents<AudioSource>(), a => Assert.Equal(1f, a.volume));
        s.Wait(0.5f);
        SettingScene.Bo_Sound = false;
        AudioManager.PlaySound(2);
        AudioManager.PlayMusic(0);
        var all = sources.GetComponents<AudioSource>();
        Assert.Equal(3, all.Length);
        Assert.Equal("sound2", all[0].clip.name);
        Assert.Equal(0f, all[0].volume);
        Assert.True(all[2].loop && all[2].isPlaying);
        Assert.Equal(0f, all[2].volume);
        SettingScene.Bo_Sound = true;
        Assert.Equal(1f, all[2].volume);
        AudioManager.Stop(2);
        Assert.False(AudioManager.IsPlaying);

        // SoundManager plays by asset key. With SoundValue at 5 the BGM loops at volume 0.4.
        // Switching MusicState or SoundState off silences it, and SoundState also mutes the
        // AudioListener.
        var manager = SoundManager.Instance.gameObject;
        SoundManager.Play("Boss/3-1.wav");
        Assert.True(manager.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1f, manager.GetComponent<AudioSource>().volume);
        SoundManager.SoundValue = 5;
        SoundManager.PlayBGM();
        var bgm = manager.GetComponents<AudioSource>().Last();
        Assert.True(bgm.loop);
        Assert.Equal(0.4f, bgm.volume, 3);
        SoundManager.MusicState = false;
        Assert.Equal(0f, bgm.volume);
        SoundManager.MusicState = true;
        Assert.Equal(0.4f, bgm.volume, 3);
        SoundManager.SoundState = false;
        Assert.Equal(0f, bgm.volume);
        Assert.Equal(0f, AudioListener.volume);
    }

    /// <summary>
    /// Asset lists load by key and return null for a missing key such as Knife/16.png. They hold 31
    /// sprites, 30 sounds and, after Init, 3 prefabs. New gives a separate copy of a prefab.
    /// </summary>
    [Fact]
    public void AssetListsLoadByKeyAndListAll()
    {
        Fresh();
        Assert.Equal("Knife/7.png", SpriteManager.Load("Knife/7.png").name);
        Assert.Null(SpriteManager.Load("Knife/16.png"));
        Assert.Equal(31, SpriteManager.GetAll().Length);
        Assert.Equal("Boss/3-2.wav", SoundManager.Load("Boss/3-2.wav").name);
        Assert.Equal(30, SoundManager.GetAll().Length);
        PrefabManager.Instance.Init();
        Assert.Equal(3, PrefabManager.GetAll().Length);
        var prefab = PrefabManager.Load("Tomato.prefab");
        var copy = PrefabManager.New("Tomato");
        Assert.NotNull(prefab.GetComponent<Tomato>());
        Assert.NotSame(prefab, copy);
        Assert.NotNull(copy.GetComponent<Tomato>());
    }

    /// <summary>
    /// The background scale fits a 720 by 1280 layout to the screen, stretched on the longer side.
    /// For 1080 by 2340 the height ratio is 2.1667 / 1.7778 = 1.21875, and for 1536 by 2048 the
    /// width ratio is 1.7778 / 1.3333 = 1.3333. The canvas stays 7.2 units wide with a height of
    /// 7.2 × height / width, for example 7.2 × 2340 / 1080 = 15.6.
    /// </summary>
    [Theory]
    [InlineData(1080, 2340, 1f, 1.21875f, 15.6f)]
    [InlineData(1536, 2048, 1.33333f, 1f, 9.6f)]
    [InlineData(720, 1280, 1f, 1f, 12.8f)]
    public void ScreenFitStretchesBackgroundAndCanvasToTheScreen(int width, int height, float scaleX, float scaleY, float canvasHeight)
    {
        // Screen size is static, so the finally block restores it for the other tests.
        int oldWidth = Screen.width, oldHeight = Screen.height;
        try
        {
            Screen.width = width;
            Screen.height = height;
            Fresh();
            var background = GameObject.Find("Background").transform.localScale;
            Assert.Equal(scaleX, background.x, 4);
            Assert.Equal(scaleY, background.y, 4);
            var canvas = (RectTransform)Scene.Current.MainCanvas;
            Assert.Equal(7.2f, canvas.sizeDelta.x, 4);
            Assert.Equal(canvasHeight, canvas.sizeDelta.y, 4);
        }
        finally
        {
            Screen.width = oldWidth;
            Screen.height = oldHeight;
        }
    }

    /// <summary>
    /// Ratios are capped at 1, and a ratio of 1 gives the dynamic ads manager a counter of -1. A
    /// ratio of 0.75 gives a counter of 3, and a ratio of -1 gives 0.
    /// </summary>
    [Fact]
    public void ConfigRatiosModuleStatesAndWaitForData()
    {
        Fresh();
        Assert.Equal(0.5f, TJCfg.GetAdsRatio("normal"));
        TJCfg.SetAdsRatio("reward1", 2);
        Assert.Equal(1f, TJCfg.GetAdsRatio("reward1"));
        Assert.Equal(-1f, VELMENEX.DevKit.TJDK.GO.GetComponent<VELMENEX.SDK.TJMosAdsDynamic.Manager>().AdsCounter(TJAds.Type.reward1));
        TJCfg.SetAdsRatio("reward1", 0.75f);
        Assert.Equal(3f, TJAds.CfgRatio2Counter(TJAds.Type.reward1), 4);
        Assert.Equal(0f, TJAds.Ratio2Counter(-1));

        Assert.True(TJCfg.GetModuleState(TJCfg.ModuleType.yixin));
        TJCfg.SetModuleState("gdt", "off");
        Assert.False(TJCfg.GetModuleState(TJCfg.ModuleType.gdt));
        TJCfg.SetModuleState("gdt", "on");
        Assert.True(TJCfg.GetModuleState("gdt"));

        // WaitForData runs a callback at once while no TJCfg.Api exists. Once one is added,
        // callbacks wait until config is true, and the next WaitForData call, here with null, runs
        // them.
        var ran = new List<string>();
        TJCfg.WaitForData(() => ran.Add("no config api"));
        Assert.Equal(new[] { "no config api" }, ran);
        VELMENEX.DevKit.TJDK.GO.AddComponent<TJCfg.Api>();
        TJCfg.WaitForData(() => ran.Add("after config"));
        Assert.Single(ran);
        TJCfg.config = true;
        TJCfg.WaitForData(null);
        Assert.Equal(new[] { "no config api", "after config" }, ran);
    }

    /// <summary>
    /// SpinLeft turns the Demo about y to 8 degrees in 1.5 s, and SpinRight brings it back to 6.
    /// After StopSpinning it holds 6 while a sound plays.
    /// </summary>
    [Fact]
    public void DemoControllersSpinAboutYAndReloadTheLevel()
    {
        var s = Fresh();
        var demo = GameObject.Find("Demo").transform;
        s.Execute("send Demo SpinLeft");
        s.Wait(1.5f);
        Assert.Equal(8f, demo.localEulerAngles.y, 1);
        s.Execute("send Demo SpinRight");
        Assert.Equal(6f, demo.localEulerAngles.y, 1);
        s.Execute("send Demo StopSpinning");
        AudioManager.PlaySound(4);
        s.Wait(1);
        Assert.Equal(6f, demo.localEulerAngles.y, 1);

        // Reload builds a new scene: the old GameManager reads as destroyed, the Demo angle is
        // back to 0, and audio still plays in the new scene.
        var scene = Scene.Current;
        var manager = GameManager.instance;
        Assert.StartsWith("panels: Title\n", s.Execute("send Demo Reload"));
        Assert.NotSame(scene, Scene.Current);
        Assert.True(manager == null);
        Assert.Equal(0f, GameObject.Find("Demo").transform.localEulerAngles.y);
        AudioManager.PlaySound(4);
        Assert.True(AudioManager.Instance.GetComponent<AudioSource>().isPlaying);
    }

    /// <summary>
    /// A reload after a finish must still leave the title able to start a round on the normal
    /// target.
    /// </summary>
    [Fact]
    public void DemoReloadAfterAFinishScreenStillPlays()
    {
        var s = Fresh();
        s.Execute("send Title ChangeToGame");
        Lose(s);
        s.Execute("send Finish NoResurrect");
        s.Execute("send Demo Reload");
        Assert.Contains("| target Circle", s.Execute("send Title ChangeToGame"));
    }

    /// <summary>
    /// Opening the Finish view with no revive chance shows the TjMini cross-promotion by 2.5 s.
    /// Half a second later it remains only when TJCfg.adOpen is set, and the log records which case
    /// happened.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CrossPromotionOnTheFinishScreenRemovesItselfWhileAdsAreOff(bool adOpen)
    {
        var s = Fresh();
        TJCfg.adOpen = adOpen;
        GameManager.Bo_ResurrectChance = false;
        SceneManager.instance.OpenScene(SceneManager.SceneName.Finish);
        s.Wait(2.5f);
        Assert.NotNull(GameObject.Find("TjMini"));
        s.Wait(0.5f);
        Assert.Equal(adOpen, GameObject.Find("TjMini") != null);
        Assert.Contains(adOpen ? "ad is on , ready to show push" : "Destroy Push Iccon", Log.ToString());
    }
}
