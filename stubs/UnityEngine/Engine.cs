// Stand-in for the Unity engine's player loop (UnityEngine): life cycle of scripts (Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable, OnDestroy found by name), coroutines, deferred Destroy and
// scene loading. The host (EngineHost) drives it one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Scene roots and live scripts are kept in static lists, and life cycle methods are found by
    /// name through reflection and cached per type. Each Frame runs the queued Later actions,
    /// pending Starts, the trigger step, OnMouseOver, Update, the coroutines that are ready, and
    /// LateUpdate. After that come the destroys that are due and any pending scene load. Build
    /// raises the building counter so that nothing is woken until the builder returns, then wakes
    /// every root tree, as happens when a scene loads.
    /// </summary>
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float waitUntil;
        internal int lastFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Waits while keepWaiting; a coroutine runs it as a nested routine.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal volatile bool m_done;
        public bool isDone => m_done;
        /// <summary>
        /// Progress jumps straight from 0 to 1 here, whereas Unity reports values in between while
        /// the operation runs.
        /// </summary>
        public float progress => m_done ? 1f : 0f;
    }

    internal static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> magic = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static int building;
        static readonly List<Action> later = new List<Action>();

        /// <summary>Runs the action at the start of the next frame (store and scene callbacks).</summary>
        internal static void Later(Action action) { lock (later) later.Add(action); }

        // ---- magic methods ----
        internal static MethodInfo Magic(Type type, string name)
        {
            if (!magic.TryGetValue(type, out var byName)) magic[type] = byName = new Dictionary<string, MethodInfo>();
            if (byName.TryGetValue(name, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0 && !x.IsGenericMethod);
            return byName[name] = m;
        }

        /// <summary>Calls a script's method by name; an exception is logged and play goes on.</summary>
        internal static void CallMagic(MonoBehaviour mb, string name)
        {
            MethodInfo m = Magic(mb.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(mb, null);
                // Any magic method that returns an IEnumerator is run as a coroutine here, Update
                // and Awake included, whereas Unity accepts a coroutine for Start but logs an
                // error for Update and does not run it.
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        // ---- life cycle ----
        static bool InPrefab(GameObject go)
        {
            Transform t = go.transform;
            while (t.m_parent != null) t = t.m_parent;
            return t.gameObject.isPrefab;
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                Wake(mb);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            GameObject go = mb.m_gameObject;
            if (building > 0 || mb.m_destroyed || !go.activeInHierarchy || InPrefab(go)) return;
            if (!mb.m_awoken) { mb.m_awoken = true; CallMagic(mb, "Awake"); }
            if (!mb.m_destroyed && mb.m_enabled && !mb.m_enableCalled && go.activeInHierarchy)
            {
                mb.m_enableCalled = true;
                CallMagic(mb, "OnEnable");
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (go == null || building > 0 || !go.activeInHierarchy || InPrefab(go)) return;
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb) Wake(mb);
            foreach (Transform child in go.transform.m_children.ToList())
                if (!child.m_destroyed) ActivateTree(child.gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb) Disable(mb);
            foreach (Transform child in go.transform.m_children.ToList())
                if (child.gameObject.m_active) DeactivateTree(child.gameObject);
        }

        static void Disable(MonoBehaviour mb)
        {
            StopCoroutine(mb, c => true);
            if (!mb.m_enableCalled) return;
            mb.m_enableCalled = false;
            CallMagic(mb, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!wasActive && now) ActivateTree(go);
            else if (wasActive && !now) DeactivateTree(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.m_awoken || !mb.m_gameObject.activeInHierarchy) return;
            if (mb.m_enabled) Wake(mb);
            else if (mb.m_enableCalled) { mb.m_enableCalled = false; CallMagic(mb, "OnDisable"); }
        }

        internal static RectTransform MakeRect(GameObject go)
        {
            Transform old = go.transform;
            var r = new RectTransform { m_gameObject = go, m_parent = old.m_parent, m_localPosition = old.m_localPosition, localScale = old.localScale };
            r.m_children.AddRange(old.m_children);
            foreach (Transform c in r.m_children) c.m_parent = r;
            var siblings = old.m_parent != null ? old.m_parent.m_children : roots;
            siblings[siblings.IndexOf(old)] = r;
            go.components[0] = r;
            old.m_destroyed = true;
            return r;
        }

        // ---- destroying ----
        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                DestroyTree(go);
                Transform t = go.transform;
                if (t.m_parent != null) t.m_parent.m_children.Remove(t); else roots.Remove(t);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.m_awoken) CallMagic(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.m_gameObject.components.Remove(c);
                c.m_destroyed = true;
            }
            else obj.m_destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_children.ToList()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToList())
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutine(mb, x => true);
                    if (mb.m_awoken) CallMagic(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.m_destroyed = true;
            }
            go.m_destroyed = true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine };
            c.stack.Push(routine);
            mb.m_coroutines.Add(c);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in mb.m_coroutines.Where(which).ToList()) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.owner.m_coroutines.Remove(c);
            coroutines.Remove(c);
        }

        static void Step(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            c.wait = null;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) Finish(c);
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                if (y is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.waitUntil;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        // ---- the frame ----
        static bool Runs(MonoBehaviour mb) => !mb.m_destroyed && mb.m_awoken && mb.isActiveAndEnabled;

        internal static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            List<Action> now;
            lock (later) { now = later.ToList(); later.Clear(); }
            foreach (Action a in now)
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            RunPendingStarts();
            // One trigger pass runs per rendered frame here, and FixedUpdate is never called,
            // whereas Unity steps physics at a fixed rate, which can be zero or several times in a
            // frame, and calls FixedUpdate on each step.
            Triggers();
            if (mouseOver != null && mouseOver.activeInHierarchy && mouseOver.GetComponent<Collider>() != null)
                foreach (MonoBehaviour mb in mouseOver.GetComponents<MonoBehaviour>().Where(Runs).ToList()) CallMagic(mb, "OnMouseOver");
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (Runs(mb) && mb.m_started) CallMagic(mb, "Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.lastFrame != Time.frameCount && Ready(c)) Step(c);
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (Runs(mb) && mb.m_started) CallMagic(mb, "LateUpdate");
            EndOfFrame();
        }

        /// <summary>Start of each running script that has not had it yet (before its first Update, and
        /// before the event system hands on input, as in the engine).</summary>
        internal static void RunPendingStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (Runs(mb) && !mb.m_started) { mb.m_started = true; CallMagic(mb, "Start"); }
        }

        /// <summary>The object the pointer is over (EngineHost.Hover); its scripts get OnMouseOver each frame while it has a collider.</summary>
        internal static GameObject mouseOver;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>The physics step: each collider overlapping another sends its object's scripts
        /// OnTriggerEnter(other) on the first frame, OnTriggerStay(other) on the next ones.</summary>
        static void Triggers()
        {
            // Any two overlapping colliders count here, with no trigger flag or Rigidbody needed,
            // and no OnTriggerExit is ever sent, whereas Unity requires a trigger collider and a
            // Rigidbody and sends OnTriggerExit when the contact ends.
            List<Collider> all = FindObjects(typeof(Collider)).Cast<Collider>().ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in all)
                foreach (Collider b in all)
                    if (a != b && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius && now.Add((a, b)))
                        foreach (MonoBehaviour mb in a.GetComponents<MonoBehaviour>().Where(Runs).ToList())
                            try { mb.GetType().GetMethod(touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Collider) }, null)?.Invoke(mb, new object[] { b }); }
                            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            touching = now;
        }

        internal static void EndOfFrame()
        {
            foreach (var d in toDestroy.ToList())
                if (d.Value <= Time.time) { toDestroy.Remove(d); DestroyNow(d.Key); }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadSceneNow(name);
            }
        }

        internal static void LoadSceneNow(string name)
        {
            foreach (Transform root in roots.ToList())
                if (!root.gameObject.dontDestroyOnLoad) DestroyNow(root.gameObject);
            // The old objects are destroyed and the active scene is set before the name is
            // checked, whereas Unity leaves the current scene in place when the name is not in the
            // build settings.
            SceneManager.active = new Scene(name);
            if (!scenes.TryGetValue(name, out Action builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Build(builder);
        }

        /// <summary>Runs a builder with the life cycle held, then wakes what it made (as a loaded scene).</summary>
        internal static void Build(Action builder)
        {
            building++;
            try { builder(); }
            finally { building--; }
            if (building == 0)
                foreach (Transform root in roots.ToList()) ActivateTree(root.gameObject);
        }

        internal static IEnumerable<Component> FindObjects(Type type)
        {
            var stack = new Stack<Transform>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.m_destroyed || !t.gameObject.m_active) continue;
                foreach (Component c in t.gameObject.Live(type).ToList()) yield return c;
                for (int i = t.m_children.Count - 1; i >= 0; i--) stack.Push(t.m_children[i]);
            }
        }

        internal static void Reset()
        {
            foreach (Transform root in roots.ToList()) DestroyNow(root.gameObject);
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); toDestroy.Clear(); scenes.Clear();
            lock (later) later.Clear();
            pendingScene = null; building = 0; mouseOver = null; touching.Clear();
            SceneManager.active = new Scene("");
        }
    }
}
