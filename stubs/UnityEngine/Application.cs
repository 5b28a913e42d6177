// Stand-in for the Unity engine (UnityEngine): Application, SystemInfo and iPhoneUtils. The data path and
// the platform come from the settings UNITY_PERSISTENT_DATA_PATH and UNITY_PLATFORM.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.CurrentDirectory, "save");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform
        {
            get
            {
                string value = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
                return string.IsNullOrEmpty(value) ? RuntimePlatform.WindowsEditor : (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), value);
            }
        }

        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }

        /// <summary>
        /// Always reports a local network, unlike Unity, which reports the device's current
        /// connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static void LoadLevel(string name) { Engine.RequestLevel(name); }

        /// <summary>
        /// Runs even on an editor platform, where Unity ignores Quit.
        /// </summary>
        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit");
            Engine.quitRequested = true;
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "PC"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    // The genuine-build check exists only on the device: here it is unavailable.
    public static class iPhoneUtils
    {
        public static bool isApplicationGenuineAvailable { get { return false; } }
        public static bool isApplicationGenuine { get { return false; } }
    }
}
