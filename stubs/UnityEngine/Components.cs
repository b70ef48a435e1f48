// Stand-ins for Unity's built-in components and assets (the Unity engine is not rebuilt). They
// hold the state the game sets and reads; nothing is rendered, no physics runs, and sound only
// keeps time: a clip "plays" for its length.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly System.Collections.Generic.Dictionary<string, float> floats = new System.Collections.Generic.Dictionary<string, float>();

        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        Material materialValue;

        public Material material
        {
            get { return materialValue ?? (materialValue = new Material()); }
            set { materialValue = value; }
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// This always returns true and sets isPlaying, even with no clip; Unity's Animation.Play
        /// returns false when there is no default clip to play.
        /// </summary>
        public bool Play() { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds; a blank placeholder clip lasts as long as the host makes it.</summary>
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, playOnAwake = true;
        bool playing;
        double playEnd;

        public bool isPlaying
        {
            get { return playing && (loop || Time.timeAsDouble < playEnd); }
        }

        public void Play()
        {
            playing = clip != null;
            // Pitch is ignored, so the clip always ends clip.length seconds later; in Unity a
            // pitch of 2 halves that time.
            playEnd = Time.timeAsDouble + (clip == null ? 0 : clip.length);
        }

        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
                return;
            playing = true;
            playEnd = System.Math.Max(playEnd, Time.timeAsDouble + clip.length);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public float gravityScale = 1, angularDrag = 0.05f, angularVelocity;
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    public class Camera : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
