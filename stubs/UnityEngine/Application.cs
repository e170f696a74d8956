// Stand-in for Unity's Application, Screen and SystemInfo: paths of this repository and the settings of DESIGN.md.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_dataPath;

        // Set by Quit; the host ends its frame loop when it sees it.
        public static bool quitRequested;

        public static string dataPath
        {
            get
            {
                if (s_dataPath == null)
                {
                    s_dataPath = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                    foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                        for (string dir = start; string.IsNullOrEmpty(s_dataPath) && dir != null; dir = Path.GetDirectoryName(dir))
                            if (Directory.Exists(Path.Combine(dir, "Assets")) && Directory.Exists(Path.Combine(dir, "src")))
                                s_dataPath = Path.Combine(dir, "Assets");
                    if (string.IsNullOrEmpty(s_dataPath))
                        throw new DirectoryNotFoundException("no Assets/ beside src/ above " + AppContext.BaseDirectory + "; set UNITY_DATA_PATH");
                    s_dataPath = Path.GetFullPath(s_dataPath).TrimEnd('/');
                }
                return s_dataPath;
            }
        }

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ballgame", "persistent");
                path = Path.GetFullPath(path).TrimEnd('/');
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitRequested = true;
        }

        // No browser here (and no request may leave the machine): the page to open is logged.
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }

        // No scenes are shipped: a level load keeps the objects there are and only records the level.
        public static int loadedLevel { get; private set; }

        public static string loadedLevelName
        {
            get { return "Level" + loadedLevel; }
        }

        public static void LoadLevel(int index)
        {
            loadedLevel = index;
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            loadedLevel = index;
            return new AsyncOperation { done = true };
        }
    }

    public static class Screen
    {
        // A portrait phone: GameStarterLoad picks its tall layout for a height/width ratio of 1.5 or more.
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        // A random id kept in the persistent folder, so it is stable for that folder.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file))
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }
}
