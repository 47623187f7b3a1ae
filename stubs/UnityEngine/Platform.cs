// Stands in for the Unity engine: Input, Screen, Application and Time; the host feeds them through Engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseHeld, mouseDown, mouseUp;

        /// <summary>True only during the frame the key was pressed.</summary>
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>Only the primary button (0), which is also a touch.</summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        public static Vector3 mousePosition { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 800;
        public static int height { get; internal set; } = 600;

        /// <summary>Recorded; the host shows it.</summary>
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.AutoRotation;
    }

    /// <summary>There is one scene and no player to quit: a request is recorded and said on standard output.</summary>
    public static class Application
    {
        internal static readonly List<string> requests = new List<string>();

        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(int index) { Ask("Application.LoadLevel(" + index + ")"); }

        public static void Quit() { Ask("Application.Quit()"); }

        static void Ask(string what)
        {
            requests.Add(what);
            Console.WriteLine("(asked " + what + ": the stand-in for Unity has no other scene and no player to quit)");
        }
    }

    public static class Time
    {
        /// <summary>Seconds since the last frame.</summary>
        public static float deltaTime { get; internal set; }
    }
}
