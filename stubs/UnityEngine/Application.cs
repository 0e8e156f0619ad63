// Stand-in for UnityEngine.Application: a desktop player (not the editor). persistentDataPath is a folder the
// environment (UNITY_PERSISTENT_DATA_PATH) or a test can set; Quit saves PlayerPrefs and asks the host to stop.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = Hugarian
    }

    public static class Application
    {
        static string s_PersistentDataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event Action onBeforeRender;

        // Handlers left by a previous test's objects are dropped on EngineLoop.Reset.
        static Application() { EngineLoop.Resetting += () => onBeforeRender = null; }

        /// <summary>
        /// isEditor and isPlaying are fixed values in this stub (always false and always true),
        /// unlike Unity, where isEditor is true when running inside the editor and isPlaying is
        /// false in edit mode.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The system language; a test may set it.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    s_PersistentDataPath = !string.IsNullOrEmpty(env) ? env
                        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "Game");
                }
                return s_PersistentDataPath;
            }
        }

        internal static void SetPersistentDataPath(string path) { s_PersistentDataPath = path; }

        /// <summary>The last URL opened (no browser here).</summary>
        public static string lastOpenedUrl { get; private set; }

        public static void OpenURL(string url) { lastOpenedUrl = url; }

        public static void Quit()
        {
            PlayerPrefs.Save();
            EngineLoop.QuitRequested = true;
        }

        public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }

        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
        }

        internal static void RaiseBeforeRender()
        {
            if (onBeforeRender != null) onBeforeRender();
        }
    }
}
