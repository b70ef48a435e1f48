// Stand-in for Unity's static services (the Unity engine is not rebuilt): time advanced by the
// engine frame, a screen size and platform the host sets, key presses the host makes, logs to
// standard error, and a device id that stays the same on one machine.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = 1f / 60;
        public static double timeAsDouble { get; internal set; }
        public static float time { get { return (float)timeAsDouble; } }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>Settable by the host: the size of the device screen it stands in for.</summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 2340;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public enum RuntimePlatform { LinuxPlayer = 13, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        /// <summary>Settable by the host: the platform the game believes it runs on.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; }
        public static int loadedLevel { get; internal set; }

        /// <summary>Raised when the game quits; the host ends its run.</summary>
        public static event Action quitting;

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitting?.Invoke();
        }

        /// <summary>Loads the scene again at the end of the frame, through the host's builder.</summary>
        public static void LoadLevel(int index)
        {
            EngineLoop.levelToLoad = index;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                var bytes = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(bytes).ToLowerInvariant();
            }
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }
}
