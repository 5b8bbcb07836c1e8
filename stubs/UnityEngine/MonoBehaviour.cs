// Stands in for Unity's MonoBehaviour and the player loop: messages by name, Invoke and coroutines.
// Scene (internal) keeps the objects; Host is the frame driver that the example host and the tests
// call, and is not a Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        static long created;
        internal readonly long order = ++created;
        internal bool awakened;
        internal bool started;

        internal class Pending { public string method; public float due; public float repeat; }
        internal class Routine { public string method; public IEnumerator body; public object wait; public float until; }
        internal readonly List<Pending> invokes = new List<Pending>();
        internal readonly List<Routine> routines = new List<Routine>();

        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { invokes.Add(new Pending { method = methodName, due = Time.time + time, repeat = -1 }); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new Pending { method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke() { invokes.Clear(); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(p => p.method == methodName); }

        public Coroutine StartCoroutine(string methodName)
        {
            return Begin(methodName, (IEnumerator)Scene.Method(GetType(), methodName, 0).Invoke(this, null));
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Begin(null, routine); }

        public void StopCoroutine(string methodName) { routines.RemoveAll(r => r.method == methodName); }

        Coroutine Begin(string methodName, IEnumerator body)
        {
            var routine = new Routine { method = methodName, body = body };
            routines.Add(routine);
            Scene.Step(this, routine);
            return new Coroutine();
        }
    }

    public sealed class Coroutine { }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>The scene's objects and the message plumbing behind them.</summary>
    internal static class Scene
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool loading;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        internal static List<GameObject> AllObjects() { return roots.ToList().SelectMany(Tree).ToList(); }
        internal static IEnumerable<GameObject> ActiveObjects() { return AllObjects().Where(g => g.activeInHierarchy); }
        internal static IEnumerable<MonoBehaviour> Behaviours() { return ActiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }

        /// <summary>A method of the message's name, own or inherited, any visibility, preferring args parameters.</summary>
        internal static MethodInfo Method(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToList();
                found = all.FirstOrDefault(m => m.GetParameters().Length == args) ?? all.FirstOrDefault();
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls the named method with the argument, dropped for a method without parameters.</summary>
        internal static bool Call(Component c, string name, object arg, bool withArg = false)
        {
            MethodInfo m = Method(c.GetType(), name, withArg ? 1 : 0);
            if (m == null) return false;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static bool Send(GameObject go, string name, object arg, bool withArg)
        {
            bool received = false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                received |= Call(mb, name, arg, withArg);
            return received;
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || !c.gameObject.activeInHierarchy) return;
            if (!mb.awakened)
            {
                mb.awakened = true;
                Call(mb, "Awake", null);
            }
            if (mb.isEnabled && c.gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
        }

        internal static void ActivateTree(GameObject go)
        {
            foreach (GameObject g in Tree(go).ToList())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToList()) Wake(c);
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                mb.routines.Clear();
                if (mb.awakened && mb.isEnabled) Call(mb, "OnDisable", null);
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.selfActive) DeactivateTree(child.gameObject);
        }

        /// <summary>Runs a coroutine up to its next yield and records what it waits for.</summary>
        internal static void Step(MonoBehaviour owner, MonoBehaviour.Routine routine)
        {
            bool more;
            try
            {
                more = routine.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                owner.routines.Remove(routine);
                return;
            }
            routine.wait = routine.body.Current;
            if (routine.wait is WaitForSeconds w) routine.until = Time.time + w.seconds;
        }

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            copy.selfActive = source.selfActive;
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
                map[c] = copy.AddInternal((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in source.transform.children.ToList())
                Clone(child.gameObject, copy.transform, map);
            if (parent == null)
                foreach (var pair in map.ToList())
                    if (pair.Key is Component original && !(original is Transform)) CopyFields(original, (Component)pair.Value, map);
            foreach (Behaviour b in source.components.OfType<Behaviour>()) ((Behaviour)map[b]).isEnabled = b.isEnabled;
            return copy;
        }

        // Like Unity's serialisation: a script's public fields, an engine component's data fields.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            // Only a script's public fields are copied. A private field marked SerializeField
            // keeps the new instance's initial value, and a public field marked NonSerialized is
            // still copied, both unlike Unity's Instantiate. A field holding a Serializable class
            // instance or a Dictionary is shared by reference. Unity deep-copies the former and
            // leaves the latter as the new instance initialised it.
            bool engine = from.GetType().Assembly == typeof(Scene).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (engine ? BindingFlags.NonPublic : 0);
                foreach (FieldInfo f in t.GetFields(flags))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }

    /// <summary>
    /// The frame driver for the host program and the tests; not a Unity API. Unity's player loop
    /// does this work in a real build.
    /// </summary>
    public static class Host
    {
        static readonly List<Touch> touches = new List<Touch>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        internal static IList<Touch> Touches { get { return touches; } }
        internal static bool KeyDown(KeyCode key) { return keysDown.Contains(key); }
        internal static DeviceOrientation orientation = DeviceOrientation.Portrait;

        /// <summary>True once the game has called Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Builds a scene: objects made inside build wake (Awake, OnEnable) only when it returns.</summary>
        public static void Load(Action build)
        {
            Scene.loading = true;
            try { build(); }
            finally { Scene.loading = false; }
            foreach (GameObject root in Scene.roots.ToList()) Scene.ActivateTree(root);
        }

        /// <summary>Holds one finger at a screen position, or lifts it when null.</summary>
        public static void SetTouch(Vector2? position)
        {
            touches.Clear();
            if (position.HasValue) touches.Add(new Touch { position = position.Value });
        }

        /// <summary>Presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        public static void SetOrientation(DeviceOrientation value) { orientation = value; }

        /// <summary>Runs one frame of the given length: Start, Update, coroutines, invokes, LateUpdate, triggers, end of frame.</summary>
        public static void Frame(float seconds)
        {
            Time.Advance(seconds);
            // Scripts start in the order they were made.
            foreach (MonoBehaviour mb in Scene.Behaviours().OrderBy(b => b.order))
                if (mb.isActiveAndEnabled && !mb.started)
                {
                    mb.started = true;
                    Scene.Call(mb, "Start", null);
                }
            foreach (MonoBehaviour mb in Scene.Behaviours())
                if (mb.isActiveAndEnabled && mb.started) Scene.Call(mb, "Update", null);
            Resume(false);
            foreach (MonoBehaviour mb in Scene.AllObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                foreach (var p in mb.invokes.ToList())
                    // A repeat shorter than the frame runs as many times as it came round.
                    while (p.due <= Time.time && mb.invokes.Contains(p))
                    {
                        if (p.repeat > 0) p.due += p.repeat;
                        else mb.invokes.Remove(p);
                        Scene.Call(mb, p.method, null);
                    }
            foreach (MonoBehaviour mb in Scene.Behaviours())
                if (mb.isActiveAndEnabled && mb.started) Scene.Call(mb, "LateUpdate", null);
            // Triggers are checked once a frame after LateUpdate, and no FixedUpdate message is
            // sent. Unity runs its physics step, trigger messages included, in the fixed-step loop
            // before Update.
            Physics.CheckTriggers();
            Resume(true);
            keysDown.Clear();
        }

        /// <summary>Runs frames at 60 per second for the given time, paced by the clock when realTime.</summary>
        public static void Wait(float seconds, bool realTime = false)
        {
            for (float t = 0; t < seconds - 0.0001f; t += 1f / 60)
            {
                Frame(1f / 60);
                if (realTime) System.Threading.Thread.Sleep(16);
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in Scene.Behaviours())
                foreach (var r in mb.routines.ToList())
                {
                    // Any other yielded value resumes the routine on the next frame without being
                    // run or awaited. This includes a Coroutine or a nested IEnumerator. Unity
                    // instead waits for a yielded Coroutine to finish and runs a yielded
                    // IEnumerator as a nested coroutine.
                    bool ready = endOfFrame ? r.wait is WaitForEndOfFrame
                        : r.wait is WaitForSeconds ? Time.time >= r.until
                        : r.wait is WWW www ? www.isDone
                        : !(r.wait is WaitForEndOfFrame);
                    if (ready && mb.routines.Contains(r)) Scene.Step(mb, r);
                }
        }

        /// <summary>Sends a message to every active script, as the player does for pause and quit.</summary>
        public static void Broadcast(string message, object arg = null)
        {
            foreach (MonoBehaviour mb in Scene.Behaviours()) Scene.Call(mb, message, arg, arg != null);
        }

        /// <summary>Destroys every object (OnDisable first) and resets time, input and the quit flag.</summary>
        public static void Clear()
        {
            foreach (GameObject root in Scene.roots.ToList())
                if (root.activeInHierarchy) Scene.DeactivateTree(root);
            foreach (GameObject go in Scene.AllObjects())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            Scene.roots.Clear();
            touches.Clear();
            keysDown.Clear();
            orientation = DeviceOrientation.Portrait;
            QuitRequested = false;
            Time.Reset();
        }
    }
}
