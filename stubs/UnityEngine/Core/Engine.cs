// Stand-in for the Unity engine: the scene, Unity's lifecycle order, the frame loop, coroutines,
// deferred Destroy and level loading. The host drives it through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly HashSet<Behaviour> awoken = new HashSet<Behaviour>();
        static readonly HashSet<Behaviour> enabledCalled = new HashSet<Behaviour>();
        static readonly HashSet<Behaviour> started = new HashSet<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<object, Action> levels = new Dictionary<object, Action>();
        internal static readonly List<Action> endOfFrame = new List<Action>();
        // Unity's Script Execution Order: lower runs first, 0 for scripts not listed.
        internal static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();

        static int Order(Behaviour b)
        {
            for (Type t = b.GetType(); t != null; t = t.BaseType)
                if (executionOrder.TryGetValue(t, out int o)) return o;
            return 0;
        }

        internal static void Reset()
        {
            foreach (GameObject g in roots.ToArray())
                foreach (GameObject d in Descendants(g, true).ToArray())
                {
                    d.destroyed = true;
                    foreach (Component c in d.components) c.destroyed = true;
                }
            roots.Clear();
            awoken.Clear();
            enabledCalled.Clear();
            started.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingLoads.Clear();
            levels.Clear();
            endOfFrame.Clear();
            executionOrder.Clear();
            loading = 0;
        }

        internal static bool ActiveChain(GameObject g)
        {
            for (Transform t = g.transform; t != null; t = t.parentInternal)
                if (!t.gameObject.activeSelf) return false;
            return true;
        }

        internal static IEnumerable<GameObject> Descendants(GameObject g, bool includeInactive)
        {
            if (g.destroyed || (!includeInactive && !ActiveChain(g))) yield break;
            yield return g;
            foreach (Transform c in g.transform.children.ToArray())
                foreach (GameObject d in Descendants(c.gameObject, includeInactive))
                    yield return d;
        }

        static IEnumerable<Behaviour> SceneBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject g in Descendants(root, false))
                    if (g.activeInHierarchy)
                        foreach (Component c in g.components)
                            if (c is Behaviour b && !b.destroyed) list.Add(b);
            return list.OrderBy(Order).ToList();
        }

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsGenericMethod && !x.IsAbstract);
            methods[(type, name)] = m;
            return m;
        }

        internal static object Call(Component c, string name, params object[] args)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return null;
            object[] a = m.GetParameters().Length == 0 ? null : args;
            object r;
            try { r = m.Invoke(c, a); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            if (r is IEnumerator routine && c is MonoBehaviour mb && !c.destroyed) mb.StartCoroutine(routine);
            return r;
        }

        // Sends a message to the enabled scripts on one object, as Unity's SendMessage does.
        internal static void Send(GameObject g, string name, params object[] args)
        {
            if (g == null || !g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray())
                if (c is Behaviour b && !b.destroyed && b.enabled && awoken.Contains(b)) Call(b, name, args);
        }

        internal static void Broadcast(string name, params object[] args)
        {
            foreach (Behaviour b in SceneBehaviours().ToArray())
                if (b.enabled && !b.destroyed && awoken.Contains(b)) Call(b, name, args);
        }

        // Awake (once) then OnEnable, component by component, for everything now active.
        static void Wake(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (awoken.Add(b)) Call(b, "Awake");
            if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && enabledCalled.Add(b)) Call(b, "OnEnable");
        }

        static void Sleep(Behaviour b)
        {
            if (enabledCalled.Remove(b)) Call(b, "OnDisable");
        }

        // While a scene loads, Awake waits until every object of the scene exists, as in Unity.
        static int loading;

        internal static void Load(Action build)
        {
            loading++;
            try { build(); }
            finally { loading--; }
            if (loading == 0)
                foreach (Behaviour b in SceneBehaviours()) Wake(b);
        }

        internal static void ComponentAdded(Component c)
        {
            if (loading > 0) return;
            if (c is Behaviour b && c.gameObject.activeInHierarchy) Wake(b);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (loading > 0 || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else Sleep(b);
        }

        internal static void ActivationChanged(GameObject g, bool wasActive)
        {
            if (loading > 0) return;
            bool now = g.activeInHierarchy;
            if (now == wasActive) return;
            List<Behaviour> list = Descendants(g, true).SelectMany(o => o.components.OfType<Behaviour>()).OrderBy(Order).ToList();
            foreach (Behaviour b in list)
            {
                if (now) Wake(b);
                else if (!b.gameObject.activeInHierarchy)
                {
                    Sleep(b);
                    StopCoroutines(b);
                }
            }
        }

        internal static void QueueDestroy(Object o)
        {
            if (!destroyQueue.Contains(o)) destroyQueue.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject g)
            {
                foreach (Transform c in g.transform.children.ToArray()) DestroyNow(c.gameObject);
                foreach (Component c in g.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                Transform t = g.transform;
                if (t.parentInternal != null)
                {
                    Transform p = t.parentInternal;
                    p.children.Remove(t);
                    t.parentInternal = null;
                    Send(p.gameObject, "OnTransformChildrenChanged");
                }
                roots.Remove(g);
                t.destroyed = true;
                g.destroyed = true;
            }
            else if (o is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b)
                {
                    if (b.gameObject.activeInHierarchy) Sleep(b);
                    StopCoroutines(b);
                    if (awoken.Remove(b)) Call(b, "OnDestroy");
                    enabledCalled.Remove(b);
                    started.Remove(b);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(x => x.owner == owner).ToArray()) Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.finished = true;
            coroutines.Remove(co);
            foreach (Coroutine waiting in coroutines.Where(x => x.waitingOn == co).ToArray())
            {
                waiting.waitingOn = null;
                Advance(waiting);
            }
        }

        static void Advance(Coroutine co)
        {
            if (co.finished) return;
            if (!co.routine.MoveNext()) { Finish(co); return; }
            object y = co.routine.Current;
            co.frame = Time.frameCount;
            if (y is IEnumerator nested) y = co.owner.StartCoroutine(nested);
            co.waitingOn = y;
            if (y is Coroutine c && c.finished) { co.waitingOn = null; Advance(co); }
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.finished && coroutines.Contains(co) && ready(co))
                {
                    co.waitingOn = null;
                    Advance(co);
                }
        }

        internal static AsyncOperation LoadLevel(object level, bool additive)
        {
            AsyncOperation op = new AsyncOperation();
            op.complete = () =>
            {
                if (!additive)
                    foreach (GameObject g in roots.ToArray())
                        if (!g.keepOnLoad) DestroyNow(g);
                if (levels.TryGetValue(level, out Action build)) Load(build);
                else Debug.LogError("Level '" + level + "' couldn't be loaded because it has not been added to the build settings.");
                op.isDone = true;
            };
            pendingLoads.Add(op);
            return op;
        }

        internal static void Step(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            foreach (AsyncOperation op in pendingLoads.ToArray())
            {
                pendingLoads.Remove(op);
                op.complete();
            }
            foreach (Behaviour b in SceneBehaviours().ToArray())
                if (b.enabled && awoken.Contains(b)) Call(b, "FixedUpdate");
            Resume(co => co.waitingOn is WaitForFixedUpdate);
            foreach (Behaviour b in SceneBehaviours().ToArray())
                if (b.enabled && awoken.Contains(b) && !b.destroyed && started.Add(b))
                {
                    // Unity tells each script the application is not paused as it starts.
                    Call(b, "OnApplicationPause", false);
                    if (!b.destroyed) Call(b, "Start");
                }
            foreach (Behaviour b in SceneBehaviours().ToArray())
                if (b.enabled && started.Contains(b) && !b.destroyed) Call(b, "Update");
            Resume(co => co.frame < Time.frameCount && (co.waitingOn == null || (co.waitingOn is AsyncOperation op && op.isDone) || !(co.waitingOn is YieldInstruction)));
            foreach (Behaviour b in SceneBehaviours().ToArray())
                if (b.enabled && !b.destroyed && b is IFrameStep s) s.FrameStep();
            foreach (Behaviour b in SceneBehaviours().ToArray())
                if (b.enabled && started.Contains(b) && !b.destroyed) Call(b, "LateUpdate");
            EndOfFrame();
            Resume(co => co.waitingOn is WaitForEndOfFrame);
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            Input.EndFrame();
        }

        // The canvas update: layout rebuilds and graphic rebuilds queued during the frame.
        internal static void EndOfFrame()
        {
            for (int guard = 0; endOfFrame.Count > 0 && guard < 10; guard++)
            {
                Action[] work = endOfFrame.ToArray();
                endOfFrame.Clear();
                foreach (Action a in work) a();
            }
        }
    }

    // Engine components that advance with time (Animation, AudioSource) implement this.
    internal interface IFrameStep
    {
        void FrameStep();
    }
}
