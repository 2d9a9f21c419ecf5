// The engine's own loop, driven by the console host: scenes, frames, the script lifecycle, coroutines,
// Invoke timers, delayed Destroys and input. Messages (Awake, Update, ...) are found by name, private or public.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 30f;

        public static bool QuitRequested;
        public static TextWriter Log = Console.Error;

        public static int CurrentScene { get; private set; } = -1;

        private sealed class Message
        {
            public MethodInfo method;
            public int parameters;
        }

        private sealed class Timer
        {
            public MonoBehaviour target;
            public Object victim;
            public string methodName;
            public double due;
        }

        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Collider2D> colliders = new List<Collider2D>();
        private static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Timer> invokes = new List<Timer>();
        private static readonly List<Timer> destroys = new List<Timer>();
        private static readonly Dictionary<(Type, string), Message> messages = new Dictionary<(Type, string), Message>();
        private static readonly List<Input.State> inputQueue = new List<Input.State>();
        private static bool loading;
        private static int pendingScene = -1;
        private static double clock;
        private static int frame;

        public static void RegisterScene(int index, Action build)
        {
            scenes[index] = build;
        }

        public static void LoadSceneNow(int index)
        {
            if (!scenes.TryGetValue(index, out Action build))
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded: it is not registered.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentTransform == null && !go.keptOnLoad)
                    DestroyObject(go);
            Compact();
            CurrentScene = index;
            loading = true;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            finally
            {
                loading = false;
            }
            MonoBehaviour[] built = pending.ToArray();
            pending.Clear();
            foreach (MonoBehaviour mb in built)
            {
                mb.pendingAwake = false;
                if (!mb.destroyed && mb.gameObject.activeInHierarchy)
                    Activate(mb);
            }
        }

        public static void RunFrame()
        {
            Compact();
            clock += FrameTime;
            frame++;
            // Every frame advances time by exactly FrameTime, and fixedTime is set equal to time.
            // In Unity, deltaTime follows real frame time and fixedTime moves in fixed physics
            // steps.
            Time.deltaTime = FrameTime;
            Time.time = (float)clock;
            Time.fixedTime = (float)clock;
            Input.current = inputQueue.Count > 0 ? inputQueue[0] : new Input.State { position = Input.current.position };
            if (inputQueue.Count > 0)
                inputQueue.RemoveAt(0);

            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
                if (!mb.started && mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Send(mb, "Start", null);
                }
            // RunFrame sends only Start and Update to scripts; unlike Unity, it sends no
            // FixedUpdate or LateUpdate.
            foreach (MonoBehaviour mb in all)
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    Send(mb, "Update", null);

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.waitingFor is Coroutine || c.yieldFrame >= frame)
                    continue;
                if (c.waitingFor is WaitForSeconds w && clock < c.yieldTime + w.seconds - 1e-6)
                    continue;
                if (c.waitingFor is CustomYieldInstruction custom && Keeps(c, custom))
                    continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);

            foreach (Timer t in invokes.ToArray())
                if (t.due <= clock + 1e-6)
                {
                    invokes.Remove(t);
                    // Send also calls a method of one parameter, handing it null. Unity's Invoke
                    // calls only parameterless methods and reports the others as not callable.
                    if (!t.target.destroyed && !Send(t.target, t.methodName, null))
                        Debug.LogError("Trying to Invoke method: " + t.target.GetType().Name + "." + t.methodName + " couldn't be called.");
                }
            foreach (Timer t in destroys.ToArray())
                if (t.due <= clock + 1e-6)
                {
                    destroys.Remove(t);
                    DestroyNow(t.victim);
                }

            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                LoadSceneNow(scene);
            }
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
                RunFrame();
        }

        public static void QueueTap(Vector2 screenPoint)
        {
            Vector3 p = screenPoint;
            inputQueue.Add(new Input.State { position = p, down = true, held = true });
            inputQueue.Add(new Input.State { position = p, up = true });
        }

        public static void QueueKey(KeyCode key)
        {
            if (inputQueue.Count == 0)
                inputQueue.Add(new Input.State { position = Input.current.position });
            inputQueue[0].keys.Add(key);
        }

        public static bool Click(Button b)
        {
            if (b == null || !b.interactable || !b.enabled || !b.gameObject.activeInHierarchy)
                return false;
            try
            {
                b.onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            return true;
        }

        public static void SetPaused(bool paused)
        {
            // As a phone does it: losing focus comes before the pause, and the resume before regaining focus.
            if (paused)
                SendToActive("OnApplicationFocus", false);
            SendToActive("OnApplicationPause", paused);
            if (!paused)
                SendToActive("OnApplicationFocus", true);
        }

        public static IEnumerable<GameObject> AllObjects()
        {
            return objects.FindAll(go => !go.destroyed);
        }

        private static void SendToActive(string methodName, object value)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    Send(mb, methodName, value);
        }

        private static void Compact()
        {
            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(mb => mb.destroyed);
            colliders.RemoveAll(c => c.destroyed);
        }

        // ---- objects and the lifecycle ----

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<Collider2D> Colliders()
        {
            return colliders;
        }

        internal static void ComponentAdded(Component c)
        {
            Track(c);
            Wake(c);
        }

        internal static void Track(Component c)
        {
            if (c is MonoBehaviour mb)
                behaviours.Add(mb);
            else if (c is Collider2D col)
                colliders.Add(col);
        }

        internal static void Wake(Component c)
        {
            if (c is MonoBehaviour mb && (loading || mb.gameObject.activeInHierarchy))
                Activate(mb);
        }

        internal static void RequestScene(int index)
        {
            pendingScene = index;
        }

        /// Runs a change of active flag or parent, then sends OnEnable/OnDisable where activeInHierarchy flipped.
        internal static void ChangeHierarchy(GameObject go, Action change)
        {
            bool was = go.activeInHierarchy;
            change();
            if (go.activeInHierarchy != was)
                Flipped(go, !was);
        }

        private static void Flipped(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    if (active)
                    {
                        if (go.activeInHierarchy)
                            Activate(mb);
                    }
                    else
                    {
                        Deactivate(mb);
                        StopCoroutines(mb);
                    }
                }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.owner.activeFlag)
                    Flipped(child.owner, active);
        }

        private static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed)
                return;
            if (!mb.awoken)
            {
                if (loading)
                {
                    if (!mb.pendingAwake)
                    {
                        mb.pendingAwake = true;
                        pending.Add(mb);
                    }
                    return;
                }
                mb.awoken = true;
                Send(mb, "Awake", null);
                if (mb.destroyed || !mb.gameObject.activeInHierarchy)
                    return;
            }
            if (mb.enabled && !mb.onEnableSent)
            {
                mb.onEnableSent = true;
                Send(mb, "OnEnable", null);
            }
        }

        private static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.onEnableSent)
                return;
            mb.onEnableSent = false;
            Send(mb, "OnDisable", null);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.owner == null || !mb.gameObject.activeInHierarchy)
                return;
            if (mb.enabled)
                Activate(mb);
            else
                Deactivate(mb);
        }

        internal static void QueueDestroy(Object victim, float delay)
        {
            destroys.Add(new Timer { victim = victim, due = clock + delay });
        }

        private static void DestroyNow(Object victim)
        {
            if (victim.destroyed)
                return;
            if (victim is GameObject go)
                DestroyObject(go);
            else if (victim is Transform)
                Debug.LogError("Destroying the transform component is not allowed.");
            else if (victim is Component c)
                DestroyComponent(c);
            else
                victim.DestroyNow();
        }

        private static void DestroyObject(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        Deactivate(mb);
                        StopCoroutines(mb);
                    }
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken)
                        Send(mb, "OnDestroy", null);
            go.transform.parentTransform?.children.Remove(go.transform);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                    c.DestroyNow();
                g.DestroyNow();
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb);
                StopCoroutines(mb);
                if (mb.awoken)
                    Send(mb, "OnDestroy", null);
            }
            c.owner.components.Remove(c);
            c.DestroyNow();
        }

        internal static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children)
                Collect(child.owner, tree);
        }

        // ---- messages ----

        /// Calls the named method (no parameter, or one that gets value) if the script has one; says whether it had.
        internal static bool Send(MonoBehaviour mb, string methodName, object value)
        {
            Type type = mb.GetType();
            if (!messages.TryGetValue((type, methodName), out Message m))
            {
                m = Find(type, methodName);
                messages[(type, methodName)] = m;
            }
            if (m == null)
                return false;
            try
            {
                object result = m.method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.parameters == 0 ? null : new[] { value }, null);
                if (result is IEnumerator routine)
                    StartCoroutine(mb, routine);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            return true;
        }

        private static Message Find(Type type, string methodName)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                Message found = null;
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    int count = method.GetParameters().Length;
                    if (method.Name == methodName && count <= 1 && (found == null || count < found.parameters))
                        found = new Message { method = method, parameters = count };
                }
                if (found != null)
                    return found;
            }
            return null;
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        /// Runs a coroutine to its next yield and notes what it waits for; a nested routine is started and waited for.
        private static void Step(Coroutine c)
        {
            while (!c.done)
            {
                object yielded;
                try
                {
                    if (!c.routine.MoveNext())
                    {
                        Finish(c);
                        return;
                    }
                    if (c.done)
                        return;
                    yielded = c.routine.Current;
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    Finish(c);
                    return;
                }
                if (yielded is IEnumerator nested && !(yielded is CustomYieldInstruction))
                    yielded = StartCoroutine(c.owner, nested);
                if (yielded is Coroutine child)
                {
                    if (child.done)
                        continue;
                    c.waitingFor = child;
                    child.waiters.Add(c);
                    return;
                }
                c.waitingFor = yielded;
                c.yieldFrame = frame;
                c.yieldTime = clock;
                return;
            }
        }

        /// A WaitUntil or WaitWhile is first asked on the frame after its yield, as in the engine.
        private static bool Keeps(Coroutine c, CustomYieldInstruction custom)
        {
            try
            {
                return custom.keepWaiting;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Finish(c);
                return true;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            foreach (Coroutine waiter in c.waiters.ToArray())
                if (!waiter.done && waiter.waitingFor == c)
                {
                    waiter.waitingFor = null;
                    Step(waiter);
                }
            c.waiters.Clear();
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)owner)
                    c.Stop();
        }

        internal static void AddInvoke(MonoBehaviour target, string methodName, float delay)
        {
            invokes.Add(new Timer { target = target, methodName = methodName, due = clock + delay });
        }
    }
}
