/*
 * Checks gameplay, progression, saving, ad routing, callback and shop rules through a shared test
 * host. Most tests start from Fresh(), drive the game with text commands such as "send Title
 * ChangeToGame", and then read static game state, PlayerPrefs, Screen() text or the Log. Restart
 * is handed PlayerPrefs.FilePath so that values written in one run can be checked in the next, and
 * RunFrame and Wait move time forward for logic that spans frames. Reflection reaches private
 * level-setup members, and Shown reads the logged Java calls to find which network served each ad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static TestHost;
using E = VELMENEX.DevKit.EventType;

/// <summary>The rules the jobs rest on, related cases grouped.</summary>
public class RuleTests
{
    /// <summary>
    /// Clones the circle prefab held by GameCtrl.instance and turns it about Z. GameCtrl.instance
    /// must already exist, which is why callers send ChangeToGame first.
    /// </summary>
    static Circle NewCircle(float angle)
    {
        var circle = UnityEngine.Object.Instantiate(GameCtrl.instance.Pref_Circle);
        circle.transform.localEulerAngles = new Vector3(0, 0, angle);
        return circle;
    }

    /// <summary>
    /// Parents the clone to the circle, so its local Z angle is measured in the circle's frame.
    /// Callers must also add it to KnifeList or TomatoList, because those lists are what the circle
    /// checks read.
    /// </summary>
    static T Stick<T>(Circle circle, T prefab, float angle) where T : Component
    {
        var item = UnityEngine.Object.Instantiate(prefab, circle.transform);
        item.transform.localEulerAngles = new Vector3(0, 0, angle);
        return item;
    }

    /// <summary>
    /// A knife's angle from the impact point is the circle's angle plus its local one. For example,
    /// 30.5 + 329.5 lands on 360, the impact point itself, and 10.5 + 355.5 wraps to 6, which is
    /// inside a limit of 10.
    /// </summary>
    [Theory]
    [InlineData(0f, 0.5f, 10, false)]      // a knife at the impact point
    [InlineData(0f, 10.5f, 10, false)]     // the limit itself collides
    [InlineData(0f, 11.5f, 10, true)]
    [InlineData(30.5f, 329.5f, 10, false)] // the impact point turns against the target's rotation
    [InlineData(30.5f, 30.5f, 10, true)]
    [InlineData(10.5f, 355.5f, 10, false)] // wraps through 0/360
    [InlineData(200.5f, 175.5f, 10, true)]
    [InlineData(90.5f, 266.5f, 3, true)]   // a narrower limit
    public void CircleCheckHitPosFindsAStuckKnifeWithinTheLimitOfTheImpactPoint(float circleAngle, float knifeAngle, int limit, bool clear)
    {
        // Needed before NewCircle, which reads GameCtrl.instance.
        Fresh().Execute("send Title ChangeToGame");
        var circle = NewCircle(circleAngle);
        circle.KnifeList.Add(Stick(circle, GameCtrl.instance.Pref_Knife, knifeAngle));
        Assert.Equal(clear, circle.CheckHitPos(limit));
    }

    [Theory]
    [InlineData(true, 15.5f, false, false)]  // fruit needs more than 15 degrees from a knife
    [InlineData(true, 16.5f, true, false)]
    [InlineData(false, 14.5f, false, true)]  // a knife within 15 degrees of a fruit explodes it
    [InlineData(false, 345.5f, false, false)]
    [InlineData(false, 20.5f, false, false)] // and more than 20 from another fruit
    [InlineData(false, 21.5f, true, false)]
    public void CircleFruitSlotsKeepClearOfKnivesAndFruitAndNearFruitExplodes(bool knife, float angle, bool slotFree, bool explodes)
    {
        Fresh().Execute("send Title ChangeToGame");
        var circle = NewCircle(0);
        if (knife)
            circle.KnifeList.Add(Stick(circle, GameCtrl.instance.Pref_Knife, angle));
        else
            circle.TomatoList.Add(Stick(circle, GameCtrl.instance.Pref_Tomato, angle));
        // The slot check and the explosion check run on the same circle. A knife only blocks the
        // slot, and a fruit is the only item that can explode.
        Assert.Equal(slotFree, circle.CheckTomatoPos());
        circle.CheckHitTomato();
        // Each exploded fruit is counted in Gold, so a fresh host must start Gold at 0 for this
        // exact count to hold.
        Assert.Equal(explodes ? 1 : 0, GameManager.Gold);
    }

    /// <summary>
    /// The index into LvDataList is (stage - 1) * 5 + level + 1. For stage 2, level 4 this gives
    /// 10. Results above 15 cycle through 11..15: stage 7, level 3 gives 34, and 34 - 11 = 23, 23
    /// mod 5 = 3, so the index is 14.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 1)]
    [InlineData(2, 4, 10)]  // level 5 of stage 2: a boss
    [InlineData(3, 2, 13)]
    [InlineData(4, 0, 11)]  // above 15, levels cycle through 11..15
    [InlineData(4, 4, 15)]
    [InlineData(7, 3, 14)]
    public void GameCtrlMapsStageAndLevelToLevelDataCyclingAboveFifteen(int stage, int level, int index)
    {
        Fresh().Execute("send Title ChangeToGame");
        GameManager._currentStage = stage;
        GameManager._currentLv = level;
        GameCtrl.instance.CreatCircle();
        var data = DataManager._GameLvData.LvDataList[index];
        // A boss level takes its knife count from the boss that CreatCircle picked, read from
        // BossManager[0] at GameCtrl.BossID.
        Assert.Equal(data.IsBoss, GameCtrl.Bo_Boss);
        if (!data.IsBoss)
            Assert.Equal(data.KnifeCount, GameCtrl.KnifeCount);
        else
            Assert.Equal(DataManager._GameLvData.BossManager[0].BossList[GameCtrl.BossID].KnifeCount, GameCtrl.KnifeCount);
    }

    /// <summary>
    /// InitLvData splits a level's difficulty at random between a knife-layout tier and a rotation
    /// tier. Each tier then picks a layout or an animation from that tier's list.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 0)]
    [InlineData(2, 3, 2)]
    [InlineData(3, 1, 3)]
    public void GameCtrlSplitsLevelDifficultyBetweenKnifeLayoutAndRotationTiers(int stage, int level, int difficulty)
    {
        Fresh().Execute("send Title ChangeToGame");
        GameManager._currentStage = stage;
        GameManager._currentLv = level;
        var flags = BindingFlags.NonPublic | BindingFlags.Instance;
        var tiers = new HashSet<int>();
        // Three hundred draws make it very likely that every split appears, which the final set
        // comparison requires.
        for (int i = 0; i < 300; i++)
        {
            typeof(GameCtrl).GetMethod("InitLvData", flags).Invoke(GameCtrl.instance, null);
            var knives = (Vector2)typeof(GameCtrl).GetField("LvKnifeData", flags).GetValue(GameCtrl.instance);
            var anim = (Vector2)typeof(GameCtrl).GetField("LvAnimData", flags).GetValue(GameCtrl.instance);
            // The two tiers must always add up to the level's difficulty, for example 1 + 1 or 2 +
            // 0 for difficulty 2.
            Assert.Equal(difficulty, (int)knives.x + (int)anim.x);
            Assert.InRange((int)knives.y, 0, DataManager._GameLvData.DifficultyManager[(int)knives.x].KnifeList.Count - 1);
            Assert.InRange((int)anim.y, 0, DataManager._GameLvData.DifficultyManager[(int)anim.x].AnimList.Count - 1);
            tiers.Add((int)knives.x);
        }
        Assert.Equal(Enumerable.Range(0, difficulty + 1), tiers.OrderBy(t => t));
    }

    [Fact]
    public void GameManagerRecordsOnlyRiseAndLevelSixWrapsToTheNextStage()
    {
        // Score keeps only its highest value as the record. Setting CurrentLv to 6 wraps to level
        // 1 of the next stage. Lowering CurrentStage afterwards leaves RecordStage unchanged.
        var s = Fresh();
        s.Execute("send Title ChangeToGame");
        GameManager.Score = 7;
        GameManager.Score = 3;
        Assert.Equal(7, GameManager.RecordScore);
        GameManager.CurrentLv = 5;
        Assert.Equal(new[] { 5, 1 }, new[] { GameManager.CurrentLv, GameManager.CurrentStage });
        GameManager.CurrentLv = 6;
        Assert.Equal(new[] { 1, 2 }, new[] { GameManager.CurrentLv, GameManager.CurrentStage });
        Assert.Contains("level points lit 1 of 5", s.Screen());
        GameManager.CurrentStage = 1;
        Assert.Equal(2, GameManager.RecordStage);

        // The best values must still be there after the restart, which shows they were written to
        // PlayerPrefs.
        var screen = Restart(PlayerPrefs.FilePath).Screen();
        Assert.Contains("BestStage: 关卡 2", screen);
        Assert.Contains("BestScore: 分数 7", screen);
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    [InlineData(30, true)]
    public void DailyAdCountDailyPackAndDailyInitResetOnANewDay(int daysAgo, bool reset)
    {
        Fresh();
        // Every daily marker is dated daysAgo. When daysAgo is 0 the counters must stay as they
        // are, and on any earlier day they must reset.
        var day = DateTime.Today.AddDays(-daysAgo);
        PlayerPrefs.SetString("dailyad", day.ToString());
        PlayerPrefs.SetInt("adtimes", 5);
        PlayerPrefs.SetString("dailybuy", day.ToString());
        PlayerPrefs.SetInt("DailyInit", MyFunction.ConvertDateTimeInt(day));
        var s = Restart(PlayerPrefs.FilePath);
        Assert.Equal(reset ? 0 : 5, GameManager.instance.AdTimes);
        Assert.Equal(reset, !PlayerPrefs.HasKey("dailyad"));
        // DailyInit is rewritten to today on every start, whether or not a reset happened.
        Assert.Equal(MyFunction.ConvertDateTimeInt(DateTime.Today), PlayerPrefs.GetInt("DailyInit"));
        Assert.Contains(reset ? "DailyBuy: 每日限购0/1" : "DailyBuy: 每日限购1/1", s.Execute("send Title OpenShopBtn"));
    }

    /// <summary>
    /// The two alternatives match a network name one or two package levels deep, and each fills its
    /// own group. The name is taken from whichever group matched, and the list keeps log order.
    /// </summary>
    static string[] Shown(string kind)
    {
        return Regex.Matches(Log.ToString(), @"java com\.(\w+)\.\w+\.Main\." + kind + @"\(|java com\.(\w+)\.Main\." + kind + @"\(")
            .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
    }

    /// <summary>
    /// With five banners, ratio 0 picks the first network every time, and ratio 1 never picks it.
    /// Ratios between those let it come back once its weighted exposures are no longer the fewest.
    /// </summary>
    [Theory]
    [InlineData(0.5f, "belnoto aligame oppo meizu belnoto")]
    [InlineData(0.75f, "belnoto aligame oppo meizu aligame")] // each exposure of that network counts 3
    [InlineData(1f, "aligame oppo meizu aligame oppo")]       // ratio 1: that network goes last
    [InlineData(0f, "belnoto belnoto belnoto belnoto belnoto")] // ratio 0: always first
    public void TJAdsShowsTheNetworkWithTheFewestWeightedExposuresFirst(float ratio, string order)
    {
        Fresh();
        TJCfg.SetAdsRatio("banner", ratio);
        for (int i = 0; i < 5; i++)
            TJAds.ShowBanner();
        Assert.Equal(order, string.Join(" ", Shown("showBanner")));
    }

    /// <summary>
    /// A negative value means ads are available from the start. Otherwise ads stay unavailable for
    /// that many frames, so each fallback step can run out. After 60 frames none are left.
    /// </summary>
    [Theory]
    [InlineData(-1, "belnoto showIncent")]  // a video (reward1) while ads are there
    [InlineData(0, "aligame showSplash")]   // no video: a splash (reward2), after the first splash network had none
    [InlineData(1, "belnoto showInsert")]   // no splash either: an interstitial (reward3)
    [InlineData(60, null)]                  // nothing at all: the caller's no-ad handler
    public void TJAdsRewardFallsBackFromVideoToSplashToInterstitial(int framesWithoutAds, string paidBy)
    {
        var s = Fresh();
        var events = new List<string>();
        var param = new TJAds.Param { extraAd = false };
        param.cbi.Add(E.发放奖励, () => events.Add("reward"));
        param.cbi.Add(E.没有广告, () => events.Add("no ad"));
        AndroidJavaObject.AdsAvailable = framesWithoutAds < 0;
        TJAds.ShowReward(param);
        for (int i = 0; i < framesWithoutAds; i++)
            EngineLoop.RunFrame();
        // Restoring ads only after the frames have run shows that the fallback choice was already
        // made. Wait then lets the result arrive.
        AndroidJavaObject.AdsAvailable = true;
        s.Wait(0.5f);
        // Exactly one outcome is expected: the reward or the no-ad handler, never both.
        Assert.Equal(new[] { paidBy == null ? "no ad" : "reward" }, events);
        if (paidBy != null)
            Assert.Equal(paidBy.Split(' ')[0], Shown(paidBy.Split(' ')[1]).Last());
    }

    [Theory]
    [InlineData("TJMosAdsDynamic", TJAds.Type.normal, "sdk=Insert|onADExposure;Insert|onADClosed", "曝光 关闭")]
    [InlineData("TJMosAdsDynamic", TJAds.Type.reward2, "Splash|onADExposure;Splash|onADClosed", "曝光 发放奖励 关闭")]
    [InlineData("TJNgAd", TJAds.Type.normal, "Insert|onADExposure;Insert|onADExposure", "曝光")]
    [InlineData("TJNgAd", TJAds.Type.reward1, "Incent|onADExposure;Incent|onADComplete;Incent|onADClosed", "曝光 结束 发放奖励 关闭")]
    [InlineData("TJNgAd", TJAds.Type.reward2, "Splash|onNoAD", "没有广告")]
    [InlineData("TJOppoMobAd", TJAds.Type.normal, "Insert|onNoAD;Insert|onADClosed", "关闭")]
    [InlineData("TJOppoMobAd", TJAds.Type.reward3, "Insert|onADExposure;Insert|onADClosed", "曝光 关闭 发放奖励")]
    [InlineData("TJShenQiAd", TJAds.Type.reward1, "Incent|onADExposure;Incent|onADComplete", "曝光 结束 发放奖励")]
    [InlineData("TJShenQiAd", TJAds.Type.normal, "Insert|onNoAD;Banner|onADClosed", "没有广告")]
    public void AdaptersTurnJavaCallbackTextIntoAdEvents(string adapter, TJAds.Type type, string messages, string events)
    {
        Fresh();
        // Exactly one adapter's namespace may end with the given name, or Single throws.
        var api = VELMENEX.DevKit.TJDK.GetComponentsWithInit<TJAds.Api>().Single(a => a.GetType().Namespace.EndsWith(adapter));
        var ran = new List<string>();
        var param = new TJAds.Param();
        // Every event type gets a recorder, so the event names, in the order they ran, are the
        // whole result. Where the reward falls in that order depends on the adapter and the ad
        // type.
        foreach (E e in Enum.GetValues(typeof(E)))
            param.cbi.Add(e, () => ran.Add(e.ToString()));
        api.ShowAD(param, type);
        // Each message has the form "Kind|callback" and reaches the adapter through its
        // "<adapter>_OnCallback" receiver.
        foreach (var message in messages.Split(';'))
            api.SendMessage(adapter + "_OnCallback", message);
        Assert.Equal(events, string.Join(" ", ran));
    }

    [Fact]
    public void CallbackInfoRunsHandlersInOrderAndClonesAndSetsStayApart()
    {
        Fresh();
        var cbi = new CallbackInfo();
        var ran = new List<string>();
        cbi.Add(E.曝光, () => ran.Add("a"));
        // A handler added during Run must not run in that same pass. Only the first pass adds "c",
        // because "c" is already in the list after that.
        cbi.Add(E.曝光, () =>
        {
            ran.Add("b");
            if (!ran.Contains("c"))
                cbi.Add(E.曝光, () => ran.Add("c"));
        });
        // A null handler must be accepted and skipped.
        cbi.Add(E.关闭, null);
        var copy = cbi.Clone();
        cbi.Run(E.曝光);
        Assert.Equal("a b", string.Join(" ", ran));
        cbi.Run(E.曝光);
        copy.Run(E.曝光);
        // The second pass on cbi runs a, b and the added c. The clone was taken before c was
        // added, so it runs only a and b.
        Assert.Equal("a b a b c a b", string.Join(" ", ran));
        ran.Clear();
        cbi.Set(E.曝光, () => ran.Add("d"));
        cbi.Run(E.曝光);
        copy.Run(E.曝光);
        // Set replaces all of cbi's handlers for that event with d and leaves the clone unchanged.
        Assert.Equal("d a b", string.Join(" ", ran));
        ran.Clear();
        copy.Set(E.曝光, null);
        copy.Run(E.曝光);
        copy.Run(E.关闭);
        // Neither a null handler nor an event with no handlers should run anything.
        cbi.Run(E.结束);
        Assert.Empty(ran);
    }

    /// <summary>
    /// There are sixteen pages, 0 to 15, so page n sits at normalized position n / 15. A fast swipe
    /// in the negative direction moves forward one page, and positions outside the range clamp to
    /// the first or last page.
    /// </summary>
    [Theory]
    [InlineData(0.3f, 0f, 0)]    // less than half a page: back
    [InlineData(0.7f, 0f, 1)]    // past half a page: on
    [InlineData(1.6f, 0f, 2)]
    [InlineData(18f, 0f, 15)]    // past the last page
    [InlineData(-1.5f, 0f, 0)]   // before the first
    [InlineData(0.3f, -10f, 1)]  // a fast swipe moves a page without passing half
    public void KnifeShopRoundsTheScrollToTheNearestPage(float pages, float velocity, int page)
    {
        var s = Fresh();
        s.Execute("send Title OpenKnifeShop");
        var scroll = KnifeShopScene.Instance.SRKnifeCollection;
        scroll.horizontalNormalizedPosition = pages / 15;
        scroll.velocity = new Vector2(velocity, 0);
        KnifeShopScene.Instance.SRCheckPage();
        // The wait lets the snap finish before the page and position are compared to four decimal
        // places.
        s.Wait(0.5f);
        Assert.Equal(page, KnifeShopScene.CurrentPage);
        Assert.Equal(page / 15f, scroll.horizontalNormalizedPosition, 4);
    }

    /// <summary>
    /// A code is a kind prefix followed by a number. KNSHA accepts 1 to 70000, and KNSHB accepts up
    /// to 5000. Zero, numbers out of range and non-digits are rejected.
    /// </summary>
    [Theory]
    [InlineData("", "兑换码不能为空", null)]
    [InlineData("HELLO12", "请输入正确的兑换码", null)]
    [InlineData("KNSHA1", "恭喜您，解锁西瓜皮肤和飞镖皮肤", "KNSHA")]
    [InlineData("KNSHA70000", "恭喜您，解锁西瓜皮肤和飞镖皮肤", "KNSHA")]
    [InlineData("KNSHA70001", "请输入正确的兑换码", null)]
    [InlineData("KNSHA0", "请输入正确的兑换码", null)]
    [InlineData("KNSHB5000", "恭喜您，解锁手表皮肤和针筒皮肤", "KNSHB")]
    [InlineData("KNSHB5001", "请输入正确的兑换码", null)]
    [InlineData("KNSHC5001", "请输入正确的兑换码", null)]
    [InlineData("KNSHCabc", "请输入正确的兑换码", null)]
    public void RedeemAcceptsOnlyNumbersInEachKindsRange(string code, string tip, string used)
    {
        var s = Fresh();
        s.Execute("send Title OpenRedeemBtn");
        s.Execute("type Code " + code);
        s.Execute("send Redeem OnConfirmBtnClick");
        Assert.Equal(tip, GameManager.instance.tipText.text);
        // Only the kind that was accepted may leave its key in PlayerPrefs, and a rejected code
        // leaves none.
        foreach (var kind in new[] { "KNSHA", "KNSHB", "KNSHC" })
            Assert.Equal(kind == used, PlayerPrefs.HasKey(kind));
    }
}
