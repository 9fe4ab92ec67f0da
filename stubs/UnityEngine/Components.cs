// Stand-in for the Unity engine (not Unity): audio, particles, sprites and the camera, with no output.
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    /// <summary>
    /// Plays nothing: a clip counts as playing until its length has passed in game time.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public bool loop;
        bool playing;
        double start;

        public bool isPlaying => playing && clip != null && (loop || Time.now < start + clip.length);

        public void Play() => PlayDelayed(0);

        public void PlayDelayed(float delay)
        {
            playing = true;
            start = Time.now + delay;
        }

        public void Stop() => playing = false;
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        bool played;
        double start;

        public bool isPlaying => played && Time.now < start + duration;

        public void Play()
        {
            played = true;
            start = Time.now;
        }
    }

    public class Material : Object { }

    public class Sprite : Object
    {
        internal readonly float width, height;

        /// <summary>
        /// A blank sprite of that size in world units.
        /// </summary>
        public Sprite(string name, float width = 1, float height = 1)
        {
            this.name = name;
            this.width = width;
            this.height = height;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        public override Bounds bounds => sprite == null ? base.bounds
            : new Bounds(transform.position, new Vector3(sprite.width * transform.localScale.x, sprite.height * transform.localScale.y, 0));
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// The enabled Camera on an active object tagged "MainCamera".
        /// </summary>
        public static Camera main => EngineHost.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>
        /// Orthographic: the screen's centre is the camera's position, its height twice orthographicSize.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(centre.x + (position.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                centre.y + (position.y / Screen.height * 2 - 1) * orthographicSize, centre.z + position.z);
        }
    }
}
