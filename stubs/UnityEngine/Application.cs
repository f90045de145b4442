// Stand-in for UnityEngine.Application (Unity engine): platform, reachability and scene loading, as settings of the host.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Unlike Unity, where platform, version and internetReachability are read-only, here the
        /// host sets them.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string lastOpenedURL { get; private set; }
        public static string version { get; set; } = "1.0";
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("UNITY_PREFS_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "prefs");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string loadedLevelName { get { return Engine.activeScene; } }

        /// <summary>
        /// Only records and logs the URL; nothing is opened.
        /// </summary>
        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("OpenURL " + url);
        }
        public static void Quit() { Engine.Quit(); }

        public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueLoad(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.QueueLoad(name, true); }
    }
}
