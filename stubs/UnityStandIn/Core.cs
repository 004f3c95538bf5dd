// Stand-in for the game engine's object model and frame loop (UnityEngine Object, GameObject, Component,
// Transform, MonoBehaviour, coroutines, Time, Debug). The host program (example/) drives it with Engine.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Unlike Unity, whose one-argument Instantiate keeps the original's position and rotation,
        /// this places the copy at the origin with no rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original) => Instantiate(original, Vector3.zero, Quaternion.identity);

        /// <summary>A prefab carries the code that builds it; each copy is built fresh, then woken.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = null;
            Engine.Build(() =>
            {
                copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
                original.prefabBuilder(copy);
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            });
            return copy;
        }

        /// <summary>
        /// A Component passed here is ignored, while Unity keeps that component's GameObject; for a
        /// child object Unity refuses with a warning, while this keeps the whole root the child
        /// belongs to.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            if (target is GameObject go) go.transform.Root.gameObject.keepOnLoad = true;
        }
    }

    public class ScriptableObject : Object { }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Action<GameObject> prefabBuilder;
        internal bool keepOnLoad, destroyed;
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.Register(this);
            foreach (var t in types.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        /// <summary>A prefab: never live itself; Instantiate runs build on each fresh copy.</summary>
        public static GameObject Prefab(string name, string tag, Action<GameObject> build)
        {
            var go = new GameObject(name) { tag = tag, prefabBuilder = build };
            Engine.Unregister(go);
            return go;
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Sync(this);
        }

        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.Added(mb);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.Objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        public override string ToString() => name;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set { if (on == value) return; on = value; if (this is MonoBehaviour mb) Engine.SyncBehaviour(mb); else OnEnabledChanged(); }
        }
        internal virtual void OnEnabledChanged() { }
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentT;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        internal Transform Root => parentT == null ? this : parentT.Root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var pos = position; var rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.position + parentT.rotation * localPosition;
            set => localPosition = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        /// <summary>
        /// Only a setter here, unlike Unity, where eulerAngles can also be read.
        /// </summary>
        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

        internal IEnumerable<GameObject> Subtree()
        {
            yield return gameObject;
            foreach (var c in children.ToList())
                foreach (var g in c.Subtree()) yield return g;
        }

        internal new T[] GetComponentsInChildren<T>() =>
            Subtree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class RectTransform : Transform { }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object waitingOn;
        internal float resumeAt;
        internal int lastFrame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Waits in real (unscaled) time, also while Time.timeScale is 0.</summary>
    public class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
        public static void print(object message) => Debug.Log(message);
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Prints only the first line of the stack trace, where Unity logs the exception with its
        /// full trace.
        /// </summary>
        public static void LogException(Exception e) =>
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace?.Split('\n').FirstOrDefault());
    }

    /// <summary>The frame loop, lifecycle calls, coroutines and invokes.</summary>
    public static class Engine
    {
        public const float FrameStep = 0.02f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Action action, float due)> timers = new List<(Action, float)>();
        static List<GameObject> building;
        static int buildDepth;
        static int FrameCount;
        internal static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed);
        public static IEnumerable<GameObject> Roots => Objects.Where(o => o.transform.parent == null).ToList();

        /// <summary>A fresh start: every object dropped, time at zero.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList()) DestroyObject(go);
            coroutines.Clear(); timers.Clear();
            Time.time = 0; Time.timeScale = 1; AudioListener.volume = 1; Application.quitRequested = false;
            SceneManagement.SceneManager.Reset();
        }

        internal static void Register(GameObject go) { objects.Add(go); building?.Add(go); }
        internal static void Unregister(GameObject go) { objects.Remove(go); building?.Remove(go); }

        /// <summary>Builds a group of objects; they wake (Awake, OnEnable) only once the group is whole.</summary>
        internal static void Build(Action build)
        {
            var outer = building;
            if (buildDepth++ == 0) building = new List<GameObject>();
            try { build(); }
            finally
            {
                if (--buildDepth == 0)
                {
                    var made = building;
                    building = outer;
                    foreach (var go in made) SyncSelf(go);
                }
            }
        }

        internal static void Added(MonoBehaviour mb) { if (buildDepth == 0) SyncBehaviour(mb); }

        internal static void Sync(GameObject go)
        {
            if (buildDepth > 0) return;
            foreach (var g in go.transform.Subtree()) SyncSelf(g);
        }

        static void SyncSelf(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) SyncBehaviour(mb);
            foreach (var b in go.components.OfType<Behaviour>().Where(b => !(b is MonoBehaviour)).ToList()) b.OnEnabledChanged();
        }

        internal static void SyncBehaviour(MonoBehaviour mb)
        {
            var go = mb.gameObject;
            if (buildDepth > 0 && building.Contains(go)) return;
            bool activeNow = go.activeInHierarchy;
            if (activeNow && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            bool run = go.activeInHierarchy && mb.enabled;
            if (run && !mb.live) { mb.live = true; Call(mb, "OnEnable"); }
            else if (!run && mb.live) { mb.live = false; Call(mb, "OnDisable"); }
            if (!go.activeInHierarchy) foreach (var c in coroutines.Where(c => c.owner == mb)) c.done = true;
        }

        internal static void DestroyObject(GameObject go)
        {
            var tree = go.transform.Subtree().ToList();
            foreach (var g in tree) g.destroyed = true;
            foreach (var g in tree) SyncSelf(g);
            go.transform.SetParent(null, true);
            foreach (var g in tree) objects.Remove(g);
        }

        internal static void DropScene()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList()) DestroyObject(go);
            Physics.Reset();
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a method by name, as the engine does; an exception is logged and the frame goes on.</summary>
        public static object Call(object target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == args.Length ? args : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { routine = routine, owner = owner };
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.lastFrame = FrameCount;
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { Debug.LogException(e); co.done = true; return; }
            co.waitingOn = co.routine.Current;
            if (co.waitingOn is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
            // Real time here is the frame count times FrameStep, not wall-clock time as in Unity,
            // so it still runs while timeScale is 0 but ignores how long frames really take.
            if (co.waitingOn is WaitForSecondsRealtime r) co.resumeAt = FrameCount * FrameStep + r.seconds;
        }

        static bool Ready(Coroutine co)
        {
            if (co.lastFrame == FrameCount) return false;
            switch (co.waitingOn)
            {
                case WaitForSeconds _: return Time.time >= co.resumeAt;
                case WaitForSecondsRealtime _: return FrameCount * FrameStep >= co.resumeAt;
                case Coroutine inner: return inner.done;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.Finish();
                default: return true;
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) =>
            After(delay, () => { if (!owner.gameObject.destroyed) Call(owner, method); });
        internal static void After(float delay, Action action) => timers.Add((action, Time.time + delay));

        static IEnumerable<MonoBehaviour> Live() =>
            objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList()).Where(m => m.live);

        /// <summary>One frame: time, Start, FixedUpdate, physics, Update, invokes, coroutines, scene loads.</summary>
        public static void Frame()
        {
            FrameCount++;
            // Every frame lasts exactly FrameStep seconds times timeScale, while Unity's deltaTime
            // is the measured length of the last frame.
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            StartFresh();
            // FixedUpdate runs once per frame here; Unity runs it as many times as steps of
            // fixedDeltaTime fit into the elapsed time, which can be none or several.
            if (Time.timeScale > 0) foreach (var m in Live().ToList()) if (m.live) Call(m, "FixedUpdate");
            Physics.Step();
            StartFresh();
            foreach (var m in Live().ToList()) if (m.live) Call(m, "Update");
            foreach (var t in timers.Where(i => Time.time >= i.due).ToList()) { timers.Remove(t); t.action(); }
            foreach (var co in coroutines.ToList())
                if (!co.done && !co.owner.gameObject.destroyed && Ready(co)) Step(co);
            coroutines.RemoveAll(c => c.done || c.owner.gameObject.destroyed);
            SceneManagement.SceneManager.Process();
        }

        /// <summary>Start runs before a script's first update, also for one woken earlier in this frame.</summary>
        static void StartFresh()
        {
            List<MonoBehaviour> fresh;
            while ((fresh = Live().Where(m => !m.started).ToList()).Count > 0)
                foreach (var m in fresh) if (m.live && !m.started) { m.started = true; Call(m, "Start"); }
        }

        /// <summary>Sends OnApplicationPause to every live script, as the device does.</summary>
        public static void ApplicationPause(bool pause)
        {
            foreach (var m in Live().ToList()) Call(m, "OnApplicationPause", pause);
        }

        internal static IEnumerable<T> LiveComponents<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());
    }
}
