// Stand-in for Unity's Application: the player's version, its data folder on this machine, and Quit ending the host's loop.
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string message, LogType type)
        {
            logMessageReceived?.Invoke(message, "", type);
        }

        public static bool isPlaying => true;

        public static bool isEditor => false;

        public static string version => "1.0";

        /// <summary>The folder of saves and settings: RAFT_DATA_PATH, or a folder under the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("RAFT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Raft");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            if (!Engine.QuitRequested)
            {
                Engine.QuitRequested = true;
                Engine.SendToAll("OnApplicationQuit");
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }
}
