// Stand-in for the Unity engine: the frame loop, lifecycle messages, coroutines, Invoke, Time,
// Input, Application, Debug and Handheld, written from the game's calls. Engine is the host's side:
// it loads what the host built, steps frames at 60 a second with physics steps of 0.02 s, and the
// host sets Input through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal bool done;
        internal long yieldFrame;
        internal long yieldPass;
        internal float resumeTime;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        public const float FixedTime = 0.02f;

        private static bool loaded;
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour, string, float)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static long frameCount;
        private static long passCount;
        private static float fixedAccumulator;

        /// <summary>
        /// Exceptions the game's code threw; like the engine, the frame goes on after logging them.
        /// </summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>
        /// Forgets every object and starts a new session saving under the given folder.
        /// </summary>
        public static void Reset(string dataPath)
        {
            loaded = false;
            behaviours.Clear();
            colliders.Clear();
            bodies.Clear();
            coroutines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            Exceptions.Clear();
            frameCount = 0;
            passCount = 0;
            fixedAccumulator = 0;
            Time.time = 0;
            Time.deltaTime = FrameTime;
            Time.timeScale = 1f;
            Input.Clear();
            Application.Clear(dataPath);
            Physics.Clear();
            PlayerPrefs.Reload();
        }

        /// <summary>
        /// Marks a hierarchy as a prefab: it stays out of the scene until instantiated.
        /// </summary>
        public static void Asset(GameObject root)
        {
            root.isAsset = true;
        }

        /// <summary>
        /// Runs Awake and OnEnable of everything built, in creation order; Start comes with the
        /// first frame.
        /// </summary>
        public static void Load()
        {
            loaded = true;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                Refresh(behaviour);
            }
        }

        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            RunStarts();
            // The accumulator grows by unscaled frame time, so five physics steps run every six
            // frames whatever timeScale is, and each step's deltaTime is scaled. At timeScale 0,
            // FixedUpdate therefore still runs with a zero deltaTime, unlike Unity, which calls
            // FixedUpdate less often as timeScale falls and not at all at zero.
            fixedAccumulator += FrameTime;
            while (fixedAccumulator >= FixedTime - 1e-6f)
            {
                fixedAccumulator -= FixedTime;
                FixedStep();
            }

            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Send("Update");
            ResumeFrameCoroutines();
            RunInvokes();
            Send("LateUpdate");
            Input.EndFrame();
            DestroyPending();
        }

        /// <summary>
        /// Number of physics steps run so far.
        /// </summary>
        public static long FixedSteps { get { return passCount; } }

        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }

                Exceptions.Add(e);
                Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        internal static void Added(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                behaviour.registered = true;
                behaviours.Add(behaviour);
                Refresh(behaviour);
            }
            else if (component is Collider collider)
            {
                colliders.Add(collider);
            }
            else if (component is Rigidbody body)
            {
                bodies.Add(body);
            }
        }

        internal static bool InScene(GameObject gameObject)
        {
            for (Transform t = gameObject.transform; t != null; t = t.parent)
            {
                if (t.gameObject.isAsset)
                {
                    return false;
                }
            }

            return !gameObject.destroyed;
        }

        internal static bool IsLive(GameObject gameObject)
        {
            return loaded && gameObject.activeInHierarchy && InScene(gameObject);
        }

        internal static void RefreshTree(GameObject root)
        {
            if (!loaded)
            {
                return;
            }

            List<MonoBehaviour> found = new List<MonoBehaviour>();
            Collect(root.transform, found);
            foreach (MonoBehaviour behaviour in found)
            {
                Refresh(behaviour);
            }
        }

        private static void Collect(Transform t, List<MonoBehaviour> found)
        {
            foreach (Component component in t.gameObject.components)
            {
                if (component is MonoBehaviour behaviour)
                {
                    found.Add(behaviour);
                }
            }

            foreach (Transform child in t.children.ToArray())
            {
                Collect(child, found);
            }
        }

        /// <summary>
        /// Awake once when first active; OnEnable and OnDisable as enabled-and-active changes;
        /// leaving the active scene ends the behaviour's coroutines.
        /// </summary>
        private static void Refresh(MonoBehaviour behaviour)
        {
            if (!loaded || behaviour.destroyed || !behaviour.registered)
            {
                return;
            }

            if (!behaviour.awoken && IsLive(behaviour.gameObject))
            {
                behaviour.awoken = true;
                behaviour.Send("Awake");
            }

            bool active = IsLive(behaviour.gameObject);
            bool wanted = active && behaviour.enabled;
            if (wanted && !behaviour.live)
            {
                behaviour.live = true;
                behaviour.Send("OnEnable");
            }
            else if (!wanted && behaviour.live)
            {
                behaviour.live = false;
                behaviour.Send("OnDisable");
            }

            if (!active)
            {
                StopCoroutines(behaviour);
            }
        }

        private static void RunStarts()
        {
            bool found = true;
            while (found)
            {
                found = false;
                foreach (MonoBehaviour behaviour in behaviours.ToArray())
                {
                    if (behaviour.live && !behaviour.started)
                    {
                        behaviour.started = true;
                        behaviour.Send("Start");
                        found = true;
                    }
                }
            }
        }

        private static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.live && behaviour.started)
                {
                    behaviour.Send(message);
                }
            }
        }

        private static void FixedStep()
        {
            Time.deltaTime = FixedTime * Time.timeScale;
            Send("FixedUpdate");
            Physics.Simulate(Time.deltaTime);
            passCount++;
            foreach (Coroutine routine in coroutines.ToArray())
            {
                if (!routine.done && routine.wait is WaitForFixedUpdate && routine.yieldPass < passCount)
                {
                    Step(routine);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!IsLive(owner.gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }

            Coroutine coroutine = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine routine in coroutines)
            {
                if (routine.owner == owner)
                {
                    routine.done = true;
                }
            }
        }

        private static void Step(Coroutine routine)
        {
            bool more = false;
            Guard(() => more = routine.routine.MoveNext());
            if (!more || routine.done)
            {
                routine.done = true;
                return;
            }

            routine.wait = routine.routine.Current;
            routine.yieldFrame = frameCount;
            routine.yieldPass = passCount;
            if (routine.wait is WaitForSeconds seconds)
            {
                routine.resumeTime = Time.time + seconds.seconds;
            }
            else if (routine.wait is WaitUntil until)
            {
                // A condition that already holds when yielded lets the routine go on in this frame.
                bool ready = false;
                Guard(() => ready = until.predicate());
                if (ready)
                {
                    Step(routine);
                }
            }
        }

        private static void ResumeFrameCoroutines()
        {
            foreach (Coroutine routine in coroutines.ToArray())
            {
                if (routine.done || routine.yieldFrame >= frameCount || routine.wait is WaitForFixedUpdate)
                {
                    continue;
                }

                bool ready = true;
                if (routine.wait is WaitForSeconds)
                {
                    ready = Time.time >= routine.resumeTime - 1e-5f;
                }
                else if (routine.wait is WaitUntil until)
                {
                    Guard(() => ready = until.predicate());
                }
                else if (routine.wait is Coroutine other)
                {
                    ready = other.done;
                }

                if (ready)
                {
                    Step(routine);
                }
            }

            coroutines.RemoveAll(r => r.done);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time.time + delay));
        }

        private static void RunInvokes()
        {
            foreach ((MonoBehaviour owner, string method, float due) call in invokes.ToArray())
            {
                if (Time.time >= call.due - 1e-5f)
                {
                    invokes.Remove(call);
                    if (!call.owner.destroyed)
                    {
                        call.owner.Send(call.method);
                    }
                }
            }
        }

        internal static void MarkDestroy(Object target)
        {
            toDestroy.Add(target);
        }

        private static void DestroyPending()
        {
            foreach (Object target in toDestroy.ToArray())
            {
                List<Component> components = new List<Component>();
                if (target is GameObject gameObject)
                {
                    CollectComponents(gameObject.transform, components);
                    gameObject.transform.parent?.children.Remove(gameObject.transform);
                }
                else if (target is Component component)
                {
                    components.Add(component);
                    component.gameObject.components.Remove(component);
                }

                foreach (Component component in components)
                {
                    if (component is MonoBehaviour behaviour)
                    {
                        if (behaviour.live)
                        {
                            behaviour.live = false;
                            behaviour.Send("OnDisable");
                        }

                        if (behaviour.awoken)
                        {
                            behaviour.Send("OnDestroy");
                        }

                        StopCoroutines(behaviour);
                        behaviours.Remove(behaviour);
                    }

                    component.destroyed = true;
                    component.gameObject.destroyed |= target is GameObject;
                    colliders.Remove(component as Collider);
                    bodies.Remove(component as Rigidbody);
                }
            }

            toDestroy.Clear();
        }

        private static void CollectComponents(Transform t, List<Component> found)
        {
            found.AddRange(t.gameObject.components);
            foreach (Transform child in t.children)
            {
                CollectComponents(child, found);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        /// <summary>
        /// This stub gives the plain deltaTime, unlike Unity, which smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    /// <summary>
    /// Phases start at 1, so a default Touch has none of them.
    /// </summary>
    public enum TouchPhase
    {
        /// <summary>
        /// Unity numbers Began as 0; here it is 1, so code that compares raw phase numbers sees
        /// other values than in Unity.
        /// </summary>
        Began = 1,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    /// <summary>
    /// Input as the host sets it: a key press lasts one frame.
    /// </summary>
    public static class Input
    {
        private static bool mouseHeld;
        private static Vector3 mouse;
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get { return mouse; } }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static int touchCount { get { return touchList.Length; } }

        public static bool GetMouseButton(int button)
        {
            // Only the left button (0) can ever read as held in this stub, unlike Unity, which
            // also reports the right and middle buttons.
            return button == 0 && mouseHeld;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static Touch GetTouch(int index)
        {
            return touchList[index];
        }

        public static void SetMouse(bool held, Vector3 position)
        {
            mouseHeld = held;
            mouse = position;
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void SetTouches(params Touch[] current)
        {
            touchList = current;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
        }

        internal static void Clear()
        {
            mouseHeld = false;
            mouse = Vector3.zero;
            keysDown.Clear();
            touchList = new Touch[0];
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
        IPhonePlayer,
    }

    /// <summary>
    /// OpenURL and Quit are logged and kept for the host to read.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// This stub's frame loop never reads this field and always steps 1/60 s per frame, unlike
        /// Unity, which uses it to pace frames.
        /// </summary>
        public static int targetFrameRate;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested;

        public static string dataPath { get; private set; }
        public static string persistentDataPath { get; private set; }

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Debug.Log("Application.OpenURL " + url);
        }

        public static void Quit()
        {
            quitRequested = true;
            Debug.Log("Application.Quit");
        }

        internal static void Clear(string path)
        {
            dataPath = path;
            // Both paths name the same folder here, unlike Unity, where the data path and the
            // persistent data path are different folders.
            persistentDataPath = path;
            openedURLs.Clear();
            quitRequested = false;
        }
    }

    /// <summary>
    /// Writes to the console and keeps every line for the host to read.
    /// </summary>
    public static class Debug
    {
        public static readonly List<string> history = new List<string>();
        public static bool echo = true;

        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Write("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Write("Error: " + message);
        }

        private static void Write(string line)
        {
            history.Add(line);
            if (echo)
            {
                Console.WriteLine(line);
            }
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            // Only a log line comes out of this stub, unlike Unity, which vibrates the device on
            // handheld platforms.
            Debug.Log("Handheld.Vibrate");
        }
    }
}
