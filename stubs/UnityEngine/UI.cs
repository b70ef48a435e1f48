// Stand-ins for Unity's UI components and events (the Unity engine is not rebuilt): they hold
// what the game sets, the host reads them to print what a player would see, and a Button's
// onClick is invoked by the host's click command. No layout, no rendering.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [System.Serializable]
    public class UnityEvent
    {
        [System.NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.Networking
{
    // The analytics script imports this namespace and uses nothing from it.
    internal static class Unused { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite, overrideSprite;
        public Color color = Color.white;
        public float fillAmount = 1;

        /// <summary>Placeholder sprites carry no size, so the rect keeps its own.</summary>
        public void SetNativeSize() { }
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public Vector2 velocity;
        float position;

        /// <summary>
        /// 0 shows the content's left end, 1 its right end: the content moves left by the part of
        /// its width that does not fit this view.
        /// </summary>
        public float horizontalNormalizedPosition
        {
            get { return position; }
            set
            {
                position = value;
                float hidden = content.sizeDelta.x - ((RectTransform)transform).sizeDelta.x;
                content.localPosition = new Vector3(-value * hidden, content.localPosition.y, content.localPosition.z);
            }
        }
    }
}
