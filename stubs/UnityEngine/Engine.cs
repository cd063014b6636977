// A plain stand-in for the Unity engine, written from the scripts' calls: the player loop.
//
// Host-facing part (what Unity's player does for a game; host/ and the tests call it):
//   Engine.RegisterScene(index, builder) / RegisterScene(name, builder): the code that composes a
//       scene, run by SceneManager.LoadScene at the end of a frame. While a builder runs, Awake
//       waits until it has returned, then runs in creation order, as when Unity loads a scene.
//   Engine.Prefab(go): takes an object (and its children) out of the scene: it gets no messages,
//       Find and physics do not see it, and Instantiate makes live copies of it.
//   Engine.Step() runs one frame of Engine.step seconds (1/30); Engine.Run(seconds) runs several.
//   Input.SetKey, Input.SetTouch feed the keyboard and the touch screen (see Input.cs).
//   Engine.Reset() clears the whole world (objects, scenes, time, input) between tests.
//   Engine.errors holds every exception a script threw; Unity logs them and goes on, so does this.
// A frame runs in Unity's order: pending Starts, trigger enter messages, Update, resumed
// coroutines (after null and WaitForSeconds), LateUpdate, WaitForEndOfFrame coroutines,
// end-of-frame destruction, then a pending scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool yieldedAtEndOfFrame, done;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Engine
    {
        public const float step = 1f / 30f;
        public static readonly List<Exception> errors = new List<Exception>();
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Component> awakeQueue = new List<Component>();
        static readonly Dictionary<object, Action> builders = new Dictionary<object, Action>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static int holdAwake;
        static bool inEndOfFrame;
        static object pendingScene;
        /// <summary>The frame at whose end the last scene was loaded.</summary>
        public static int loadedOnFrame { get; private set; } = -1;
        internal static int activeIndex = -1;
        internal static string activeName = "";

        public static void RegisterScene(int buildIndex, Action builder) { builders[buildIndex] = builder; }
        public static void RegisterScene(string name, Action builder) { builders[name] = builder; }
        public static bool HasScene(object scene) => builders.ContainsKey(scene);

        public static GameObject Prefab(GameObject go) { go.prefab = true; return go; }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); colliders.Clear(); pendingDestroy.Clear();
            coroutines.Clear(); awakeQueue.Clear(); builders.Clear(); touching.Clear(); errors.Clear();
            holdAwake = 0; pendingScene = null; activeIndex = -1; activeName = "";
            Time.Reset(); Input.Reset();
            Screen.orientation = ScreenOrientation.Unknown;
            RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        }

        /// <summary>Loads a scene at once, as the player does with the first scene of the build.</summary>
        public static void Load(object scene) { pendingScene = scene; LoadPending(); }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / step); i++) Step();
        }

        public static void Step()
        {
            Time.frameCount++;
            // Every frame lasts exactly step seconds times timeScale here; Unity measures the real
            // time each frame took.
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.started && b.awoken && Live(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            Physics.SendTriggers(ref touching);
            foreach (MonoBehaviour b in behaviours.ToArray()) if (b.update != null && b.started && Live(b)) Guard(b.update);
            Resume(false);
            foreach (MonoBehaviour b in behaviours.ToArray()) if (b.lateUpdate != null && b.started && Live(b)) Guard(b.lateUpdate);
            inEndOfFrame = true;
            Resume(true);
            inEndOfFrame = false;
            DestroyPending();
            LoadPending();
            Input.EndFrame();
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && b.gameObject.InScene;

        internal static void RequestLoad(object scene) { pendingScene = scene; }

        static void LoadPending()
        {
            if (pendingScene == null) return;
            object scene = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.keep && !go.prefab) DestroyNow(go);
            loadedOnFrame = Time.frameCount;
            activeIndex = scene is int i ? i : -1;
            activeName = scene.ToString();
            holdAwake++;
            try { if (builders.TryGetValue(scene, out Action build)) build(); }
            finally { holdAwake--; }
            FlushAwake();
            DestroyPending();
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                // Only Update and LateUpdate are bound as frame messages, and only OnTriggerEnter
                // below; FixedUpdate, OnTriggerStay and OnTriggerExit are never called here,
                // unlike Unity, which sends all of them.
                b.update = Message(b, "Update");
                b.lateUpdate = Message(b, "LateUpdate");
                MethodInfo m = b.GetType().GetMethod("OnTriggerEnter", Any);
                if (m != null) b.triggerEnter = (Action<Collider>)m.CreateDelegate(typeof(Action<Collider>), b);
            }
            if (c is Collider col) colliders.Add(col);
            awakeQueue.Add(c);
            if (holdAwake == 0) FlushAwake();
        }

        static Action Message(MonoBehaviour b, string name)
        {
            MethodInfo m = b.GetType().GetMethod(name, Any, null, Type.EmptyTypes, null);
            return m == null || m.ReturnType != typeof(void) ? null : (Action)m.CreateDelegate(typeof(Action), b);
        }

        static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = b.GetType().GetMethod(name, Any, null, Type.EmptyTypes, null);
            if (m == null) return;
            Guard(() =>
            {
                object result = m.Invoke(b, null);
                if (result is IEnumerator routine) StartCoroutine(b, routine);
            });
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                errors.Add(inner);
                Debug.LogException(inner);
            }
        }

        static void FlushAwake()
        {
            var queue = awakeQueue.ToArray();
            awakeQueue.Clear();
            foreach (Component c in queue)
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed && b.gameObject.InScene && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    // Awake is called alone here, with no OnEnable after it, unlike Unity, which
                    // calls OnEnable on an enabled behaviour right after its Awake.
                    Call(b, "Awake");
                }
        }

        internal static void AwakeHierarchy(GameObject go)
        {
            if (!go.InScene) return;
            foreach (Component c in go.components) if (c is MonoBehaviour b && !b.awoken) awakeQueue.Add(b);
            foreach (Transform child in go.transform.children) if (child.gameObject.active) AwakeHierarchy(child.gameObject);
            if (holdAwake == 0) FlushAwake();
        }

        // ---- Instantiate: copies the hierarchy and the fields Unity serializes ----

        internal static T Clone<T>(T original, Vector3 position, Quaternion rotation, bool place) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("Only game objects and components can be instantiated here.");
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            holdAwake++;
            GameObject copy;
            try
            {
                copy = CopyObject(source, map, pairs);
                copy.name = source.name + "(Clone)";
                copy.transform.localPosition = place ? position : source.transform.position;
                copy.transform.localRotation = place ? rotation : source.transform.rotation;
                foreach (var (from, to) in pairs) CopyFields(from, to, from.GetType(), map);
            }
            finally { holdAwake--; }
            if (holdAwake == 0) FlushAwake();
            return (T)map[original];
        }

        static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.Attach(copy);
                copy.components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
                ComponentAdded(n);
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyObject(child.gameObject, map, pairs);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Any | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute));
                    if (serialized && Serializable(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return t.Assembly == typeof(Engine).Assembly;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CopyValue(item, map));
                    return copy;
            }
            Type t = value.GetType();
            if (t.IsValueType || t == typeof(string)) return value;
            object deep = RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, deep, t, map);
            return deep;
        }

        // ---- destruction ----

        static void DestroyPending()
        {
            var pending = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object o in pending) DestroyNow(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                go.transform.parent?.children.Remove(go.transform);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour b) behaviours.Remove(b);
                if (c is Collider col) colliders.Remove(col);
            }
            // Destruction sends no message here; Unity calls OnDisable and OnDestroy on a
            // behaviour as it is destroyed.
            o.destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more = false;
            Guard(() => more = co.routine.MoveNext());
            if (!more) { co.done = true; return; }
            // Any yielded value other than WaitForSeconds and WaitForEndOfFrame, a Coroutine
            // included, only waits for the next frame here; Unity waits for a yielded Coroutine to
            // finish.
            co.wait = co.routine.Current;
            co.yieldFrame = Time.frameCount;
            co.yieldedAtEndOfFrame = inEndOfFrame;
            if (co.wait is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; }
                else if (co.wait is WaitForEndOfFrame)
                {
                    if (endOfFrame && (co.yieldFrame < Time.frameCount || !co.yieldedAtEndOfFrame)) Advance(co);
                }
                else if (!endOfFrame && co.yieldFrame < Time.frameCount && (!(co.wait is WaitForSeconds) || Time.time >= co.resumeAt))
                    Advance(co);
                if (co.done) coroutines.Remove(co);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1f;
        internal static void Reset() { deltaTime = 0; time = 0; frameCount = 0; timeScale = 1f; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute { }
}
