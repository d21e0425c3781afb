// Stand-in for Unity's engine services (UnityEngine, UnityEngine.SceneManagement): Time, Input, Debug,
// Application, scene loading, 2D bodies, 3D box raycasts, an orthographic camera, renderers, the
// animator with clip events, audio and particle systems. Not Unity's code: written from what the
// game's scripts call; Host.cs drives it.
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
        internal static float s_levelLoadTime;
        public static float timeSinceLevelLoad => time - s_levelLoadTime;
    }

    /// <summary>
    /// Only these keys exist, numbered from zero, whereas Unity's KeyCode values are character
    /// codes, such as 32 for Space.
    /// </summary>
    public enum KeyCode
    {
        None,
        Space,
        Escape,
        B,
        K,
        M,
        N,
        P,
        V
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> s_buttons = new HashSet<string>();
        internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>();

        /// <summary>
        /// An axis or button that was never set reads as 0 or false here, whereas Unity throws an
        /// ArgumentException for names not in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => s_axes.TryGetValue(axisName, out var value) ? value : 0f;
        public static bool GetButton(string buttonName) => s_buttons.Contains(buttonName);
        public static bool GetKey(KeyCode key) => s_keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Log.Add(message.ToString());
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Host.Log.Add("Error: " + message);
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Only raises Host.QuitRequested for the host to read, whereas a Unity player would shut
        /// down.
        /// </summary>
        public static void Quit() => Host.QuitRequested = true;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float mass = 1f;
        Vector2? m_movePosition;
        float? m_moveRotation;
        Vector2 m_force;

        // The body and its transform are kept in step, as Unity syncs them at each physics step.
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public float rotation
        {
            get => transform.eulerAngles.z;
            set => transform.rotation = Quaternion.Euler(0, 0, value);
        }

        public void MovePosition(Vector2 target) => m_movePosition = target;
        public void MoveRotation(float angle) => m_moveRotation = angle;
        public void AddForce(Vector2 force) => m_force += force;

        /// <summary>
        /// Applies no gravity and resolves no contacts, so a non-kinematic body keeps its velocity
        /// unless forces change it, whereas Unity's gravityScale pulls a dynamic body down.
        /// </summary>
        internal void Step(float dt)
        {
            if (!isKinematic)
                velocity += m_force / mass * dt;
            if (m_movePosition != null || velocity != Vector2.zero)
                position = m_movePosition ?? position + velocity * dt;
            if (m_moveRotation is float angle)
                rotation = angle;
            (m_force, m_movePosition, m_moveRotation) = (Vector2.zero, null, null);
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public class BoxCollider : Behaviour
    {
        public Vector3 center, size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public static class Physics
    {
        // Against the boxes of the enabled BoxColliders of active objects, each in its own space.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            direction = direction.normalized;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>().Where(b => b.enabled))
            {
                var t = box.transform;
                var inverse = Quaternion.Inverse(t.rotation);
                var o = Vector3.Divide(inverse * (origin - t.position), t.lossyScale) - box.center;
                var d = Vector3.Divide(inverse * direction, t.lossyScale);
                // Because near starts at zero, a ray from inside a box hits it at distance 0,
                // whereas Unity's Raycast skips colliders that contain its origin.
                float near = 0f, far = hitInfo.transform ? hitInfo.distance : maxDistance;
                for (int axis = 0; axis < 3 && near <= far; axis++)
                {
                    float half = box.size[axis] / 2f;
                    if (MathF.Abs(d[axis]) < 1e-9f)
                    {
                        if (MathF.Abs(o[axis]) > half)
                            near = float.PositiveInfinity;
                        continue;
                    }
                    float t1 = (-half - o[axis]) / d[axis], t2 = (half - o[axis]) / d[axis];
                    near = MathF.Max(near, MathF.Min(t1, t2));
                    far = MathF.Min(far, MathF.Max(t1, t2));
                }
                if (near <= far)
                    hitInfo = new RaycastHit { transform = t, distance = near };
            }
            return hitInfo.transform;
        }
    }

    // Orthographic, looking along +z without rotation.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f, aspect = 16f / 9f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var d = position - transform.position;
            return new Vector3(d.x / (2f * orthographicSize * aspect) + 0.5f, d.y / (2f * orthographicSize) + 0.5f, d.z);
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        /// <summary>
        /// Kept apart from the SetColor entries, whereas in Unity color reads and writes the main
        /// color property, by default "_Color".
        /// </summary>
        public Color color = Color.white;

        public void SetColor(string property, Color value) => m_colors[property] = value;
        public Color GetColor(string property) => m_colors.TryGetValue(property, out var value) ? value : Color.black;
    }

    public class Renderer : Behaviour
    {
        Material m_material;
        public Material[] sharedMaterials = new Material[0];

        public Material material
        {
            // Made blank on first read, whereas Unity's instance material starts as a copy of the
            // shared one.
            get => m_material ??= new Material();
            set => m_material = value;
        }

        // A sprite or mesh of one unit, scaled by the transform.
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);

        // Whether its position lies inside the main camera's view.
        public bool isVisible
        {
            get
            {
                var camera = Camera.main;
                var point = camera ? camera.WorldToViewportPoint(transform.position) : new Vector3(-1, -1);
                return enabled && gameObject.activeInHierarchy && point.x >= 0 && point.x <= 1 && point.y >= 0 && point.y <= 1;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName, stringParameter;
        public int intParameter;
    }

    public class AnimationClip : Object
    {
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    // A trigger plays the controller's clip of that name; clips play side by side, and each event
    // reaches this GameObject as a message at its time.
    public class Animator : Behaviour
    {
        public Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public List<string> triggered = new List<string>();
        readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        readonly List<(AnimationEvent[] events, float start, int next)> m_playing = new List<(AnimationEvent[], float, int)>();

        public void SetTrigger(string name)
        {
            triggered.Add(name);
            if (clips.TryGetValue(name, out var clip))
                m_playing.Add((clip.events.OrderBy(e => e.time).ToArray(), Time.time, 0));
        }

        public void SetBool(string name, bool value) => m_bools[name] = value;
        public bool GetBool(string name) => m_bools.TryGetValue(name, out var value) && value;

        void Update()
        {
            for (int i = 0; i < m_playing.Count; i++)
            {
                var (events, start, next) = m_playing[i];
                for (; next < events.Length && events[next].time <= Time.time - start; next++)
                    gameObject.SendMessage(events[next].functionName, events[next].stringParameter ?? (object)events[next].intParameter);
                m_playing[i] = (events, start, next);
            }
            m_playing.RemoveAll(p => p.next >= p.events.Length);
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public static readonly List<AudioClip> Played = new List<AudioClip>();
        float m_playingUntil = float.NegativeInfinity;
        public AudioClip clip;

        public bool isPlaying => enabled && gameObject.activeInHierarchy && Time.time < m_playingUntil;

        /// <summary>
        /// Extends the playing time as PlayOneShot does and leaves a longer sound running, whereas
        /// Unity's Play restarts the clip from its start.
        /// </summary>
        public void Play() => PlayOneShot(clip);
        public void Stop() => m_playingUntil = float.NegativeInfinity;

        public void PlayOneShot(AudioClip sound)
        {
            if (sound == null)
                return;
            Played.Add(sound);
            m_playingUntil = MathF.Max(m_playingUntil, Time.time + sound.length);
        }
    }

    // Plays for its duration, or until stopped when it loops; its modules write through.
    public class ParticleSystem : Component
    {
        public bool playOnAwake = true, loop;
        public float duration = 1f;
        float m_playingUntil = float.NegativeInfinity;
        internal Color m_trailColor;
        internal float m_emissionRate;

        public bool isPlaying => Time.time < m_playingUntil;
        /// <summary>
        /// Same as isPlaying here, whereas Unity's IsAlive stays true after Stop while emitted
        /// particles are still alive.
        /// </summary>
        public bool IsAlive() => isPlaying;
        public void Play() => m_playingUntil = loop ? float.PositiveInfinity : Time.time + duration;
        public void Stop() => m_playingUntil = float.NegativeInfinity;

        void Awake()
        {
            if (playOnAwake)
                Play();
        }

        public TrailModule trails => new TrailModule { m_system = this };
        public EmissionModule emission => new EmissionModule { m_system = this };

        public struct TrailModule
        {
            internal ParticleSystem m_system;

            public Color colorOverLifetime
            {
                get => m_system.m_trailColor;
                set => m_system.m_trailColor = value;
            }
        }

        public struct EmissionModule
        {
            internal ParticleSystem m_system;

            public float rateOverTime
            {
                get => m_system.m_emissionRate;
                set => m_system.m_emissionRate = value;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Host.s_pendingScene = sceneBuildIndex;
        public static void LoadScene(string sceneName) => Host.s_pendingScene = Host.SceneIndex(sceneName);
    }
}
