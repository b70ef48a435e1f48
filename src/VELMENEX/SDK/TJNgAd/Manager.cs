/*
 * Wraps one Java ad object that OnInit creates on Android with an app id plus one key per ad kind.
 * ADReady and ShowAD map TJAds.Type values onto banner, insert, incent (video) and splash calls.
 * Each Show method stores the show's CallbackInfo in a per-kind field. TJNgAd_OnCallback parses
 * the Java side's "Kind|event" text and runs the matching EventType on that field. Reward types
 * attach a 发放奖励 run to 结束 or 关闭 before showing, so the grant follows the Java message for that
 * event.
 */
using System;
using VELMENEX.DevKit;
using UnityEngine;

namespace VELMENEX.SDK.TJNgAd
{
    public class Manager : TJAds.Api
    {
        /// <summary>
        /// appID is sent to init and again to every per-kind init call, paired with that kind's
        /// key.
        /// </summary>
        public string appID;
        public string BannerKey;
        public string InsertKey;
        public string VideoKey;
        public string SplashKey;
        private AndroidJavaObject jo;
        /// <summary>
        /// Each field holds the CallbackInfo of the latest show of its kind; the callback handler
        /// reads them with ?., so an unset field skips the event.
        /// </summary>
        private CallbackInfo bannerCallback;
        private CallbackInfo insertCallback;
        private CallbackInfo videoCallback;
        private CallbackInfo splashCallback;

        public override void OnInit()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    jo = new AndroidJavaObject("com.aligame.Main");
                    // Registering the callback target first means messages from the later init
                    // calls already have a receiver. The second name matches the public
                    // TJNgAd_OnCallback method below.
                    jo.Call("setCallBack", "TJDK", "TJNgAd_OnCallback");
                    jo.Call("init", appID);
                    jo.Call("initBanner", appID, BannerKey, 0, 0);
                    jo.Call("initInsert", appID, InsertKey);
                    jo.Call("initIncent", appID, VideoKey);
                    jo.Call("initSplash", appID, SplashKey);
                    break;
                case RuntimePlatform.IPhonePlayer:
                    break;
                default:
                    break;
            }
        }

        void Start()
        {
            DoInit();
        }

        public void TJNgAd_OnCallback(String str)
        {
            Debug.Log("TJNgAd_OnCallback = " + str);
            // For "msg=Incent|onADComplete" pos is 4 and the kept text is "Incent|onADComplete".
            // Without a '=', or with '=' as the last character, the whole text is split instead.
            int pos = str.IndexOf('=') + 1;
            if (pos > 0 && pos < str.Length)
            {
                str = str.Substring(pos);
            }
            // arr[0] is the ad kind and arr[1] the event; the arr[1] reads need at least one '|'
            // in the text.
            var arr = str.Split('|');
            switch (arr[0])
            {
                case "Banner":
                    switch (arr[1])
                    {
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
                            // Run comes before the Set call with 曝光 and null, so the current 曝光
                            // handlers fire for this exposure before that entry is changed.
                            insertCallback?.Set(EventType.曝光, null);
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
                            // Splash exposure arrives as a message here, unlike banners, whose 曝光
                            // is run inside ShowBanner.
                            splashCallback?.Run(EventType.曝光);
                            break;
                        case "onADClicked":
                            break;
                        case "onADClosed":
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
                        case "onADExposure":
                            // Video exposure is also driven by the Java message; ShowVideo does
                            // not run 曝光 itself.
                            videoCallback?.Run(EventType.曝光);
                            break;
                        case "onADClicked":
                            break;
                        case "onADClosed":
                            videoCallback?.Run(EventType.关闭);
                            break;
                        case "onADComplete":
                            // 结束 is what reward1 shows hang 发放奖励 on, so the grant depends on
                            // onADComplete arriving.
                            videoCallback?.Run(EventType.结束);
                            break;
                        case "onNoAD":
                            videoCallback?.Run(EventType.没有广告);
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            // Without a Java object, for example off Android, every type reports not ready instead
            // of reaching jo.
            if (jo == null)
            {
                return false;
            }
            switch (type)
            {
                // Banner and reward2 report ready without asking Java. Normal and reward3 both
                // show inserts, so both use insert readiness.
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
            // Handlers below are added to the cloned CallbackInfo, not to param.cbi, and the clone
            // is what the Show methods store.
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
                    cbi.Add(EventType.结束, () => { cbi.Run(EventType.发放奖励); });
                    ShowVideo(cbi);
                    break;
                case TJAds.Type.reward2:
                    // Reward2 shows a splash and grants on 关闭. Trace: Splash|onADClosed runs 关闭 on
                    // splashCallback, whose added handler runs 发放奖励.
                    cbi.Add(EventType.关闭, () => { cbi.Run(EventType.发放奖励); });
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
            // Only banners can be removed; other types fall to default and nothing happens.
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
            // A banner's 曝光 runs immediately after showBanner, whatever the Java side reports
            // later.
            cbi?.Run(EventType.曝光);
        }

        private void ShowInsert(CallbackInfo cbi)
        {
            // Stored before the Java call so that callback messages for this show reach this
            // CallbackInfo.
            insertCallback = cbi;
            jo.Call("showInsert");
        }

        private void ShowVideo(CallbackInfo cbi)
        {
            videoCallback = cbi;
            jo.Call("showIncent");
        }

        private bool VideoReady()
        {
            return jo.Call<bool>("isIncentReady");
        }

        private void ShowSplash(CallbackInfo cbi)
        {
            splashCallback = cbi;
            // Splash shows follow the same pattern: store the CallbackInfo, then ask Java to show.
            jo.Call("showSplash");
        }

    }
}
