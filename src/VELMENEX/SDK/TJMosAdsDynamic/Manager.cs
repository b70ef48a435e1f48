/*
 * Connects the game's ad requests to one Java ad object and turns that object's text callbacks
 * back into EventType runs. OnInit creates and prepares the object on Android. ADReady and ShowAD
 * map each TJAds.Type onto insert, video (Incent), splash or banner calls. Each Show method keeps
 * that show's CallbackInfo in a per-kind field. TJMosAdsDynamic_OnCallback later looks those
 * fields up by ad kind. Reward types attach a 发放奖励 run to another event before showing, so the
 * reward arrives with that event.
 */
using System;
using VELMENEX.DevKit;
using UnityEngine;

namespace VELMENEX.SDK.TJMosAdsDynamic
{
    /// <summary>
    /// Bridges the game's ad requests to the Java class com.belnoto.dynamic.Main and turns its
    /// text callbacks back into CallbackInfo events. All work happens only on Android; on other
    /// platforms jo stays null and any ready, show or remove call would throw.
    /// </summary>
    public class Manager : TJAds.Api
    {
        /// <summary>
        /// AppId, SecretKey and Channel go unchanged, in this order, to the Java init call in
        /// OnInit.
        /// </summary>
        public string AppId;
        public string SecretKey;
        public string Channel;
        private AndroidJavaObject jo;
        /// <summary>
        /// Each field holds the CallbackInfo of the latest show of its kind, and the next show of
        /// that kind replaces it. The callback handler reads these fields with ?., so a field that
        /// was never set just skips the event.
        /// </summary>
        private CallbackInfo bannerCallback;
        private CallbackInfo insertCallback;
        private CallbackInfo splashCallback;
        private CallbackInfo videoCallback;

        public override void OnInit()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    // The callback target is registered before init, and only then are the banner,
                    // insert and incent units prepared. Any message the Java side sends during or
                    // after init therefore has a receiver.
                    jo = new AndroidJavaObject("com.belnoto.dynamic.Main");
                    jo.Call("initLoad");
                    // The second name matches the public method TJMosAdsDynamic_OnCallback below,
                    // which receives every message as one string.
                    jo.Call("setCallBack", "TJDK", "TJMosAdsDynamic_OnCallback");
                    jo.Call("init", AppId, SecretKey, Channel);
                    jo.Call("initBanner", 0, 0);
                    jo.Call("initInsert");
                    jo.Call("initIncent");
                    break;
                case RuntimePlatform.IPhonePlayer:
                    break;
                default:
                    break;
            }
        }

        void Start()
        {
            // Initialisation goes through DoInit rather than calling OnInit directly.
            DoInit();
        }

        public void TJMosAdsDynamic_OnCallback(String str)
        {
            Debug.Log("TJMosAdsDynamic_OnCallback = " + str);
            // For "ad=Insert|onADClosed", IndexOf returns 2, pos is 3 and the kept text is
            // "Insert|onADClosed". With no '=', pos is 0 and the text stays whole. A '=' as the
            // last character makes pos equal the length, so the text also stays whole.
            int pos = str.IndexOf('=') + 1;
            if (pos > 0 && pos < str.Length)
            {
                str = str.Substring(pos);
            }
            // arr[0] selects the ad kind and arr[1] the event. The arr[1] reads need at least one
            // '|' in the text.
            var arr = str.Split('|');
            switch (arr[0])
            {
                case "Banner":
                    switch (arr[1])
                    {
                        // onADReceive runs nothing; only no-fill and exposure reach the banner
                        // callback.
                        case "onADReceive":
                            break;
                        case "onNoAD":
                            bannerCallback?.Run(EventType.没有广告);
                            break;
                        case "onADExposure":
                            bannerCallback?.Run(EventType.曝光);
                            break;
                        default:
                            break;
                    }
                    break;
                case "Insert":
                    switch (arr[1])
                    {
                        case "onADReceive":
                            break;
                        case "onNoAD":
                            insertCallback?.Run(EventType.没有广告);
                            break;
                        case "onADExposure":
                            insertCallback?.Run(EventType.曝光);
                            break;
                        case "onADClosed":
                            insertCallback?.Run(EventType.关闭);
                            break;
                        default:
                            break;
                    }
                    break;
                case "Splash":
                    switch (arr[1])
                    {
                        case "onADExposure":
                            break;
                        case "onADClicked":
                            break;
                        case "onADClosed":
                            // A closed splash runs 曝光 and then 关闭. For a reward2 show, whose 发放奖励
                            // handler hangs on 曝光, the reward therefore fires at close, before the
                            // 关闭 handlers.
                            splashCallback?.Run(EventType.曝光);
                            splashCallback?.Run(EventType.关闭);
                            break;
                        case "onNoAD":
                            splashCallback?.Run(EventType.没有广告);
                            break;
                        default:
                            break;
                    }
                    break;
                case "Incent":
                    switch (arr[1])
                    {
                        case "onADReceive":
                            break;
                        case "onNoAD":
                            videoCallback?.Run(EventType.没有广告);
                            break;
                        case "onADComplete":
                            // 结束 is the event reward1 shows hang 发放奖励 on. onADIncomplete runs
                            // nothing, so an unfinished video grants no reward.
                            videoCallback?.Run(EventType.结束);
                            break;
                        case "onADIncomplete":
                            break;
                        case "onADClicked":
                            break;
                        case "onADClosed":
                            videoCallback?.Run(EventType.关闭);
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        public override float AdsCounter(TJAds.Type type)
        {
            // Delegates entirely to TJAds.CfgRatio2Counter for the given type.
            return TJAds.CfgRatio2Counter(type);
        }

        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            // Banner and reward2 report ready without asking Java. Normal and reward3 both show
            // inserts, so both use insert readiness. Reward1 uses incent readiness, and any other
            // type is never ready.
            switch (type)
            {
                case TJAds.Type.banner:
                    return true;
                case TJAds.Type.normal:
                    return InsertReady();
                case TJAds.Type.reward1:
                    return VideoReady();
                case TJAds.Type.reward2:
                    return true;
                case TJAds.Type.reward3:
                    return InsertReady();
                default:
                    return false;
            }
        }

        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            // Every show works on the result of Clone, and the reward handlers below are attached
            // to that result rather than to param.cbi.
            var cbi = param.cbi.Clone();
            switch (type)
            {
                case TJAds.Type.banner:
                    ShowBanner(cbi);
                    break;
                case TJAds.Type.normal:
                    ShowInsert(cbi);
                    break;
                case TJAds.Type.reward1:
                    // Trace: Incent|onADComplete runs 结束 on videoCallback, whose added handler
                    // then runs 发放奖励 on the same CallbackInfo.
                    cbi.Add(EventType.结束, () => { cbi.Run(EventType.发放奖励); });
                    ShowVideo(cbi);
                    break;
                case TJAds.Type.reward2:
                    cbi.Add(EventType.曝光, () => { cbi.Run(EventType.发放奖励); });
                    ShowSplash(cbi);
                    break;
                case TJAds.Type.reward3:
                    cbi.Add(EventType.关闭, () => { cbi.Run(EventType.发放奖励); });
                    ShowInsert(cbi);
                    break;
                default:
                    break;
            }
        }

        public override void RemoveAD(TJAds.Param param, TJAds.Type type)
        {
            // Only banners can be removed; every other type is ignored.
            switch (type)
            {
                case TJAds.Type.banner:
                    RemoveBanner();
                    break;
                default:
                    break;
            }
        }

        private bool InsertReady()
        {
            return jo.Call<bool>("isInsertReady");
        }

        private void RemoveBanner()
        {
            jo.Call("closeBanner");
        }

        private void ShowBanner(CallbackInfo cbi)
        {
            jo.Call("showBanner");
            // 曝光 runs straight after the show call and does not wait for a Banner|onADExposure
            // message.
            cbi?.Run(EventType.曝光);
        }

        private void ShowInsert(CallbackInfo cbi)
        {
            // The CallbackInfo is stored before the Java call, so messages for this show already
            // find it.
            insertCallback = cbi;
            jo.Call("showInsert");
        }

        private void ShowSplash(CallbackInfo cbi)
        {
            splashCallback = cbi;
            jo.Call("showSplash");
        }

        private void ShowVideo(CallbackInfo cbi)
        {
            videoCallback = cbi;
            jo.Call("showIncent");
            // 曝光 runs right after showIncent, since the Incent branch of the callback has no
            // exposure case. This 曝光 comes before any video event from Java.
            videoCallback?.Run(EventType.曝光);
        }

        private bool VideoReady()
        {
            return jo.Call<bool>("isIncentReady");
        }
    }
}
