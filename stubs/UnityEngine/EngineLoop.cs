// Part of the Unity engine stand-in. EngineLoop and EngineInput (in Input.cs) are the stand-in's
// own driver, not Unity API: the start (play/) and the tests call them to run frames, build
// scenes and feed input. The rest of this file is the engine's frame loop: the lifecycle calls,
// coroutines, invokes, deferred destruction and scene loading. Time is kept here too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Game seconds per frame.</summary>
        public static float Step = 1f / 30f;

        /// <summary>Called with the scene name after the old scene's objects are gone; builds the new scene.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Set once Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Every URL given to Application.OpenURL.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>What Resources.Load returns for a path before looking for a file (the prefabs the start makes in code).</summary>
        public static readonly Dictionary<string, Object> Prefabs = new Dictionary<string, Object>();
        private static bool sQuitSent;
        /// <summary>The thread that drives the frames (Unity's main thread).</summary>
        internal static int sMainThread;

        internal static readonly List<GameObject> sObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> sInvokes = new List<InvokeEntry>();
        private static readonly List<Object> sDestroyQueue = new List<Object>();
        private static readonly Dictionary<Type, Hooks> sHooks = new Dictionary<Type, Hooks>();
        private static string sPendingScene;
        private static AsyncOperation sPendingOperation;

        private sealed class Hooks
        {
            public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, Focus, Pause, Quit;
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
            public float Repeat;
            public bool Done;
        }

        /// <summary>The objects of the scene and of DontDestroyOnLoad, placeholders included, prefabs not.</summary>
        public static IEnumerable<GameObject> AllObjects
        {
            get { return sObjects.Where(go => !go.mDestroyed && !go.transform.root.gameObject.mAsset).ToArray(); }
        }

        /// <summary>
        /// A prefab made in code: an object tree outside the scene. Its scripts do not run, Find does
        /// not see it and scene loads keep it; its clones (Instantiate) are ordinary scene objects.
        /// </summary>
        public static GameObject NewPrefab(string name)
        {
            return new GameObject(name, false) { mAsset = true, mDontDestroy = true };
        }

        /// <summary>Adds a component, fills its serialized defaults, runs setup, then Awake/OnEnable.</summary>
        public static T Add<T>(GameObject go, Action<T> setup) where T : Component
        {
            return (T)AddComponent(go, typeof(T), c => setup?.Invoke((T)c));
        }

        public static Component Add(GameObject go, Type type, Action<Component> setup)
        {
            return AddComponent(go, type, setup);
        }

        /// <summary>One frame: Start, FixedUpdate, Update, animation events, invokes, coroutines, LateUpdate, destruction, end-of-frame coroutines, scene load.</summary>
        public static void Frame()
        {
            sMainThread = Environment.CurrentManagedThreadId;
            EngineInput.BeginFrame();
            Time.Advance(Step);
            foreach (var mono in sBehaviours.ToArray())
            {
                if (Runs(mono) && !mono.mStarted)
                {
                    mono.mStarted = true;
                    var routine = Call(mono, HooksOf(mono).Start) as IEnumerator;
                    if (routine != null && Runs(mono))
                    {
                        StartCoroutine(mono, routine);
                    }
                }
            }
            // FixedUpdate runs exactly once per frame here, whatever Time.fixedDeltaTime is, while
            // Unity calls it zero or more times per frame so that it keeps pace with
            // fixedDeltaTime.
            CallAll(h => h.FixedUpdate);
            CallAll(h => h.Update);
            AI.NavMeshAgent.MoveAll(Time.deltaTime);
            Animator.SendEndEvents();
            RunInvokes();
            RunCoroutines(false);
            CallAll(h => h.LateUpdate);
            RunDestroyQueue();
            RunCoroutines(true);
            RunDestroyQueue();
            Compact();
            RunSceneLoad();
            if (QuitRequested && !sQuitSent)
            {
                sQuitSent = true;
                Quit();
            }
        }

        /// <summary>As many frames as cover that much game time.</summary>
        public static void Play(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Step - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>Pumps frames (about 5 ms of real time apart) until the condition holds or the real-time limit passes.</summary>
        public static bool WaitFor(Func<bool> condition, float realSeconds)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > realSeconds)
                {
                    return false;
                }
                Frame();
                System.Threading.Thread.Sleep(5);
            }
            return true;
        }

        public static void Focus(bool focus)
        {
            Broadcast(h => h.Focus, focus);
        }

        public static void Pause(bool pause)
        {
            Broadcast(h => h.Pause, pause);
        }

        /// <summary>The app closes: OnApplicationQuit, then every object is destroyed (OnDisable/OnDestroy).</summary>
        public static void Quit()
        {
            Broadcast(h => h.Quit, null);
            DestroyAll();
        }

        /// <summary>Destroys every object (with OnDisable/OnDestroy) and clears scene, time, input, pending loads and the PlayerPrefs cache.</summary>
        public static void Reset()
        {
            DestroyAll();
            sObjects.Clear();
            sBehaviours.Clear();
            sCoroutines.Clear();
            sInvokes.Clear();
            sDestroyQueue.Clear();
            sPendingScene = null;
            sPendingOperation = null;
            SceneManagement.SceneManager.sActiveScene = "";
            Time.Reset();
            EngineInput.Clear();
            PlayerPrefs.Unload();
            QualitySettings.sLevel = 2;
            Screen.width = 1080;
            Screen.height = 1920;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.ClearLogListeners();
            QuitRequested = false;
            sQuitSent = false;
            OpenedUrls.Clear();
        }

        /// <summary>Destroys every object, also those made by OnDestroy calls on the way.</summary>
        private static void DestroyAll()
        {
            for (int pass = 0; pass < 5; pass++)
            {
                var roots = sObjects.Where(go => !go.mDestroyed && go.transform.mParent == null).ToArray();
                if (roots.Length == 0)
                {
                    break;
                }
                foreach (var go in roots)
                {
                    DestroyGameObject(go);
                }
            }
            foreach (var go in sObjects)
            {
                go.mDestroyed = true;
                go.mComponents.ForEach(c => c.mDestroyed = true);
            }
            Compact();
        }

        // ---- components and their lifecycle ----

        internal static Component AddComponent(GameObject go, Type type, Action<Component> setup)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.transform;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (require.m_Type0 != null && go.GetComponent(require.m_Type0) == null)
                {
                    AddComponent(go, require.m_Type0, null);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.mGameObject = go;
            go.mComponents.Add(component);
            // Placeholders come after the setup, so that none is made for a field the start sets.
            if (setup != null)
            {
                Cloner.FillDefaults(component, false);
                setup(component);
            }
            Cloner.FillDefaults(component, true);
            var mono = component as MonoBehaviour;
            if (mono != null)
            {
                sBehaviours.Add(mono);
                if (go.mLive)
                {
                    Activate(mono);
                }
            }
            return component;
        }

        /// <summary>Registers a cloned behaviour, whose lifecycle starts when its object is refreshed.</summary>
        internal static void AddCloned(MonoBehaviour mono)
        {
            sBehaviours.Add(mono);
        }

        /// <summary>Brings the lifecycle of an object tree in line with its activity (Awake/OnEnable or OnDisable).</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.mDestroyed)
            {
                return;
            }
            bool now = go.activeInHierarchy && !go.Inert;
            if (now != go.mLive)
            {
                go.mLive = now;
                foreach (var mono in go.mComponents.OfType<MonoBehaviour>().ToArray())
                {
                    if (go.mLive != now)
                    {
                        break;
                    }
                    if (now)
                    {
                        Activate(mono);
                    }
                    else
                    {
                        Deactivate(mono);
                    }
                }
            }
            foreach (var child in go.transform.mChildren.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        private static void Activate(MonoBehaviour mono)
        {
            if (!mono.mAwoken)
            {
                mono.mAwoken = true;
                Call(mono, HooksOf(mono).Awake);
            }
            if (mono.mEnabled && !mono.mEnableCalled && mono.mGameObject.mLive && !mono.mDestroyed)
            {
                mono.mEnableCalled = true;
                Call(mono, HooksOf(mono).OnEnable);
            }
        }

        private static void Deactivate(MonoBehaviour mono)
        {
            if (mono.mEnableCalled)
            {
                mono.mEnableCalled = false;
                Call(mono, HooksOf(mono).OnDisable);
            }
            StopCoroutines(mono, c => true);
        }

        internal static void EnabledChanged(MonoBehaviour mono)
        {
            if (!mono.mGameObject.mLive || !mono.mAwoken || mono.mDestroyed)
            {
                return;
            }
            if (mono.mEnabled && !mono.mEnableCalled)
            {
                mono.mEnableCalled = true;
                Call(mono, HooksOf(mono).OnEnable);
            }
            else if (!mono.mEnabled && mono.mEnableCalled)
            {
                mono.mEnableCalled = false;
                Call(mono, HooksOf(mono).OnDisable);
            }
        }

        private static bool Runs(MonoBehaviour mono)
        {
            return mono.mEnableCalled && !mono.mDestroyed;
        }

        private static void CallAll(Func<Hooks, MethodInfo> hook)
        {
            foreach (var mono in sBehaviours.ToArray())
            {
                if (Runs(mono) && mono.mStarted)
                {
                    var method = hook(HooksOf(mono));
                    if (method != null)
                    {
                        Call(mono, method);
                    }
                }
            }
        }

        private static void Broadcast(Func<Hooks, MethodInfo> hook, object argument)
        {
            foreach (var mono in sBehaviours.ToArray())
            {
                if (!mono.mDestroyed && mono.mAwoken && mono.mGameObject.mLive)
                {
                    var method = hook(HooksOf(mono));
                    if (method != null)
                    {
                        Call(mono, method, method.GetParameters().Length == 1 ? new[] { argument } : null);
                    }
                }
            }
        }

        private static Hooks HooksOf(MonoBehaviour mono)
        {
            var type = mono.GetType();
            Hooks hooks;
            if (!sHooks.TryGetValue(type, out hooks))
            {
                hooks = new Hooks
                {
                    Awake = FindMethod(type, "Awake", 0),
                    OnEnable = FindMethod(type, "OnEnable", 0),
                    Start = FindMethod(type, "Start", 0),
                    FixedUpdate = FindMethod(type, "FixedUpdate", 0),
                    Update = FindMethod(type, "Update", 0),
                    LateUpdate = FindMethod(type, "LateUpdate", 0),
                    OnDisable = FindMethod(type, "OnDisable", 0),
                    OnDestroy = FindMethod(type, "OnDestroy", 0),
                    Focus = FindMethod(type, "OnApplicationFocus", 1) ?? FindMethod(type, "OnApplicationFocus", 0),
                    Pause = FindMethod(type, "OnApplicationPause", 1) ?? FindMethod(type, "OnApplicationPause", 0),
                    Quit = FindMethod(type, "OnApplicationQuit", 0),
                };
                sHooks[type] = hooks;
            }
            return hooks;
        }

        /// <summary>An instance method of any visibility, looked up from the type down to its bases.</summary>
        private static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        /// <summary>Calls the method; as in Unity, an exception is logged and the loop goes on.</summary>
        private static object Call(MonoBehaviour mono, MethodInfo method, object[] arguments = null)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(mono, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>Invoke and SendMessage: the named method of any visibility (looked up on each call, as they are few).</summary>
        internal static void CallByName(MonoBehaviour mono, string name)
        {
            Call(mono, FindMethod(mono.GetType(), name, 0));
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj)
        {
            sDestroyQueue.Add(obj);
        }

        private static void RunDestroyQueue()
        {
            var due = sDestroyQueue.ToArray();
            sDestroyQueue.Clear();
            foreach (var obj in due)
            {
                DestroyNow(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.mDestroyed)
            {
                return;
            }
            var go = obj as GameObject;
            var component = obj as Component;
            if (go != null)
            {
                DestroyGameObject(go);
            }
            else if (component is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (component != null)
            {
                var mono = component as MonoBehaviour;
                if (mono != null)
                {
                    EndBehaviour(mono);
                }
                component.mGameObject.mComponents.Remove(component);
                component.mDestroyed = true;
            }
            else
            {
                obj.mDestroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.mDestroyed || go.mDestroying)
            {
                return;
            }
            // As in Unity, the object is not yet null during its OnDisable/OnDestroy calls.
            go.mDestroying = true;
            foreach (var child in go.transform.mChildren.ToArray())
            {
                DestroyGameObject(child.gameObject);
            }
            foreach (var mono in go.mComponents.OfType<MonoBehaviour>().ToArray())
            {
                EndBehaviour(mono);
            }
            foreach (var c in go.mComponents)
            {
                c.mDestroyed = true;
            }
            go.mDestroyed = true;
            go.mLive = false;
            var parent = go.transform.mParent;
            if (parent != null)
            {
                parent.mChildren.Remove(go.transform);
                go.transform.mParent = null;
            }
        }

        private static void EndBehaviour(MonoBehaviour mono)
        {
            if (mono.mEnableCalled)
            {
                mono.mEnableCalled = false;
                Call(mono, HooksOf(mono).OnDisable);
            }
            if (mono.mAwoken)
            {
                Call(mono, HooksOf(mono).OnDestroy);
            }
            mono.mDestroyed = true;
            StopCoroutines(mono, c => true);
            CancelInvoke(mono, null);
        }

        private static void Compact()
        {
            sObjects.RemoveAll(go => go.mDestroyed);
            sBehaviours.RemoveAll(m => m.mDestroyed);
            sCoroutines.RemoveAll(c => c.mDone);
            sInvokes.RemoveAll(i => i.Done);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner.mDestroyed || !owner.mGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            sCoroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in sCoroutines)
            {
                if (c.mOwner == owner && !c.mDone && which(c))
                {
                    c.mDone = true;
                }
            }
        }

        /// <summary>Runs the coroutine until its next yield; a yielded IEnumerator (also a CustomYieldInstruction) runs nested.</summary>
        private static void Advance(Coroutine c)
        {
            while (!c.mDone)
            {
                var top = c.mStack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.mDone = true;
                    return;
                }
                if (c.mDone)
                {
                    return;
                }
                if (!moved)
                {
                    c.mStack.Pop();
                    if (c.mStack.Count == 0)
                    {
                        c.mDone = true;
                    }
                    continue;
                }
                var yielded = top.Current;
                var nested = yielded as IEnumerator;
                if (nested != null)
                {
                    c.mStack.Push(nested);
                    continue;
                }
                c.mWait = yielded;
                c.mFrame = Time.frameCount;
                var seconds = yielded as WaitForSeconds;
                var realtime = yielded as WaitForSecondsRealtime;
                if (seconds != null)
                {
                    c.mResumeAt = Time.time + seconds.mSeconds;
                }
                else if (realtime != null)
                {
                    c.mResumeAt = Time.unscaledTime + realtime.waitTime;
                }
                return;
            }
        }

        private static bool Ready(Coroutine c)
        {
            if (c.mFrame >= Time.frameCount || c.mWait is WaitForEndOfFrame)
            {
                return false;
            }
            if (c.mWait is WaitForSeconds)
            {
                return Time.time >= c.mResumeAt;
            }
            if (c.mWait is WaitForSecondsRealtime)
            {
                return Time.unscaledTime >= c.mResumeAt;
            }
            var other = c.mWait as Coroutine;
            if (other != null)
            {
                return other.mDone;
            }
            var operation = c.mWait as AsyncOperation;
            return operation == null || operation.isDone;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            var due = sCoroutines.Where(c => !c.mDone && (endOfFrame ? c.mWait is WaitForEndOfFrame : Ready(c))).ToList();
            foreach (var c in due)
            {
                if (!c.mDone && !c.mOwner.mDestroyed)
                {
                    Advance(c);
                }
            }
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            sInvokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + delay, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (var entry in sInvokes)
            {
                if (entry.Owner == (object)owner && (method == null || entry.Method == method))
                {
                    entry.Done = true;
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (var entry in sInvokes.Where(e => !e.Done && e.At <= Time.time).ToList())
            {
                if (entry.Done)
                {
                    continue;
                }
                if (entry.Owner.mDestroyed)
                {
                    entry.Done = true;
                    continue;
                }
                if (entry.Repeat > 0f)
                {
                    entry.At += entry.Repeat;
                }
                else
                {
                    entry.Done = true;
                }
                CallByName(entry.Owner, entry.Method);
            }
        }

        // ---- scenes ----

        internal static void RequestLoad(string scene, AsyncOperation operation)
        {
            sPendingScene = scene;
            sPendingOperation = operation;
        }

        private static void RunSceneLoad()
        {
            if (sPendingScene == null)
            {
                return;
            }
            var operation = sPendingOperation;
            if (operation != null)
            {
                // The progress climbs to 0.45 and then to 0.9, so an async load happens on the
                // second pass after the request, while Unity's progress follows the real loading.
                operation.progress = Math.Min(0.9f, operation.progress + 0.45f);
                if (operation.progress < 0.9f)
                {
                    return;
                }
            }
            string scene = sPendingScene;
            sPendingScene = null;
            sPendingOperation = null;
            foreach (var go in sObjects.ToArray())
            {
                if (!go.mDestroyed && go.transform.mParent == null && !go.mDontDestroy)
                {
                    DestroyGameObject(go);
                }
            }
            Compact();
            SceneManagement.SceneManager.sActiveScene = scene;
            SceneBuilder?.Invoke(scene);
            if (operation != null)
            {
                operation.progress = 1f;
                operation.isDone = true;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoutine;
        internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal object mWait;
        internal int mFrame;
        internal float mResumeAt;
        internal bool mDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            mOwner = owner;
            mRoutine = routine;
            mStack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    /// <summary>Waits in unscaled time (the stand-in's real time advances by the frame step).</summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }
    }

    public static class Time
    {
        private static float sTimeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; } = EngineLoop.Step;
        public static float unscaledTime { get; private set; }
        internal static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return sTimeScale; }
            set { sTimeScale = Math.Max(0f, value); }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledTime += step;
            // deltaTime is the fixed step times timeScale, so with the default 1/30 step and a
            // timeScale of 0.5 it is 1/60, while Unity measures each frame's real duration and
            // then scales it.
            deltaTime = step * sTimeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0f;
            unscaledTime = 0f;
            frameCount = 0;
            sTimeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
