// Stand-in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass) together with the
// Java SDKs the game's adapters talk to. No Java runs: the ad classes answer ready while
// AdsAvailable is on and send their show callbacks back on later frames, one a frame, through
// SendMessage; every other call (and the analytics class com.tj.mta.Api) only logs.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>
        /// Switch of the Java ad stand-in: false makes every ad unavailable (is...Ready false, a
        /// show answers onNoAD).
        /// </summary>
        public static bool AdsAvailable = true;

        private static readonly HashSet<string> AdClasses = new HashSet<string>
        {
            "com.belnoto.dynamic.Main",
            "com.aligame.Main",
            "com.oppo.ads.Main",
            "com.meizu.ads.Main",
        };

        private class Message
        {
            public int frame;
            public string objectName;
            public string methodName;
            public string text;
        }

        private static readonly List<Message> queue = new List<Message>();

        protected readonly string className;
        private string callbackObject;
        private string callbackMethod;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Log(methodName, args);
            if (!AdClasses.Contains(className))
            {
                return;
            }
            if (methodName == "setCallBack" && args != null && args.Length >= 2)
            {
                callbackObject = args[0] as string;
                callbackMethod = args[1] as string;
                return;
            }
            switch (methodName)
            {
                case "showBanner":
                    Show("Banner");
                    break;
                case "showInsert":
                    Show("Insert");
                    break;
                case "showSplash":
                    Show("Splash");
                    break;
                case "showIncent":
                case "showVideo":
                    Show("Incent");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// An ad class's is...Ready answers AdsAvailable; anything else logs and answers default.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            if (AdClasses.Contains(className) && typeof(T) == typeof(bool)
                && methodName.StartsWith("is") && methodName.EndsWith("Ready"))
            {
                return (T)(object)AdsAvailable;
            }
            Log(methodName, args);
            return default(T);
        }

        protected void Log(string methodName, object[] args)
        {
            var text = args == null ? string.Empty : string.Join(", ", args);
            Debug.Log("java " + className + "." + methodName + "(" + text + ")");
        }

        /// <summary>
        /// Queues the show's answers, the first for the next frame, then one a frame.
        /// </summary>
        private void Show(string kind)
        {
            if (callbackObject == null)
            {
                return;
            }
            var texts = new List<string>();
            if (!AdsAvailable)
            {
                texts.Add(kind + "|onNoAD");
            }
            else
            {
                texts.Add(kind + "|onADExposure");
                if (kind == "Incent")
                {
                    texts.Add("Incent|onADComplete");
                }
                if (kind != "Banner")
                {
                    texts.Add(kind + "|onADClosed");
                }
            }
            for (int i = 0; i < texts.Count; i++)
            {
                queue.Add(new Message
                {
                    frame = Time.frameCount + 1 + i,
                    objectName = callbackObject,
                    methodName = callbackMethod,
                    text = texts[i],
                });
            }
        }

        /// <summary>
        /// Engine hook, once a frame: sends every queued message whose frame has come; messages
        /// queued by the handlers wait for a later frame.
        /// </summary>
        internal static void Tick()
        {
            int now = Time.frameCount;
            var due = queue.FindAll(m => m.frame <= now);
            queue.RemoveAll(m => m.frame <= now);
            foreach (var message in due)
            {
                GameObject.Find(message.objectName)?.SendMessage(message.methodName, message.text);
            }
        }

        /// <summary>
        /// Engine hook: drops the queued messages (the scene is being rebuilt).
        /// </summary>
        internal static void Clear()
        {
            queue.Clear();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        /// <summary>
        /// Logs the call, e.g. each analytics event given to com.tj.mta.Api.
        /// </summary>
        public void CallStatic(string methodName, params object[] args)
        {
            Log(methodName, args);
        }
    }
}
