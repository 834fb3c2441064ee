// Stand-in for the Unity engine's object model and frame loop (UnityEngine): objects, components,
// transforms, messages, coroutines and Instantiate, only as far as the game's scripts use them.
// Engine is the host side: it runs frames and reports contacts, as the engine and its physics would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable 660, 661
    public class Object
    {
        public string name;
        [NonSerialized] internal bool destroyed;

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Clone(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Clone(original, parent, Vector3.zero, Quaternion.identity);
        }

        /// <summary>
        /// Unlike Unity, which delays destruction until the end of the frame and sends OnDestroy,
        /// this stub marks a GameObject and every component below it destroyed at once. They
        /// compare equal to null straight away, and they receive only OnDisable. A lone component
        /// is merely flagged: unlike in Unity, it stays in its object's list, gets no OnDisable,
        /// and GetComponent still returns it.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (t > 0f)
                Engine.later.Add((obj, Time.time + t));
            else if (obj is GameObject g && !g.destroyed)
            {
                if (g.activeInHierarchy)
                    Engine.Switch(g, false);
                g.transform.SetParent(null);
                foreach (Component c in g.GetComponentsInChildren<Component>(true))
                    c.destroyed = c.gameObject.destroyed = true;
            }
            else if (obj != null)
                obj.destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool asset;
        internal readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelf && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            components.Add(new Transform { owner = this });
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
                Engine.Switch(this, value);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null)
                    AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(type);
            c.owner = this;
            components.Add(c);
            if (activeInHierarchy)
                Engine.Wake(c, true);
            return c;
        }

        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        // Depth first, in hierarchy order; inactive objects only when asked for.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
                found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
                child.gameObject.Collect(found, includeInactive);
        }

        /// <summary>
        /// This matches the exact name only, whereas Unity's GameObject.Find also accepts a path
        /// containing /.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.Find(g => g.activeInHierarchy && g.name == name);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        [NonSerialized] internal bool awake;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Here enabled is a plain field, so setting it sends no OnEnable or OnDisable, unlike
        /// Unity's enabled property.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        /// <summary>
        /// This returns nothing, unlike Unity, which returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation;
        [NonSerialized] Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        /// <summary>
        /// This stub has no scale, so only the parent's position and rotation are applied. In
        /// Unity, the parent's scale also enters the world position.
        /// </summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Euler(0, 0, -parent.rotation.angle) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Euler(0, 0, value.angle - parent.rotation.angle); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parent?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        /// <summary>
        /// This searches only direct children by exact name, whereas Unity's Transform.Find also
        /// follows paths such as a/b.
        /// </summary>
        public Transform Find(string childName)
        {
            return children.Find(c => c.gameObject.name == childName);
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    /// <summary>
    /// The host: runs frames in the engine's order and reports contacts.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> live = new List<Component>();
        internal static readonly List<(Object obj, float time)> later = new List<(Object, float)>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float time)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>An asset outside the scene: no messages, no Update, until a copy is instantiated.</summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { asset = true };
        }

        public static void Frame()
        {
            Time.deltaTime = 1f / 60f;
            Time.time += Time.deltaTime;
            live.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
            Component[] now = live.ToArray();
            foreach (MonoBehaviour b in now.OfType<MonoBehaviour>())
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in now.OfType<MonoBehaviour>())
                if (b.started && b.isActiveAndEnabled)
                    Call(b, "Update");
            foreach (Rigidbody2D body in now.OfType<Rigidbody2D>())
                body.Step();
            foreach (Animator animator in now.OfType<Animator>())
                animator.Step();
            // A routine whose behaviour is merely disabled is dropped here. Unity keeps coroutines
            // running on a disabled behaviour and stops them only when the object is deactivated
            // or the behaviour destroyed. A routine started during Update that yields null resumes
            // later in the same frame, whereas in Unity it resumes on the next frame.
            foreach (var r in routines.ToArray())
                if (r.time <= Time.time && routines.Remove(r) && r.owner.isActiveAndEnabled)
                    Resume(r.owner, r.routine);
            foreach (var d in later.ToArray())
                if (d.time <= Time.time && later.Remove(d))
                    Object.Destroy(d.obj);
            SceneManagement.SceneManager.EndOfFrame();
        }

        public static void Run(float seconds)
        {
            float end = Time.time + seconds - 0.001f;
            while (Time.time < end)
                Frame();
        }

        /// <summary>Trigger areas of a and b start (or stop) overlapping.</summary>
        public static void Touch(GameObject a, GameObject b, bool enter)
        {
            Contact(a, b, enter ? "OnTriggerEnter2D" : "OnTriggerExit2D", Solid(b));
            Contact(b, a, enter ? "OnTriggerEnter2D" : "OnTriggerExit2D", Solid(a));
        }

        public static void Bump(GameObject a, GameObject b)
        {
            Contact(a, b, "OnCollisionEnter2D", new Collision2D(b));
            Contact(b, a, "OnCollisionEnter2D", new Collision2D(a));
        }

        static Collider2D Solid(GameObject g)
        {
            return g.components.OfType<Collider2D>().OrderBy(c => c.isTrigger).FirstOrDefault();
        }

        // Disabled colliders take part in no contact.
        static void Contact(GameObject a, GameObject b, string message, object arg)
        {
            if (Solid(a)?.enabled == true && Solid(b)?.enabled == true)
                Send(a, message, arg);
        }

        internal static T Clone<T>(T original, Transform parent, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject root = Copy(source, map);
            root.name = source.name + "(Clone)";
            // Every instance field is copied, private ones included, unless it is marked
            // [NonSerialized]. Unity's Instantiate copies only serialized fields, meaning public
            // ones or those marked [SerializeField].
            foreach (var pair in map.ToArray())
                if (pair.Key is Component)
                    for (Type t = pair.Key.GetType(); t != typeof(object); t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if ((f.Attributes & FieldAttributes.NotSerialized) == 0)
                                f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
            if (parent != null)
                root.transform.SetParent(parent, false);
            else
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            if (root.activeInHierarchy)
                Switch(root, true);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType());
                clone.owner = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            if (map.TryGetValue(value, out object mapped))
                return mapped;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Map(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Map(item, map));
                return copy;
            }
            return value;
        }

        /// <summary>Awake on first activation, then OnEnable or OnDisable, down the active hierarchy.</summary>
        internal static void Switch(GameObject g, bool on)
        {
            foreach (Component c in g.components.ToArray())
                Wake(c, on);
            foreach (Transform child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    Switch(child.gameObject, on);
        }

        internal static void Wake(Component c, bool on)
        {
            if (on && !c.awake)
            {
                c.awake = true;
                live.Add(c);
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && c.awake)
                Call(c, on ? "OnEnable" : "OnDisable");
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0f)));
        }

        internal static void Send(GameObject g, string message, params object[] args)
        {
            foreach (Component c in g.components.ToArray())
                Call(c, message, args);
        }

        // Calls a message method, private ones too. An exception is logged and the frame goes on.
        static void Call(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour) || c.destroyed)
                return;
            if (!methods.TryGetValue((c.GetType(), message), out MethodInfo m))
            {
                for (Type t = c.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
                methods[(c.GetType(), message)] = m;
            }
            try
            {
                m?.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }
}
