// Stand-in for the Unity engine's object model (UnityEngine): Object with Unity's null, GameObject,
// Component, Behaviour, MonoBehaviour with its messages found by name, coroutines, Transform and
// ScriptableObject. Not Unity's code: written from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Stubs;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed, m_pending;
        string m_name;

        public string name
        {
            get => this is Component c ? c.gameObject.name : m_name;
            set { if (this is Component c) c.gameObject.name = value; else m_name = value; }
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && from is not Transform)
                    CopyFields(from, (Component)pair.Value, map);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Host.Wake(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (parent != null)
            {
                copy.transform.m_parent = parent;
                parent.m_children.Add(copy.transform);
            }
            foreach (var component in source.m_components.Where(c => c is not Transform))
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            foreach (var child in source.transform.m_children)
                CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        // What Unity's serialization copies: enabled, the settings (public fields) of the engine's own
        // components, and the serialized fields (public or [SerializeField]) of the game's scripts.
        // Runtime state stays as a new component starts it.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (type == typeof(Behaviour) || (engine ? field.IsPublic : IsSerialized(field)))
                        field.SetValue(to, Copy(field.GetValue(from), map));
        }

        static bool IsSerialized(FieldInfo field) =>
            !field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField)))
            && IsSerializable(field.FieldType);

        static bool IsSerializable(Type type) =>
            type.IsArray ? IsSerializable(type.GetElementType())
            : type.IsGenericType ? type.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(type.GetGenericArguments()[0])
            : typeof(Object).IsAssignableFrom(type)
              || (type.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(type);

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Delegate d:
                    return d.Target is Object t && map.TryGetValue(t, out var target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
                case string: return value;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(Copy(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                        newList.Add(Copy(item, map));
                    return newList;
            }
            var type = value.GetType();
            // Classes are copied only when serializable and not the framework's own (a Dictionary is shared).
            if (type.IsPrimitive || type.IsEnum
                || !type.IsValueType && ((type.Attributes & TypeAttributes.Serializable) == 0 || type.Assembly == typeof(object).Assembly))
                return value;
            var copy = RuntimeHelpers.GetUninitializedObject(type);
            for (var t = type; t != null; t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    field.SetValue(copy, Copy(field.GetValue(value), map));
            return copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj && !obj.m_pending)
            {
                obj.m_pending = true;
                Host.s_destroyQueue.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target) =>
            (target as GameObject ?? ((Component)target).gameObject).transform.root.gameObject.m_keep = true;

        /// <summary>
        /// The results here come in creation order; Unity promises no order.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.All.Where(g => g.InScene && g.activeInHierarchy).SelectMany(g => g.m_components).OfType<T>().ToArray();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_asset, m_keep;

        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when a tag that is not defined is
        /// assigned.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, with no range check; Unity allows only layers 0 to
        /// 31.
        /// </summary>
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            All.Add(this);
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            m_components.Add(component);
            return component;
        }

        internal bool InScene => !m_destroyed && !transform.root.gameObject.m_asset;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            if (!value)
                Notify(this, "OnDisable");
            activeSelf = value;
            if (value)
            {
                Notify(this, "OnEnable");
                Host.Wake(this);
            }
        }

        static void Notify(GameObject g, string message)
        {
            if (!g.InScene || !g.activeInHierarchy)
                return;
            foreach (var component in g.m_components.ToArray())
                if (component is Behaviour b && b.enabled && b.m_awoken)
                    b.Send(message);
            foreach (var child in g.transform.m_children.ToArray())
                Notify(child.gameObject, message);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Attach(Activator.CreateInstance<T>());
            Host.Wake(this);
            return component;
        }

        public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> found)
        {
            if (includeInactive || g.activeInHierarchy)
                found.AddRange(g.m_components.OfType<T>());
            foreach (var child in g.transform.m_children)
                Collect(child.gameObject, includeInactive, found);
        }

        public bool CompareTag(string value) => tag == value;

        /// <summary>
        /// A method name that no script defines is skipped silently here; with Unity's default
        /// RequireReceiver option it logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in m_components.ToArray())
                if (component is MonoBehaviour)
                    component.Send(methodName, value);
        }
    }

    public class Component : Object
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool m_awoken, m_started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public bool CompareTag(string value) => gameObject.CompareTag(value);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        // Calls the message method of that name, private ones too; an exception is logged, as Unity does.
        internal void Send(string message, object value = null)
        {
            var key = (GetType(), message);
            if (!s_methods.TryGetValue(key, out var method))
            {
                for (var type = GetType(); type != null && method == null; type = type.BaseType)
                    method = type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                s_methods[key] = method;
            }
            if (method == null)
                return;
            var parameters = method.GetParameters();
            if (parameters.Length == 1 && parameters[0].ParameterType.IsEnum && value is int number)
                value = Enum.ToObject(parameters[0].ParameterType, number);
            try
            {
                method.Invoke(this, parameters.Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                if (m_awoken && gameObject.InScene && gameObject.activeInHierarchy)
                    Send(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Returns nothing here; Unity's StartCoroutine returns the Coroutine it starts.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);

        public void StartCoroutine(string methodName, object value) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Invoke(this, new[] { value }));
    }

    public class WaitForSeconds
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Quaternion m_localRotation = Quaternion.identity;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Quaternion localRotation
        {
            get => m_localRotation;
            set => m_localRotation = value.Normalized();
        }

        public Transform parent
        {
            get => m_parent;
            set
            {
                var (p, r, s) = (position, rotation, lossyScale);
                m_parent?.m_children.Remove(this);
                m_parent = value;
                value?.m_children.Add(this);
                position = p;
                rotation = r;
                localScale = value == null ? s : Vector3.Divide(s, value.lossyScale);
            }
        }

        public Transform root => m_parent == null ? this : m_parent.root;

        internal Vector3 lossyScale => m_parent == null ? localScale : Vector3.Multiply(m_parent.lossyScale, localScale);

        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.position + m_parent.rotation * Vector3.Multiply(m_parent.lossyScale, localPosition);
            set => localPosition = m_parent == null ? value : Vector3.Divide(Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position), m_parent.lossyScale);
        }

        public Quaternion rotation
        {
            get => m_parent == null ? localRotation : m_parent.rotation * localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value.Normalized();
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Transform GetChild(int index) => m_children[index];

        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var turn = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
            if (relativeTo == Space.Self)
                localRotation = localRotation * turn;
            else
                rotation = turn * rotation;
        }

        public void Translate(Vector3 translation) => position += rotation * translation;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName;
    }

    /// <summary>
    /// Nothing reads this attribute here, so AddComponent adds only the type asked for; Unity also
    /// adds the required component when it is missing.
    /// </summary>
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
