// Stand-in for the Unity engine, not the engine itself: the frame loop, game time, the mouse and
// scene loading, as far as the scripts in src/ call them, plus the frame step and mouse presses that
// the host (src/Program.cs) drives it with.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The one world of the stand-in: every component of the active scene, the running coroutines
    /// and the clock. The host moves it on one frame at a time.
    /// </summary>
    public static class Engine
    {
        internal static List<Component> components = new List<Component>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static double time;
        internal static int frame;

        /// <summary>
        /// One frame: pending Starts, every Update, the coroutines that are due, the playing audio,
        /// then a scene load that was asked for during the frame.
        /// </summary>
        public static void Step(float deltaTime)
        {
            frame++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            RunStarts();
            foreach (Component component in components.ToArray())
                if (component is MonoBehaviour behaviour && behaviour.started)
                    behaviour.Call("Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
                coroutine.Resume();
            foreach (Component component in components)
                (component as AudioSource)?.Advance(deltaTime);
            Input.EndFrame();
            SceneManagement.SceneManager.CarryOutLoad();
        }

        internal static void RunStarts()
        {
            foreach (Component component in components.ToArray())
                if (component is MonoBehaviour behaviour && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.time;
    }

    /// <summary>
    /// Mouse button 0, which also stands for a touch. Press and release are the host's: each holds
    /// for the next frame only.
    /// </summary>
    public static class Input
    {
        static bool down;
        static bool up;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        public static void PressMouse(Vector3 point)
        {
            mousePosition = point;
            down = true;
        }

        public static void ReleaseMouse(Vector3 point)
        {
            mousePosition = point;
            up = true;
        }

        internal static void EndFrame()
        {
            down = false;
            up = false;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static Scene active;
        static int? pending;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Carried out at the end of the frame, as in the engine.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        /// <summary>
        /// The host's: what builds the scene of that index, in place of the engine's saved scenes.
        /// </summary>
        public static void AddScene(int buildIndex, Action build) => builders[buildIndex] = build;

        /// <summary>
        /// Destroys every object of the active scene, with its coroutines, then builds the asked one
        /// and runs its Starts, so that it is ready for the host's next input.
        /// </summary>
        internal static void CarryOutLoad()
        {
            if (pending == null)
                return;
            active = new Scene { buildIndex = pending.Value };
            pending = null;
            Engine.components.Clear();
            Engine.coroutines.Clear();
            builders[active.buildIndex]();
            Engine.RunStarts();
        }
    }
}
