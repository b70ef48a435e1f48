/*
 * Wraps one Java ad object for banner, insert and video ads; OnInit creates it on Android and
 * prepares each kind with its key. ADReady and ShowAD translate TJAds.Type values into readiness
 * checks and show calls. Insert and video shows store their CallbackInfo in a field.
 * TJShenQiAd_OnCallback parses the "Kind|event" text that comes back and runs EventType values on
 * those fields. Reward1 and reward3 add a 发放奖励 run to 结束 or 关闭 before showing, and reward2 is
 * never ready and shows nothing.
 */
using System;
using System.Collections.Generic;
using VELMENEX.DevKit;
using UnityEngine;

namespace VELMENEX.SDK.TJShenQiAd
{
    public class Manager : TJAds.Api
    {
        /// <summary>
        /// Each key goes to the init call of its own ad kind. There is no separate app-level init
        /// call.
        /// </summary>
        public string BannerKey;
        public string InsertKey;
        public string SplashKey;
        public string VideoKey;
        private AndroidJavaObject jo;
        /// <summary>
        /// Only inserts and videos keep a CallbackInfo; banner exposure is run directly inside
        /// ShowBanner.
        /// </summary>
        private CallbackInfo insertCallback;
        private CallbackInfo videoCallback;
        static Dictionary<string, int> hb = null;

        public override void OnInit()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    jo = new AndroidJavaObject("com.meizu.ads.Main");
                    // The callback target is registered before the per-kind init calls. Its method
                    // name matches the public TJShenQiAd_OnCallback below.
                    jo.Call("setCallBack", "TJDK", "TJShenQiAd_OnCallback");
                    jo.Call("initBanner", BannerKey, 0, 0);
                    jo.Call("initInsert", InsertKey);
                    jo.Call("initVideo", VideoKey);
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

        public void TJShenQiAd_OnCallback(String str)
        {
            Debug.Log("TJShenQiAd_OnCallback = " + str);
            // For "cb=Insert|onADClosed" pos is 3 and the split text is "Insert|onADClosed".
            // Without a '=', or with '=' last, the whole text is split.
            int pos = str.IndexOf('=') + 1;
            if (pos > 0 && pos < str.Length)
            {
                str = str.Substring(pos);
            }
            // arr[0] is the ad kind and arr[1] the event; the arr[1] reads need a '|' in the text.
            // These switches have no default, so unlisted kinds or events do nothing.
            var arr = str.Split('|');
            switch (arr[0])
            {
                case "Banner":
                    // Banner events are matched but each one runs nothing.
                    switch (arr[1])
                    {
                        case "onADReceive":
                            break;
                        case "onNoAD":
                            break;
                        case "onADExposure":
                            break;
                        case "onADClicked":
                            break;
                        case "onADClosed":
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
                        case "onADOpened":
                            break;
                        case "onADExposure":
                            insertCallback?.Run(EventType.曝光);
                            break;
                        case "onADClicked":
                            break;
                        case "onADClosed":
                            insertCallback?.Run(EventType.关闭);
                            break;
                    }
                    break;
                // Video messages arrive under the name Incent, even though the Java calls here use
                // initVideo, showVideo and isVideoReady.
                case "Incent":
                    switch (arr[1])
                    {
                        case "onADReceive":
                            break;
                        case "onNoAD":
                            videoCallback?.Run(EventType.没有广告);
                            break;
                        case "onADOpened":
                            break;
                        case "onADExposure":
                            break;
                        case "onADClicked":
                            break;
                        case "onADClosed":
                            videoCallback?.Run(EventType.关闭);
                            break;
                        case "onADComplete":
                            // 结束 is the event reward1 shows attach 发放奖励 to, so the grant needs
                            // onADComplete.
                            videoCallback?.Run(EventType.结束);
                            break;
                    }
                    break;
            }
        }

        public override bool ADReady(TJAds.Param param, TJAds.Type type)
        {
            // Banner is always reported ready and reward2 never. Normal and reward3 both show
            // inserts, so both use insert readiness.
            switch (type)
            {
                case TJAds.Type.banner:
                    return true;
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
            // Handlers are added to the clone, and the clone is what ShowInsert and ShowVideo
            // store for the callback handler.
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
                    break;
                case TJAds.Type.reward3:
                    // Trace for reward3: Insert|onADClosed runs 关闭 on insertCallback, and the
                    // added handler then runs 发放奖励.
                    cbi.Add(EventType.关闭, () => { cbi.Run(EventType.发放奖励); });
                    ShowInsert(cbi);
                    break;
                default:
                    break;
            }
        }

        public override void RemoveAD(TJAds.Param param, TJAds.Type type)
        {
            // Only banners can be removed; other types are ignored.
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
            // 曝光 runs immediately after showBanner, since the callback handler runs nothing for
            // banner messages.
            cbi?.Run(EventType.曝光);
        }

        private void ShowInsert(CallbackInfo cbi)
        {
            // The CallbackInfo is stored before the show call so messages for this show reach it.
            insertCallback = cbi;
            jo.Call("showInsert");
        }

        private void ShowVideo(CallbackInfo cbi)
        {
            videoCallback = cbi;
            jo.Call("showVideo");
            // 曝光 runs right after showVideo, because the Incent branch ignores onADExposure.
            videoCallback?.Run(EventType.曝光);
        }

        private bool VideoReady()
        {
            return jo.Call<bool>("isVideoReady");
        }
    }
}
