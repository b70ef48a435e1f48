// Stand-in for the publisher's cross-promotion SDK (TJMiniAd: a promoted game's icon and
// interstitial). There is no promotion data here: nothing is ever ready, and the open, refresh
// and show-event calls only log.
using UnityEngine;

namespace BelviNia.TJAndroid.TJMiniAd
{
    public enum ADTYPE
    {
        icon,
        insert
    }

    public class IconData
    {
        public Sprite iconSprite;
    }

    public class InsertData
    {
        public Sprite insertSprite_portrait;
    }

    public class TJMain
    {
        public static TJMain Instance { get; } = new TJMain();

        public bool isIconReady()
        {
            return false;
        }

        public bool isInsertReady()
        {
            return false;
        }

        public IconData GetIconData()
        {
            return new IconData();
        }

        public InsertData GetInsertData()
        {
            return new InsertData();
        }

        public void OpenIconUrl(string url)
        {
            Debug.Log("TJMain.OpenIconUrl(" + url + ")");
        }

        public void OpenInsertUrl(string url)
        {
            Debug.Log("TJMain.OpenInsertUrl(" + url + ")");
        }

        public void FreshInsert()
        {
            Debug.Log("TJMain.FreshInsert");
        }

        public void FreshAdData(ADTYPE type)
        {
            Debug.Log("TJMain.FreshAdData(" + type + ")");
        }

        public void ShowIconEvent()
        {
            Debug.Log("TJMain.ShowIconEvent");
        }

        public void ShowInsertEvent()
        {
            Debug.Log("TJMain.ShowInsertEvent");
        }
    }
}
