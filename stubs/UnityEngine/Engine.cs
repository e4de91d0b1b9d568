// Stand-in for the Unity engine: the player's frame loop, messages, coroutines, destroys and scene
// loads. The start (start/) drives it as Unity's player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs a one-thread imitation of Unity's player loop. It keeps a list of scene roots and a
    /// list of awakened behaviours. Each Step finishes any pending scene load, then sends Start,
    /// FixedUpdate and Update, advances coroutines, sends LateUpdate and carries out queued
    /// destroys. GameObject calls AddRoot, Wake and Sleep as objects enter the scene, change active
    /// state or are destroyed. Build holds back Awake and OnEnable until its outermost call
    /// returns, so objects made inside it wake together.
    /// </summary>
    public static class Engine
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();
        static int deferWake;
        static string pendingScene;
        static AsyncOperation pendingOp;

        /// <summary>Frames run so far.</summary>
        public static int frameCount;

        /// <summary>The host adds what a loaded scene holds; called with the scene name before sceneLoaded.</summary>
        public static Action<string> BuildScene;

        #region Scene objects
        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go))
                roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
            go.rootInScene = false;
        }

        internal static List<GameObject> Roots()
        {
            return new List<GameObject>(roots);
        }

        /// <summary>Every object in the scene, depth first, roots in order.</summary>
        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (GameObject root in Roots())
                foreach (GameObject go in Walk(root))
                    yield return go;
        }

        static IEnumerable<GameObject> Walk(GameObject go)
        {
            if (go.destroyed)
                yield break;
            yield return go;
            for (int i = 0; i < go.transform.childCount; i++)
                foreach (GameObject c in Walk(go.transform.GetChild(i).gameObject))
                    yield return c;
        }

        /// <summary>Builds a scene: objects made inside wake only once the outermost call ends.</summary>
        public static void Build(Action build)
        {
            deferWake++;
            try
            {
                build();
            }
            finally
            {
                deferWake--;
            }
            if (deferWake == 0)
                foreach (GameObject root in Roots())
                    Wake(root);
        }

        /// <summary>Drops the scene and every pending routine, as a fresh player start.</summary>
        public static void Reset()
        {
            foreach (GameObject root in Roots())
                root.DestroyNow();
            roots.Clear();
            behaviours.Clear();
            routines.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            pendingOp = null;
            frameCount = 0;
            Time.Reset();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
        }
        #endregion

        #region Messages
        internal static MethodInfo FindMessage(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            MethodInfo m;
            if (messageCache.TryGetValue(key, out m))
                return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length == args)
                    {
                        m = mi;
                        break;
                    }
                }
                if (m != null)
                    break;
            }
            messageCache[key] = m;
            return m;
        }

        /// <summary>Calls a Unity message on a behaviour if it has one; an exception is logged.</summary>
        public static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = FindMessage(mb.GetType(), message, args.Length);
            if (m == null)
                return;
            try
            {
                object r = m.Invoke(mb, args);
                if (r is IEnumerator)
                    StartCoroutine(mb, (IEnumerator)r);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        public static void LogException(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
            Console.WriteLine(e.StackTrace);
        }

        /// <summary>Runs a callback as Unity runs one from the loop: an exception is logged and the game goes on.</summary>
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        /// <summary>Every behaviour of an object now active in the scene: Awake once, then OnEnable.</summary>
        internal static void Wake(GameObject go)
        {
            if (deferWake > 0 || go.destroyed || !go.activeInHierarchy || !go.InScene)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                    return;
                WakeComponent(c);
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                if (!go.activeInHierarchy)
                    return;
                Wake(go.transform.GetChild(i).gameObject);
            }
        }

        internal static void WakeComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (deferWake > 0 || mb == null || mb.destroyed)
                return;
            if (!mb.awakened)
            {
                mb.awakened = true;
                behaviours.Add(mb);
                Send(mb, "Awake");
            }
            if (mb.enabledField && !mb.enableCalled && mb.gameObject.activeInHierarchy)
            {
                mb.enableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        /// <summary>An object left the active scene: OnDisable, and its coroutines stop.</summary>
        internal static void Sleep(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Disable(mb);
                    StopCoroutines(mb);
                }
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (child.activeSelf)
                    Sleep(child);
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enableCalled)
                return;
            mb.enableCalled = false;
            Send(mb, "OnDisable");
        }

        /// <summary>Sends a message to every active behaviour, as Unity does for application events.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled && mb.gameObject.InScene)
                    Send(mb, message, args);
        }
        #endregion

        #region Frame loop
        /// <summary>One frame: pending scene load, Start, FixedUpdate, Update, coroutines, LateUpdate, destroys.</summary>
        public static void Step()
        {
            frameCount++;
            Time.Advance();
            if (pendingScene != null)
                FinishSceneLoad();

            foreach (MonoBehaviour mb in Live())
            {
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            // FixedUpdate runs exactly once per Step here. Unity runs it zero or more times a
            // frame, on its own fixed timestep.
            foreach (MonoBehaviour mb in Live())
                if (mb.started && Runs(mb))
                    Send(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in Live())
                if (mb.started && Runs(mb))
                    Send(mb, "Update");
            RunCoroutines();
            foreach (MonoBehaviour mb in Live())
                if (mb.started && Runs(mb))
                    Send(mb, "LateUpdate");
            Input.EndFrame();
            FlushDestroys();
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / Time.FrameTime - 0.0001f);
            for (int i = 0; i < frames; i++)
                Step();
        }

        static List<MonoBehaviour> Live()
        {
            behaviours.RemoveAll(b => b.destroyed);
            return new List<MonoBehaviour>(behaviours);
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabledField && mb.gameObject.activeInHierarchy && mb.gameObject.InScene;
        }

        internal static void QueueDestroy(Object obj)
        {
            destroyQueue.Add(obj);
        }

        static void FlushDestroys()
        {
            List<Object> due = new List<Object>(destroyQueue);
            destroyQueue.Clear();
            foreach (Object o in due)
                Guard(() => o.DestroyNow());
        }
        #endregion

        #region Scenes
        internal static AsyncOperation LoadScene(string name)
        {
            pendingScene = name;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }

        static void FinishSceneLoad()
        {
            string name = pendingScene;
            AsyncOperation op = pendingOp;
            pendingScene = null;
            pendingOp = null;
            foreach (GameObject root in Roots())
                if (!root.keepOnLoad)
                    Guard(() => root.DestroyNow());
            if (BuildScene != null)
                Build(() => BuildScene(name));
            SceneManagement.SceneManager.FireLoaded(name);
            op.Complete();
        }
        #endregion

        #region Coroutines
        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public IEnumerator top;
            public Coroutine handle;
            public object wait;
            public float until;
            public int frame;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Routine r = new Routine { owner = mb, top = routine, handle = new Coroutine() };
            r.stack.Push(routine);
            routines.Add(r);
            Advance(r);
            return r.handle;
        }

        internal static void StopCoroutine(MonoBehaviour mb, IEnumerator routine, Coroutine handle)
        {
            foreach (Routine r in routines.FindAll(x => x.owner == (object)mb && (x.top == routine || x.handle == handle && handle != null)))
                End(r);
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Routine r in routines.FindAll(x => ReferenceEquals(x.owner, mb)))
                End(r);
        }

        static void End(Routine r)
        {
            routines.Remove(r);
            r.handle.done = true;
        }

        static bool Ready(Routine r)
        {
            if (r.frame >= frameCount)
                return false;
            if (r.wait is WaitForSeconds)
                return Time.time + 0.0001f >= r.until;
            if (r.wait is AsyncOperation)
                return ((AsyncOperation)r.wait).isDone;
            if (r.wait is Coroutine)
                return ((Coroutine)r.wait).done;
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                // A routine whose owner has enabled set to false is paused here until the owner is
                // enabled again. In Unity, disabling a behaviour leaves its coroutines running;
                // only deactivating or destroying the object stops them.
                if (!routines.Contains(r) || r.owner.destroyed || !r.owner.enabledField || !r.owner.gameObject.activeInHierarchy)
                    continue;
                if (Ready(r))
                    Advance(r);
            }
        }

        /// <summary>Runs a routine up to its next yield; a yielded IEnumerator runs nested at once.</summary>
        static void Advance(Routine r)
        {
            while (true)
            {
                IEnumerator e = r.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    LogException(ex);
                    End(r);
                    return;
                }
                if (!routines.Contains(r))
                    return;
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0)
                    {
                        End(r);
                        return;
                    }
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator)
                {
                    r.stack.Push((IEnumerator)y);
                    continue;
                }
                r.wait = y;
                r.frame = frameCount;
                if (y is WaitForSeconds)
                    r.until = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }
        #endregion
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool mDone;

        public bool isDone { get { return mDone; } }

        internal void Complete()
        {
            mDone = true;
        }
    }
}
