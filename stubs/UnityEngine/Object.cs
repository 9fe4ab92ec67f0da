// Stand-in for the Unity engine (not Unity): objects in a scene, their components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// A destroyed object equals null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && this == null;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            // The object, its children and their components read as null at once, and OnDisable
            // and OnDestroy are never sent; Unity destroys at the end of the frame and sends both.
            if (obj is GameObject gameObject) gameObject.destroy();
            else if (obj is Component component && !component.destroyed) component.gameObject.removeComponent(component);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Transform root = (target as GameObject ?? ((Component)target).gameObject).transform;
            while (root.parent != null) root = root.parent;
            root.gameObject.keep = true;
        }

        /// <summary>
        /// Clones a GameObject with its children, components and their field values; references into the
        /// cloned hierarchy point at the clones. The clone's behaviours get Awake as in Unity.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            // The cast throws for a Component, whereas Unity clones that component's whole
            // GameObject and returns the copied component.
            GameObject clone = ((GameObject)original).clone(map);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) copyFields(pair.Key, pair.Value, map);
            EngineHost.wake(clone);
            return clone;
        }

        static void copyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            // The walk stops below MonoBehaviour, so Behaviour's enabled is not copied and each
            // cloned behaviour starts enabled; Unity keeps a disabled one disabled.
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(from);
                    // Every instance field is copied, private unserialized ones too, and lists and
                    // arrays are shared rather than copied; Unity copies only serialized fields
                    // and gives the clone its own lists.
                    field.SetValue(to, value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
                }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            attach(transform);
            EngineHost.objects.Add(this);
            foreach (Type type in components)
                if (type != typeof(RectTransform)) AddComponent(type);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            // Deactivation only stops coroutines here; OnDisable is not sent, though Unity sends
            // it.
            if (!was && activeInHierarchy) EngineHost.wake(this);
            else if (was && !activeInHierarchy) EngineHost.stopCoroutines(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            attach(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy && !EngineHost.loading) behaviour.wake();
            return component;
        }

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T);
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            EngineHost.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        void attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        internal void removeComponent(Component component)
        {
            components.Remove(component);
            component.destroyed = true;
            EngineHost.stopCoroutines(component);
        }

        internal void destroy()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToList()) child.gameObject.destroy();
            EngineHost.stopCoroutines(this);
            foreach (Component component in components) component.destroyed = true;
            destroyed = true;
            transform.parent?.children.Remove(transform);
            EngineHost.objects.Remove(this);
        }

        internal GameObject clone(Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = tag;
            copy.active = active;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;
            copy.transform.localPosition = transform.localPosition;
            if (transform is RectTransform rect) ((RectTransform)copy.transform).rect = rect.rect;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                Component clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.attach(clone);
                map[component] = clone;
            }
            foreach (Transform child in transform.children.ToList())
            {
                Transform childCopy = child.gameObject.clone(map).transform;
                childCopy.parent = copy.transform;
                childCopy.localPosition = child.localPosition;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting it sends neither OnEnable nor OnDisable, which Unity sends when the value
        /// changes on an active object.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    /// <summary>
    /// Gets Awake, OnEnable, Start and Update by name, private or inherited, as Unity sends them.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.startCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) =>
            EngineHost.startCoroutine(this, (IEnumerator)send(methodName), methodName);

        public void StopCoroutine(string methodName) => EngineHost.stopCoroutines(this, methodName);
        public void StopAllCoroutines() => EngineHost.stopCoroutines(this);

        internal object send(string message) =>
            EngineHost.method(GetType(), message)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);

        internal void wake()
        {
            if (!awoken)
            {
                awoken = true;
                send("Awake");
            }
            if (enabled && !destroyed && gameObject.activeInHierarchy) send("OnEnable");
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // Only the parent's position is added, so a rotated or scaled parent places its
            // children differently than Unity, which also applies the parent's rotation and scale.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>
        /// Setting the parent keeps the world position.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetChildCount() => children.Count;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Rect rect { get; set; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal string name;
        internal double resumeAt;
        internal int resumeFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
