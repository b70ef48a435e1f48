/*
 * Wraps one Java ad object for banner, insert and incent (video) ads; OnInit creates and prepares
 * it only on Android. ADReady asks Java for readiness per TJAds.Type, and ShowAD stores a cloned
 * CallbackInfo in a per-kind field before the Java show call. TJOppoMobAd_OnCallback parses the
 * "Kind|event" text the Java side sends back and runs EventType values on those fields. Reward2 is
 * neither ready nor shown. Reward1 and reward3 attach a 发放奖励 run to 结束 or 关闭 before showing.
 */
using System;
using VELMENEX.DevKit;
using UnityEngine;
using UnityEngine.UI;

namespace VELMENEX.SDK.TJOppoMobAd
{
    public class Manager : TJAds.Api
    {
        /// <summary>
        /// AppId goes to init, and each key goes to the init call of its own ad kind.
        /// </summary>
        public string AppId;
        public string BannerKey;
        public string InsertKey;
        public string SplashKey;
        public string VideoKey;
        private AndroidJavaObject jo;
        /// <summary>
        /// Each field holds the CallbackInfo of the latest show of that kind and is read with ?. in
        /// the callback handler.
        /// </summary>
        private CallbackInfo bannerCallback;
        private CallbackInfo insertCallback;
        private CallbackInfo videoCallback;

        public override void OnInit()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    jo = new AndroidJavaObject("com.oppo.ads.Main");
                    // The callback target is set before init and before the per-kind init calls.
                    // Its method name matches the public TJOppoMobAd_OnCallback below.
                    jo.Call("setCallBack", "TJDK", "TJOppoMobAd_OnCallback");
                    jo.Call("init", AppId);
                    jo.Call("initBanner", BannerKey, 0, 1);
                    jo.Call("initInsert", InsertKey);
                    jo.Call("initIncent", VideoKey);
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

        public void TJOppoMobAd_OnCallback(String str)
        {
            Debug.Log("TJOppoMobAd_OnCallback = " + str);
            // For "r=Banner|onNoAD" pos is 2 and the split text is "Banner|onNoAD". Without a '=',
            // or with '=' last, the text is split whole.
            int pos = str.IndexOf('=') + 1;
            if (pos > 0 && pos < str.Length)
            {
                str = str.Substring(pos);
            }
            // arr[0] selects the ad kind and arr[1] the event; the arr[1] reads need a '|' in the
            // text.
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
                        // Insert no-fill runs nothing, so an insert show only hears exposure and
                        // close.
                        case "onNoAD":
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
                    // Splash messages are recognised but each one runs nothing.
                    switch (arr[1])
                    {
                        case "onADExposure":
                            break;
                        case "onADClicked":
                            break;
                        case "onADClosed":
                            break;
                        case "onNoAD":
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
                        // Incent no-fill also runs nothing; only onADComplete (结束) and onADClosed
                        // (关闭) reach the video callback.
                        case "onNoAD":
                            break;
                        case "onADComplete":
                            videoCallback?.Run(EventType.结束);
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

        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            // Banner readiness comes from Java here, while reward2 is always false. Normal and
            // reward3 both show inserts, so both use insert readiness.
            switch (type)
            {
                case TJAds.Type.banner:
                    return BannerReady();
                case TJAds.Type.normal:
                    return InsertReady();
                case TJAds.Type.reward1:
                    return VideoReady();
                case TJAds.Type.reward2:
                    return false;
                case TJAds.Type.reward3:
                    return InsertReady();
                default:
                    return false;
            }
        }

        public override void ShowAD(TJAds.Param param, TJAds.Type type)
        {
            // Handlers are attached to the clone, which is also what the Show methods store.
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
                    // Trace: Incent|onADComplete runs 结束 on videoCallback, and the added handler
                    // runs 发放奖励.
                    cbi.Add(EventType.结束, () => { cbi.Run(EventType.发放奖励); });
                    ShowVideo(cbi);
                    break;
                case TJAds.Type.reward2:
                    // Reward2 returns without any Java call and runs no event on the clone.
                    break;
                case TJAds.Type.reward3:
                    // Reward3 grants when the insert closes: Insert|onADClosed runs 关闭, which runs
                    // 发放奖励.
                    cbi.Add(EventType.关闭, () => { cbi.Run(EventType.发放奖励); });
                    ShowInsert(cbi);
                    break;
                default:
                    break;
            }
        }

        public override void RemoveAD(TJAds.Param param, TJAds.Type type)
        {
            // Only banners can be removed.
            switch (type)
            {
                case TJAds.Type.banner:
                    RemoveBanner();
                    break;
                default:
                    break;
            }
        }

        private bool BannerReady()
        {
            return jo.Call<bool>("isBannerReady");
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
            // 曝光 runs straight after showBanner, independent of any Banner|onADExposure message.
            cbi?.Run(EventType.曝光);
        }

        private void ShowInsert(CallbackInfo cbi)
        {
            // The CallbackInfo is stored before the show call so messages for this show reach it.
            insertCallback = cbi;
            jo.Call("showInsert");
        }

        private void ShowSplash(CallbackInfo cbi)
        {

        }

        private void ShowVideo(CallbackInfo cbi)
        {
            videoCallback = cbi;
            jo.Call("showIncent");
            // 曝光 runs right after showIncent, because the Incent branch of the callback has no
            // exposure case.
            videoCallback?.Run(EventType.曝光);
        }

        private bool SplashReady()
        {
            return false;
        }

        private bool VideoReady()
        {
            // Readiness for video is asked under the incent name, matching initIncent and
            // showIncent.
            return jo.Call<bool>("isIncentReady");
        }
    }
}
