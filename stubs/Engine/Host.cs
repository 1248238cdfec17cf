// Stand-in for the Unity engine: the host's side of the player (what Unity's native loop does): scenes
// in build order, prefab assets, the frame loop and its clock, the log, and the input devices.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Game time runs ClockSpeed times faster than real time (1 = real time).</summary>
        public static float ClockSpeed { get; set; } = 1f;

        /// <summary>Set by Application.Quit: Run returns.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Every log line: "[Log] text", "[Warning] text", "[Error] text" (exceptions and asserts too).</summary>
        public static List<string> LogLines { get; } = new List<string>();

        /// <summary>Called for every log entry (kept by Reset).</summary>
        public static Action<LogType, string> OnLog { get; set; }

        /// <summary>What EventSystem.IsPointerOverGameObject answers.</summary>
        public static bool PointerOverGameObject { get; set; }

        /// <summary>The touch keyboard the game opened last (TouchScreenKeyboard.Open), null if none.</summary>
        public static TouchScreenKeyboard TouchKeyboard { get; internal set; }

        /// <summary>Adds a scene: its build index is the number of scenes registered before it.</summary>
        public static void RegisterScene(string name, Action build) => Runtime.registered.Add((name, build));

        /// <summary>Loads build index 0 (Single) at the next frame.</summary>
        public static void LoadFirstScene() => SceneManager.LoadScene(0);

        /// <summary>Builds an asset: every object created while build runs gets no lifecycle and no Find finds it.</summary>
        public static GameObject BuildPrefab(string name, Action<GameObject> build)
        {
            Runtime.prefabDepth++;
            try
            {
                var go = new GameObject(name);
                build?.Invoke(go);
                return go;
            }
            finally
            {
                Runtime.prefabDepth--;
            }
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame() => Runtime.Frame();

        /// <summary>Runs frames at ~60 a second of real time until gameSeconds of (unscaled) game time passed.</summary>
        public static void RunFor(float gameSeconds)
        {
            float end = Time.unscaledTime + gameSeconds;
            Loop(() => Time.unscaledTime >= end - 1e-5f || QuitRequested, double.MaxValue);
        }

        /// <summary>Runs frames until cond holds (true) or timeoutRealSeconds of real time passed (false).</summary>
        public static bool RunUntil(Func<bool> cond, float timeoutRealSeconds) => Loop(cond, timeoutRealSeconds);

        /// <summary>The 60 fps loop until Application.Quit (then OnApplicationQuit is sent) or stop().</summary>
        public static void Run(Func<bool> stop = null)
        {
            Loop(() => QuitRequested || (stop != null && stop()), double.MaxValue);
            if (QuitRequested)
            {
                Runtime.SendApplicationQuit();
            }
        }

        static bool Loop(Func<bool> done, double timeoutReal)
        {
            var watch = Stopwatch.StartNew();
            double next = 0;
            while (true)
            {
                if (done())
                {
                    return true;
                }
                if (watch.Elapsed.TotalSeconds > timeoutReal)
                {
                    return false;
                }
                Frame();
                next += 1.0 / 60.0;
                double wait = next - watch.Elapsed.TotalSeconds;
                if (wait > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
                else
                {
                    next = watch.Elapsed.TotalSeconds;
                }
            }
        }

        /// <summary>Destroys every object and forgets scenes, prefabs' registrations, coroutines, input, the log
        /// lines and the stand-ins' statics, so a test starts anew. OnLog is kept.</summary>
        public static void Reset()
        {
            Runtime.Reset();
            Input.Reset();
            Cursor.Reset();
            Screen.Reset();
            Physics2D.Reset();
            ResetUI();
            ClockSpeed = 1f;
            QuitRequested = false;
            PointerOverGameObject = false;
            TouchKeyboard = null;
            Application.targetFrameRate = -1;
            AudioListener.volume = 1f;
            lock (LogLines)
            {
                LogLines.Clear();
            }
        }

        public static void SetKey(KeyCode key, bool held) => Input.Set(key, held);
        public static void SetMouseButton(int button, bool held) => Input.Set(KeyCode.Mouse0 + button, held);
        public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;

        /// <summary>Adds to the "Mouse ScrollWheel" axis of the next frame.</summary>
        public static void SetScroll(float delta) => Input.AddScroll(delta);

        public static void SetScreen(int width, int height) => Screen.SetResolution(width, height, Screen.fullScreenMode);

        internal static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string level = type == LogType.Log ? "Log" : type == LogType.Warning ? "Warning" : "Error";
            lock (LogLines)
            {
                LogLines.Add("[" + level + "] " + text);
            }
            OnLog?.Invoke(type, text);
        }
    }
}
