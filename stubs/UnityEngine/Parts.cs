// Stand-in for the Unity engine's rendering, animation, particle, audio and UI parts
// (UnityEngine, UnityEngine.Audio, UnityEngine.UI, UnityEngine.EventSystems). The renderer is not
// rebuilt: each part only holds what the scripts set and answers from it (bounds from the
// transform, the animator's current state as last played, camera screen/world conversion).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

        /// <summary>
        /// The pivot is ignored in this stub, so bounds is always centred on the origin, unlike
        /// Unity, where the pivot shifts the centre.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public SpriteDrawMode drawMode = SpriteDrawMode.Simple;
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 local = drawMode == SpriteDrawMode.Simple ? (sprite == null ? Vector3.zero : sprite.bounds.size) : (Vector3)size;
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(System.Math.Abs(local.x * scale.x), System.Math.Abs(local.y * scale.y), 0));
            }
        }
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float depth;

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Both conversions here assume an orthographic view filling the whole screen and ignore
        /// rect, the orthographic flag and the camera's rotation, all of which Unity applies.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 eye = transform.position;
            float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
            return new Vector3((world.x - eye.x + halfWidth) / (2 * halfWidth) * Screen.width,
                (world.y - eye.y + halfHeight) / (2 * halfHeight) * Screen.height, world.z - eye.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 eye = transform.position;
            float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
            return new Vector3(eye.x - halfWidth + screen.x / Screen.width * 2 * halfWidth,
                eye.y - halfHeight + screen.y / Screen.height * 2 * halfHeight, eye.z + screen.z);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    /// <summary>Holds parameters; the current state is the one last played, as the controller would move it.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private string state = "";

        /// <summary>
        /// A trigger stays set until ResetTrigger in this stub, since nothing consumes it, unlike
        /// Unity, which clears it when a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void Play(string stateName) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    public class AnimationState
    {
        public string name;
        public float normalizedTime;
        public float speed = 1f;
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public bool isPlaying { get; private set; }

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s))
                {
                    states[name] = s = new AnimationState { name = name };
                }
                return s;
            }
        }

        public bool Play()
        {
            isPlaying = true;
            return true;
        }

        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
            public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
            public float constant => constantMax;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            internal ParticleSystem system;
            public int maxParticles
            {
                get { return system.maxParticles; }
                set { system.maxParticles = value; }
            }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public MinMaxCurve rateOverTime
            {
                get { return system.rateOverTime; }
                set { system.rateOverTime = value; }
            }
        }

        public struct VelocityOverLifetimeModule
        {
            internal ParticleSystem system;
            public MinMaxCurve x
            {
                get { return system.velocityX; }
                set { system.velocityX = value; }
            }
            public MinMaxCurve y
            {
                get { return system.velocityY; }
                set { system.velocityY = value; }
            }
        }

        public struct NoiseModule
        {
            internal ParticleSystem system;
            public bool enabled
            {
                get { return system.noiseEnabled; }
                set { system.noiseEnabled = value; }
            }
        }

        public struct SizeOverLifetimeModule
        {
            internal ParticleSystem system;
            public bool enabled
            {
                get { return system.sizeEnabled; }
                set { system.sizeEnabled = value; }
            }
            public float xMultiplier
            {
                get { return system.sizeX; }
                set { system.sizeX = value; }
            }
            public float yMultiplier
            {
                get { return system.sizeY; }
                set { system.sizeY = value; }
            }
        }

        internal int maxParticles = 1000;
        internal MinMaxCurve rateOverTime = 10f, velocityX, velocityY;
        internal bool noiseEnabled, sizeEnabled;
        internal float sizeX = 1f, sizeY = 1f;

        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule { system = this };
        public EmissionModule emission => new EmissionModule { system = this };
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule { system = this };
        public NoiseModule noise => new NoiseModule { system = this };
        public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule { system = this };

        /// <summary>
        /// withChildren is ignored and no particles are simulated; only the isPlaying flag changes,
        /// unlike Unity, which also plays child systems.
        /// </summary>
        public void Play(bool withChildren = true) => isPlaying = true;
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) => isPlaying = false;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        public float volume = 1f;
        /// <summary>Host side: the clips started with PlayOneShot, in order.</summary>
        public readonly List<AudioClip> PlayedOneShots = new List<AudioClip>();

        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// volumeScale is ignored and isPlaying is left unchanged; the clip is only recorded in
        /// PlayedOneShots.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => PlayedOneShots.Add(clip);
    }

    public class AudioListener : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        private float alphaValue = 1f;
        /// <summary>Kept within 0..1, as the engine clamps it.</summary>
        public float alpha { get { return alphaValue; } set { alphaValue = Mathf.Clamp01(value); } }
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// Always stores the value and gives true in this stub, unlike Unity, which returns false
        /// for a name that is not an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour { }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        /// <summary>The canvas alpha a CrossFadeAlpha aims at; the fade itself is drawn by the renderer.</summary>
        public float crossFadeAlpha = 1f;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => crossFadeAlpha = alpha;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}
