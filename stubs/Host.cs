// Host-side calls of the stand-in engine, not part of Unity's API: what Unity itself does around the
// game's scripts. Register the scenes and boot one; advance a frame (pending Starts, fixed steps with
// the bodies' physics, Update, coroutines, end-of-frame destroys and scene load); set keys, axes,
// buttons and pads; read the pads' vibration and the log; set a serialized field, as scene loading
// does; make a prefab asset, which gets no messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using XInputDotNetPure;
using Object = UnityEngine.Object;

namespace Stubs
{
    public static class Host
    {
        static readonly List<(string name, Action build)> s_scenes = new List<(string, Action)>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float resumeAt, int frame)> s_routines =
            new List<(MonoBehaviour, IEnumerator, float, int)>();
        internal static readonly List<Object> s_destroyQueue = new List<Object>();
        internal static int? s_pendingScene;
        static bool s_loading;
        static float s_fixedTime;
        static int s_frame;

        public static readonly List<string> Log = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static string Scene { get; private set; }

        public static void RegisterScenes(params (string name, Action build)[] scenes)
        {
            s_scenes.Clear();
            s_scenes.AddRange(scenes);
        }

        internal static int? SceneIndex(string name)
        {
            int index = s_scenes.FindIndex(s => s.name == name);
            if (index >= 0)
                return index;
            Debug.LogError($"Scene '{name}' is not in the build");
            return null;
        }

        // Starts the game afresh at that scene: every object, input, log and clock is cleared.
        public static void Boot(int sceneIndex)
        {
            foreach (var g in GameObject.All.ToArray())
                DestroyNow(g);
            s_destroyQueue.Clear();
            s_routines.Clear();
            Log.Clear();
            AudioSource.Played.Clear();
            Input.s_axes.Clear();
            Input.s_buttons.Clear();
            Input.s_keys.Clear();
            GamePad.s_states.Clear();
            GamePad.s_vibration.Clear();
            Time.time = s_fixedTime = 0f;
            QuitRequested = false;
            s_pendingScene = null;
            Load(sceneIndex);
        }

        static void Load(int index)
        {
            foreach (var g in GameObject.All.ToArray())
                if (!g.transform.root.gameObject.m_keep)
                    DestroyNow(g);
            s_loading = true;
            try
            {
                s_scenes[index].build();
            }
            finally
            {
                s_loading = false;
            }
            Scene = s_scenes[index].name;
            Time.s_levelLoadTime = Time.time;
            foreach (var g in GameObject.All.ToArray())
                if (g.transform.parent == null)
                    Wake(g);
        }

        public static void Frame(float deltaTime = 0.02f)
        {
            // Takes any deltaTime whole and runs as many fixed steps as fit, whereas Unity caps a
            // frame's time at Time.maximumDeltaTime.
            Time.time += deltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            for (s_fixedTime += deltaTime; s_fixedTime >= Time.fixedDeltaTime - 1e-5f; s_fixedTime -= Time.fixedDeltaTime)
            {
                Broadcast("FixedUpdate");
                foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
                    body.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = deltaTime;
            // Only FixedUpdate and Update are broadcast, whereas Unity also sends LateUpdate after
            // Update each frame.
            Broadcast("Update");
            foreach (var routine in s_routines.ToArray())
            {
                if (routine.resumeAt > Time.time || routine.frame == s_frame)
                    continue;
                s_routines.Remove(routine);
                if (Live(routine.owner))
                    Resume(routine.owner, routine.routine);
            }
            while (s_destroyQueue.Count > 0)
            {
                var obj = s_destroyQueue[0];
                s_destroyQueue.RemoveAt(0);
                if (obj is GameObject g)
                    DestroyNow(g);
                else
                    Kill((Component)obj);
            }
            Input.s_keysDown.Clear();
            s_frame++;
            if (s_pendingScene is int index)
            {
                s_pendingScene = null;
                Load(index);
            }
        }

        static bool Live(Behaviour b) => b && b.m_awoken && b.enabled && b.gameObject.InScene && b.gameObject.activeInHierarchy;

        // Pending Starts first, then the message to every live, started behaviour.
        static void Broadcast(string message)
        {
            List<Behaviour> fresh;
            while ((fresh = Behaviours().Where(b => !b.m_started).ToList()).Count > 0)
                foreach (var b in fresh.Where(b => !b.m_started && Live(b)))
                {
                    b.m_started = true;
                    b.Send("Start");
                }
            foreach (var b in Behaviours().Where(b => b.m_started).ToList())
                if (Live(b))
                    b.Send(message);
        }

        static IEnumerable<Behaviour> Behaviours() =>
            GameObject.All.ToArray().SelectMany(g => g.m_components.ToArray()).OfType<Behaviour>().Where(Live);

        internal static void Wake(GameObject g)
        {
            if (s_loading || !g.InScene || !g.activeInHierarchy)
                return;
            foreach (var component in g.m_components.ToArray())
                if (!component.m_awoken)
                {
                    component.m_awoken = true;
                    component.Send("Awake");
                    if (component is Behaviour { enabled: true })
                        component.Send("OnEnable");
                }
            foreach (var child in g.transform.m_children.ToArray())
                Wake(child.gameObject);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) => Resume(owner, routine);

        static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                // Any yielded value other than WaitForSeconds resumes a frame later, so a yielded
                // nested coroutine is not awaited as Unity would await it.
                if (routine.MoveNext())
                    s_routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds wait ? wait.m_seconds : 0f), s_frame));
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        static void DestroyNow(GameObject g)
        {
            if (g.m_destroyed)
                return;
            foreach (var child in g.transform.m_children.ToArray())
                DestroyNow(child.gameObject);
            foreach (var component in g.m_components.Where(c => c is not Transform).ToArray())
                Kill(component);
            g.transform.m_parent?.m_children.Remove(g.transform);
            g.m_destroyed = g.transform.m_destroyed = true;
            GameObject.All.Remove(g);
        }

        static void Kill(Component component)
        {
            if (component.m_destroyed)
                return;
            if (component is Behaviour { enabled: true, m_awoken: true } && component.gameObject.InScene && component.gameObject.activeInHierarchy)
                component.Send("OnDisable");
            if (component.m_awoken)
                component.Send("OnDestroy");
            component.m_destroyed = true;
            component.gameObject.m_components.Remove(component);
        }

        public static void Key(KeyCode key, bool held)
        {
            if (!held)
                Input.s_keys.Remove(key);
            else if (Input.s_keys.Add(key))
                Input.s_keysDown.Add(key);
        }

        public static void Axis(string name, float value) => Input.s_axes[name] = value;

        public static void Button(string name, bool held)
        {
            if (held)
                Input.s_buttons.Add(name);
            else
                Input.s_buttons.Remove(name);
        }

        public static void Pad(int index, bool a = false, bool start = false, bool back = false, float trigger = 0f,
            float x = 0f, float y = 0f, bool connected = true)
        {
            ButtonState State(bool pressed) => pressed ? ButtonState.Pressed : ButtonState.Released;
            GamePad.s_states[(PlayerIndex)index] = new GamePadState
            {
                IsConnected = connected,
                Buttons = new GamePadButtons { A = State(a), Start = State(start), Back = State(back) },
                Triggers = new GamePadTriggers { Right = trigger },
                ThumbSticks = new GamePadThumbSticks { Left = new GamePadThumbSticks.StickValue { X = x, Y = y } }
            };
        }

        public static (float left, float right) Vibration(int index) => GamePad.s_vibration.GetValueOrDefault((PlayerIndex)index);

        public static T Set<T>(this T target, string field, object value) where T : Object
        {
            FieldInfo info = null;
            for (var type = target.GetType(); info == null; type = type.BaseType)
                info = type.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info.SetValue(target, value);
            return target;
        }

        public static GameObject Prefab(string name) => new GameObject(name) { m_asset = true };
    }
}
