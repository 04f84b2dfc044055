// Stand-in for the game engine, written from what src/ and the host program call: objects, components, messages, coroutines and the frame step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool Gone(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : !Gone(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object b ? this == b : o is null && Gone(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original);
        public static void Destroy(Object obj) { if (!Gone(obj)) Engine.destroys.Add(obj); }
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).keep = true;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, prefab;
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => !destroyed && !prefab && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.go = this;
            components.Add(transform);
            Engine.roots.Add(this);
            foreach (var t in types.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        /// <summary>
        /// Deactivating only drops the coroutines of the object and its children here. Unity also
        /// sends OnDisable to its behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy) Engine.Wake(this);
            if (was && !activeInHierarchy) Engine.Sleep(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            // While a scene is being built, Awake and OnEnable wait until Engine.Load finishes.
            // Unity calls them inside AddComponent on an active object.
            if (activeInHierarchy && !Engine.loading && c is MonoBehaviour mb) Engine.Wake(mb);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponentInChildren<T>()
        {
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transform.children.Where(c => c.gameObject.activeSelf))
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it sends no OnEnable or OnDisable, as Unity would. It only
        /// stops Start, Update and LateUpdate for this behaviour.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void Invoke(string methodName, float time) => Engine.invokes.Add((Time.time + time, this, methodName));
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // World position is the parent's position plus the local offset, ignoring the parent's
            // rotation and scale, which Unity applies.
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }
        public Transform parent => parentT;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            var pos = position;
            if (parentT == null) Engine.roots.Remove(go); else parentT.children.Remove(this);
            parentT = p;
            if (p == null) Engine.roots.Add(go); else p.children.Add(this);
            position = pos;
        }

        public void SetAsLastSibling()
        {
            if (parentT == null) { Engine.roots.Remove(go); Engine.roots.Add(go); }
            else { parentT.children.Remove(this); parentT.children.Add(this); }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            // Treats the rect's position as its centre and sizeDelta as its full size, with no
            // camera, pivot or anchors, all of which Unity's version takes into account.
            var p = rect.position;
            return Math.Abs(screenPoint.x - p.x) <= rect.sizeDelta.x / 2 && Math.Abs(screenPoint.y - p.y) <= rect.sizeDelta.y / 2;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }

    public class HideInInspector : Attribute { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public static class Application
    {
        /// <summary>Asks the host to end once the running frame is done.</summary>
        public static void Quit() => Engine.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    /// <summary>
    /// The host's side of the stand-in: scenes by build index, the frame step, and the objects in the scene.
    /// </summary>
    public static class Engine
    {
        public const float step = 0.02f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroys = new List<Object>();
        internal static readonly List<(float due, MonoBehaviour mb, string method)> invokes = new List<(float, MonoBehaviour, string)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        internal static int? pendingLoad;
        internal static bool loading;
        public static bool quit;
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float due;
            public Func<bool> until;
            public int frame;
        }

        public static IReadOnlyList<GameObject> Roots => roots;

        public static void AddScene(int index, string name, Action build) => scenes[index] = (name, build);

        /// <summary>Keeps an object outside the scene, as an asset that Instantiate copies.</summary>
        public static GameObject Prefab(GameObject go)
        {
            roots.Remove(go);
            go.prefab = true;
            return go;
        }

        /// <summary>Every active object in the scene, parents before children.</summary>
        public static IEnumerable<GameObject> Objects()
        {
            IEnumerable<GameObject> Walk(GameObject g) => g.activeInHierarchy ? new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Walk(c.gameObject))) : Enumerable.Empty<GameObject>();
            return roots.ToList().SelectMany(Walk).ToList();
        }

        public static void Load(int index)
        {
            foreach (var g in roots.Where(g => !g.keep).ToList()) Kill(g);
            var kept = roots.ToList();
            var (name, build) = scenes[index];
            SceneManager.active = new Scene { buildIndex = index, name = name };
            loading = true;
            try { build(); } finally { loading = false; }
            foreach (var g in roots.Except(kept).ToList()) if (g.activeInHierarchy) Wake(g);
        }

        public static void Step()
        {
            Time.time += step;
            frame++;
            EventSystem.Process();
            var all = Behaviours();
            foreach (var mb in all.Where(m => !m.started && Alive(m))) { mb.started = true; Send(mb, "Start"); }
            foreach (var mb in all.Where(m => m.started && Alive(m))) Send(mb, "Update");
            foreach (var r in routines.ToList())
                if (routines.Contains(r) && r.frame < frame && Time.time >= r.due && (r.until == null || r.until())) Advance(r);
            foreach (var inv in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (!inv.mb.destroyed) Send(inv.mb, inv.method);
            }
            foreach (var mb in Behaviours().Where(m => m.started && Alive(m))) Send(mb, "LateUpdate");
            Triggers();
            foreach (var o in destroys.ToList())
            {
                if (o is GameObject g) Kill(g);
                else if (o is Component c) { c.go.components.Remove(c); c.destroyed = true; routines.RemoveAll(r => r.owner == c); }
            }
            destroys.Clear();
            if (pendingLoad is int index) { pendingLoad = null; Load(index); }
            Input.EndFrame();
        }

        static bool Alive(MonoBehaviour m) => !m.destroyed && m.enabled && m.gameObject.activeInHierarchy;
        static List<MonoBehaviour> Behaviours() => Objects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static void Send(Component c, string message, params object[] args)
        {
            var key = (c.GetType(), message);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { m?.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed) Send(mb, "OnEnable");
        }

        internal static void Wake(GameObject g)
        {
            if (loading) return;
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
            foreach (var c in g.transform.children.ToList()) if (c.gameObject.activeSelf) Wake(c.gameObject);
        }

        internal static void Sleep(GameObject g)
        {
            routines.RemoveAll(r => r.owner.gameObject == g);
            foreach (var c in g.transform.children) Sleep(c.gameObject);
        }

        /// <summary>
        /// Destroyed behaviours receive no OnDisable or OnDestroy here, unlike in Unity.
        /// </summary>
        static void Kill(GameObject g)
        {
            foreach (var c in g.transform.children.ToList()) Kill(c.gameObject);
            Sleep(g);
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            invokes.RemoveAll(i => i.mb.gameObject == g);
            if (g.transform.parent == null) roots.Remove(g); else g.transform.parent.children.Remove(g.transform);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            routines.Add(r);
            Advance(r);
        }

        /// <summary>Runs a coroutine to its next wait; a yielded IEnumerator runs to its end first.</summary>
        static void Advance(Routine r)
        {
            while (r.stack.Count > 0)
            {
                var e = r.stack.Peek();
                if (!e.MoveNext()) { r.stack.Pop(); continue; }
                if (e.Current is IEnumerator inner) { r.stack.Push(inner); continue; }
                r.due = e.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
                r.until = (e.Current as WaitUntil)?.predicate;
                r.frame = frame;
                return;
            }
            routines.Remove(r);
        }

        /// <summary>Sends OnTriggerEnter2D to both objects when two active colliders begin to overlap.</summary>
        static void Triggers()
        {
            // Overlaps are checked once per frame after LateUpdate, and only entering is reported.
            // Unlike Unity's physics step, no OnTriggerStay2D or OnTriggerExit2D is sent.
            var cols = Objects().SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var (a, b) = (cols[i], cols[j]);
                    if (!a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (contacts.Contains((a, b))) continue;
                    foreach (var mb in a.go.components.OfType<MonoBehaviour>().ToList()) Send(mb, "OnTriggerEnter2D", b);
                    foreach (var mb in b.go.components.OfType<MonoBehaviour>().ToList()) Send(mb, "OnTriggerEnter2D", a);
                }
            contacts = now;
        }

        /// <summary>Copies an object with its children and components; references inside it point at the copies.</summary>
        internal static T Clone<T>(T original) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, null, map);
            // Only public fields are copied, and values that are not engine objects, such as
            // lists, are shared with the original. Unity's Instantiate also copies serialized
            // private fields and deep-copies serialized data.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        var v = f.GetValue(pair.Key);
                        f.SetValue(pair.Value, v is Object o && map.TryGetValue(o, out var mapped) ? mapped : v);
                    }
            copy.transform.position = source.transform.position;
            if (copy.activeInHierarchy) Wake(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name, s.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]) { tag = s.tag, activeSelf = s.activeSelf };
            map[s] = g;
            map[s.transform] = g.transform;
            if (parent != null) g.transform.SetParent(parent);
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localScale = s.transform.localScale;
            if (s.transform is RectTransform r) ((RectTransform)g.transform).sizeDelta = r.sizeDelta;
            foreach (var c in s.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var child in s.transform.children) CopyTree(child.gameObject, g.transform, map);
            return g;
        }
    }
}
