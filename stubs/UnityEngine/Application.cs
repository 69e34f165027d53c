// Stand-in for the Unity engine, written for this build: Application, Time, Debug, Screen, SystemInfo, Input and related enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>
        /// Fixed to Android here whatever the host, unlike Unity, which reports the platform
        /// actually running.
        /// </summary>
        internal static RuntimePlatform s_Platform = RuntimePlatform.Android;
        internal static int s_TargetFrameRate = -1;

        public static RuntimePlatform platform { get { return s_Platform; } }
        public static int targetFrameRate { get { return s_TargetFrameRate; } set { s_TargetFrameRate = value; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    path = string.IsNullOrEmpty(home) ? Path.Combine(Path.GetTempPath(), "huapai-player") : Path.Combine(home, ".huapai-player");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        [Obsolete] public static string loadedLevelName { get { return Engine.s_LoadedLevelName; } }
        [Obsolete] public static void LoadLevel(string name) { Engine.RequestSceneLoad(name); }
        [Obsolete] public static void LoadLevel(int index) { Engine.RequestSceneLoad(Host.SceneName(index)); }
        [Obsolete] public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestSceneLoad(name); }
        [Obsolete] public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestSceneLoad(Host.SceneName(index)); }

        public static void Quit() { Debug.Log("Application.Quit"); Engine.s_QuitRequested = true; }
        /// <summary>
        /// Only logs the URL, unlike Unity, which opens it in the system browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
        /// <summary>No screen here: writes a blank placeholder PNG (relative names under persistentDataPath, as on a device).</summary>
        [Obsolete] public static void CaptureScreenshot(string filename)
        {
            string file = Path.Combine(persistentDataPath, filename);
            File.WriteAllBytes(file, Texture2D.BlankPng(4, 4));
            Debug.Log("Application.CaptureScreenshot " + filename + " -> " + file);
        }
        [Obsolete] public static void CaptureScreenshot(string filename, int superSize) { CaptureScreenshot(filename); }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            try { logMessageReceived?.Invoke(condition, stackTrace, type); } catch { }
            try { logMessageReceivedThreaded?.Invoke(condition, stackTrace, type); } catch { }
        }
    }

    public static class Time
    {
        public static float time { get { return Engine.s_Time; } }
        public static float deltaTime { get { return Engine.s_InFixedUpdate ? Engine.s_FixedDeltaTime : Engine.s_DeltaTime; } }
        public static float realtimeSinceStartup { get { return (float)Engine.s_Clock.Elapsed.TotalSeconds; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
    }

    public static class Debug
    {
        static readonly object s_Lock = new object();

        static void Write(string prefix, string message, LogType type, string stack)
        {
            lock (s_Lock) Console.Out.WriteLine(prefix + message);
            Application.RaiseLog(message, stack ?? "", type);
        }
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Write("", Text(message), LogType.Log, null); }
        /// <summary>
        /// The context object is ignored here; Unity uses it to select that object in the editor
        /// when the message is clicked.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write("[Warning] ", Text(message), LogType.Warning, null); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write("[Error] ", Text(message), LogType.Error, null); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Write("[Exception] ", exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace); if (exception.StackTrace != null) lock (s_Lock) Console.Out.WriteLine(exception.StackTrace); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public static class SleepTimeout
    {
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 and settable here, unlike Unity, where Screen.width and height are
        /// read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        static string s_Id;
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_Id != null) return s_Id;
                string seed = Environment.MachineName + "|" + Environment.UserName;
                foreach (string f in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                    try { if (File.Exists(f)) { seed = File.ReadAllText(f).Trim() + "|" + Environment.UserName; break; } } catch { }
                byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(seed));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash) sb.Append(b.ToString("x2"));
                return s_Id = sb.ToString();
            }
        }
        /// <summary>
        /// A fixed string here, unlike Unity, which reports the actual device model.
        /// </summary>
        public static string deviceModel { get { return "Stand-in Android Device"; } }
    }
}
