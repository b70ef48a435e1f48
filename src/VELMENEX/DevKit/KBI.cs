using UnityEngine;

namespace VELMENEX.DevKit
{
    /// <summary>
    /// Base of the SDK components on the TJDK object. T is the class that names the kind of
    /// component (all ad adapters share TJAds.Api), so instance holds the last one that woke.
    /// </summary>
    public class KBI<T> : MonoBehaviour where T : KBI<T>
    {
        public static T instance;
        private bool inited;

        private void Awake()
        {
            instance = (T)this;
        }

        public virtual void OnInit()
        {
        }

        /// <summary>
        /// Runs OnInit the first time only. The flag is set before OnInit, so an OnInit that reaches
        /// DoInit again (or throws) does not run twice.
        /// </summary>
        public void DoInit()
        {
            if (inited)
            {
                return;
            }
            inited = true;
            OnInit();
        }
    }
}
