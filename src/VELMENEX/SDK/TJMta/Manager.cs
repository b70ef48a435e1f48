/*
 * Sends analytics events to static methods of a Java class, turning each event's string dictionary
 * into JSON first. OnInit makes the class handle only on Android. Each private track method
 * returns early while the handle is null, so on other platforms Event, EventBegin and EventEnd do
 * nothing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace VELMENEX.SDK.TJMta
{
    public class Manager : TJGsa.Api
    {
        /// <summary>
        /// Stays null unless OnInit ran on Android; the null guards in the track methods check this
        /// field.
        /// </summary>
        private AndroidJavaClass jc;

        public override void OnInit()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    jc = new AndroidJavaClass("com.tj.mta.Api");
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

        private void TrackCustomKVEvent(string id, Dictionary<string, string> dic)
        {
            if (jc == null)
            {
                return;
            }

            // The dictionary crosses to Java as one JSON string, for example {"level":"3"} for a
            // single entry; the id goes as given.
            jc.CallStatic("TrackCustomKVEvent", id, JsonConvert.SerializeObject(dic));
        }

        private void TrackCustomBeginKVEvent(string id, Dictionary<string, string> dic)
        {
            if (jc == null)
            {
                return;
            }

            jc.CallStatic("TrackCustomBeginKVEvent", id, JsonConvert.SerializeObject(dic));
        }

        private void TrackCustomEndKVEvent(string id, Dictionary<string, string> dic)
        {
            if (jc == null)
            {
                return;
            }

            jc.CallStatic("TrackCustomEndKVEvent", id, JsonConvert.SerializeObject(dic));
        }

        private void TrackBeginPage(string pageName)
        {
            if (jc == null)
            {
                return;
            }

            // Page tracking sends only the name, with no dictionary.
            jc.CallStatic("TrackBeginPage", pageName);
        }

        private void TrackEndPage(string pageName)
        {
            if (jc == null)
            {
                return;
            }

            jc.CallStatic("TrackEndPage", pageName);
        }

        public override void Event(TJGsa.Param param)
        {
            // Event, EventBegin and EventEnd each forward param.id and param.dic to the matching
            // Java call.
            TrackCustomKVEvent(param.id, param.dic);
        }

        public override void EventBegin(TJGsa.Param param)
        {
            // Begin and end go out as separate Java calls. Nothing here checks that an EventEnd
            // follows an EventBegin with the same id.
            TrackCustomBeginKVEvent(param.id, param.dic);
        }

        public override void EventEnd(TJGsa.Param param)
        {
            TrackCustomEndKVEvent(param.id, param.dic);
        }
    }
}
