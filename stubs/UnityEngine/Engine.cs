// Stands in for the Unity engine's player loop: the scene's roots, the frame (Start, Update, deferred
// Destroy, per-frame input) and the hooks through which the host feeds input, time and the screen.
// It also stands in for Unity's main-thread SynchronizationContext (UnitySynchronizationContext): work
// posted to it (an await's continuation, a background run's completion) runs on the main thread at the
// start of the next frame, before Start and Update; Send from the main thread runs at once.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Exceptions thrown by Start or Update; Unity logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>The main thread's context: Post queues the work for the start of the next frame.</summary>
        sealed class MainThreadContext : SynchronizationContext
        {
            internal readonly Thread main = Thread.CurrentThread;
            internal readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) { lock (queue) queue.Enqueue((d, state)); }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == main) { d(state); return; }
                using var done = new ManualResetEventSlim();
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }

            public override SynchronizationContext CreateCopy() { return this; }

            /// <summary>Runs the work queued before this call; work it queues waits for the next frame.</summary>
            internal void RunQueued()
            {
                (SendOrPostCallback, object)[] work;
                lock (queue) { work = queue.ToArray(); queue.Clear(); }
                foreach (var (d, state) in work)
                    try { d(state); }
                    catch (Exception e) { Errors.Add(e); Console.Error.WriteLine("posted work: " + e); }
            }
        }

        static MainThreadContext context;

        public static IReadOnlyList<string> ApplicationRequests { get { return Application.requests; } }

        public static GameObject[] Roots
        {
            get { var list = new List<GameObject>(); foreach (Transform t in roots) list.Add(t.gameObject); return list.ToArray(); }
        }

        /// <summary>A prefab: a template outside the scene whose copies the factory builds.</summary>
        public static GameObject Prefab(string name, Func<GameObject> build)
        {
            return new GameObject(name, false) { factory = build };
        }

        /// <summary>Empties the scene, the assets and the input; the frame time and the screen start again.</summary>
        public static void Reset()
        {
            roots.Clear();
            pendingDestroys.Clear();
            Errors.Clear();
            Resources.assets.Clear();
            Application.requests.Clear();
            Input.keysDown.Clear();
            Input.mouseHeld = Input.mouseDown = Input.mouseUp = false;
            Time.deltaTime = 0f;
            Screen.width = 800; Screen.height = 600;
            Screen.orientation = ScreenOrientation.AutoRotation;
            context = new MainThreadContext();
            SynchronizationContext.SetSynchronizationContext(context);
        }

        /// <summary>Every object of the scene, depth-first in scene order.</summary>
        internal static List<GameObject> SceneObjects()
        {
            var list = new List<GameObject>();
            foreach (Transform t in roots.ToArray()) Walk(t, list);
            return list;
        }

        static void Walk(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform c in t.children) Walk(c, list);
        }

        public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }

        /// <summary>The primary button (or a finger) at a position; press and release count for the frame they happen in.</summary>
        public static void Pointer(float x, float y, bool held)
        {
            Input.mousePosition = new Vector3(x, y, 0f);
            if (held && !Input.mouseHeld) Input.mouseDown = true;
            if (!held && Input.mouseHeld) Input.mouseUp = true;
            Input.mouseHeld = held;
        }

        public static void SetScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }

        /// <summary>
        /// One frame: Start on every active, enabled behaviour not started yet (again until none is left),
        /// then Update on those started, then the deferred Destroys, then the per-frame input is cleared.
        /// Work posted to the main thread's context runs first.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            context?.RunQueued();
            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour b in Behaviours())
                    if (!b.started && b.isActiveAndEnabled && b != null)
                    {
                        b.started = true;
                        any = true;
                        Call(b, "Start");
                    }
            }
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled && b != null) Call(b, "Update");

            foreach (Object o in pendingDestroys.ToArray()) o.DestroyNow();
            pendingDestroys.Clear();
            Input.keysDown.Clear();
            Input.mouseDown = Input.mouseUp = false;
        }

        /// <summary>Whether an active, enabled behaviour waits for its Start (it was shown during the last frame).</summary>
        public static bool StartPending
        {
            get { foreach (MonoBehaviour b in Behaviours()) if (!b.started && b.isActiveAndEnabled) return true; return false; }
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components) if (c is MonoBehaviour b) list.Add(b);
            return list;
        }

        /// <summary>Unity calls one Start/Update: the first found from the runtime type up, private ones included.</summary>
        static void Call(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = m;
            }
            if (m == null) return;
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Console.Error.WriteLine(type.Name + "." + message + ": " + e.InnerException);
            }
        }
    }
}
