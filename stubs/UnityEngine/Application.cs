// Part of the Unity engine stand-in: Application (an Android development build), Debug (to
// standard output), PlayerPrefs (a file under persistentDataPath), Resources (files beside the
// assembly), QualitySettings, SystemInfo, JsonUtility and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string sPersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform
        {
            // Always Android in this stub, whatever the host runs; Unity reports the platform the
            // player actually runs on.
            get { return RuntimePlatform.Android; }
        }

        public static bool isEditor
        {
            // Always false here, while Unity gives true when the code runs inside the Editor.
            get { return false; }
        }

        /// <summary>Settable in the stand-in, as the build settings would give it.</summary>
        public static string version { get; set; } = "1.4";

        /// <summary>Settable in the stand-in, as the build settings would give it.</summary>
        public static string bundleIdentifier { get; set; } = "com.example.game";

        /// <summary>Settable in the stand-in: the start chooses the folder; it is created on use.</summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(sPersistentDataPath);
                return sPersistentDataPath;
            }
            set
            {
                sPersistentDataPath = value;
                // Drops the cached PlayerPrefs, so the next read loads PlayerPrefs.json from the
                // new folder.
                PlayerPrefs.Unload();
            }
        }

        /// <summary>Settable in the stand-in.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static bool runInBackground { get; set; }

        /// <summary>Records the request (EngineLoop.QuitRequested); OnApplicationQuit follows at the end of the frame.</summary>
        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }

        /// <summary>Records the URL in EngineLoop.OpenedUrls and prints it.</summary>
        public static void OpenURL(string url)
        {
            // Nothing is opened here, unlike Unity, which hands the URL to the system browser or
            // app.
            EngineLoop.OpenedUrls.Add(url);
            Debug.Log("[Application] open URL " + url);
        }

        internal static void ClearLogListeners()
        {
            logMessageReceived = null;
        }

        /// <summary>As in Unity, logMessageReceived hears only the main thread's messages.</summary>
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (EngineLoop.sMainThread == 0 || EngineLoop.sMainThread == Environment.CurrentManagedThreadId)
            {
                logMessageReceived?.Invoke(condition, stackTrace, type);
            }
        }
    }

    public static class Debug
    {
        private static readonly object sLock = new object();

        public static bool isDebugBuild
        {
            // Fixed at true here, while Unity gives true only in the Editor and in development
            // builds.
            get { return true; }
        }

        public static void Log(object message)
        {
            Write(message, LogType.Log, Environment.StackTrace);
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error, Environment.StackTrace);
        }

        internal static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
        }

        private static void Write(object message, LogType type, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (sLock)
            {
                Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            }
            Application.RaiseLog(text, stackTrace, type);
        }
    }

    /// <summary>Kept in PlayerPrefs.json under persistentDataPath, written on every change and on Save.</summary>
    public static class PlayerPrefs
    {
        private static readonly object sLock = new object();
        private static Dictionary<string, string[]> sValues;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        internal static void Unload()
        {
            lock (sLock)
            {
                sValues = null;
            }
        }

        private static Dictionary<string, string[]> Values
        {
            get
            {
                if (sValues == null)
                {
                    sValues = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string[]>();
                }
                return sValues;
            }
        }

        private static string Get(string key, string type)
        {
            lock (sLock)
            {
                string[] entry;
                return Values.TryGetValue(key, out entry) && entry[0] == type ? entry[1] : null;
            }
        }

        private static void Set(string key, string type, string value)
        {
            lock (sLock)
            {
                Values[key] = new[] { type, value };
                Write();
            }
        }

        private static void Write()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "int");
            return v == null ? defaultValue : int.Parse(v);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "int", value.ToString());
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "string") ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, "string", value);
        }

        public static void DeleteAll()
        {
            lock (sLock)
            {
                Values.Clear();
                Write();
            }
        }

        public static void Save()
        {
            lock (sLock)
            {
                Write();
            }
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] mBytes;

        internal TextAsset(byte[] bytes)
        {
            mBytes = bytes;
        }

        public string text
        {
            get { return new System.Text.UTF8Encoding(false).GetString(mBytes).TrimStart('\uFEFF'); }
        }
    }

    public static class Resources
    {
        /// <summary>The Resources folder beside the assembly (the game's build copies src/Resources there).</summary>
        private static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        /// <summary>An object put in EngineLoop.Prefabs under the path, else the file of that path (any extension) as a TextAsset, else null.</summary>
        public static Object Load(string path)
        {
            Object prefab;
            if (EngineLoop.Prefabs.TryGetValue(path, out prefab))
            {
                return prefab;
            }
            string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            if (file == null)
            {
                return null;
            }
            // Every file comes back as a TextAsset, whatever its extension, while Unity returns
            // the asset type it imported, such as a Texture2D for an image.
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Starts at 2 here, and EngineLoop.Reset sets it back to 2, while Unity takes the starting
        /// level from the project's quality settings.
        /// </summary>
        internal static int sLevel = 2;

        public static void SetQualityLevel(int index)
        {
            sLevel = index;
        }

        public static int GetQualityLevel()
        {
            return sLevel;
        }
    }

    public static class SystemInfo
    {
        /// <summary>Settable in the stand-in, as each phone has its own.</summary>
        public static string deviceUniqueIdentifier { get; set; } = "0123456789abcdef0123456789abcdef";
    }

    public static class JsonUtility
    {
        /// <summary>Maps the JSON onto the public fields of a new T.</summary>
        public static T FromJson<T>(string json)
        {
            // System.Text.Json fills public fields and public settable properties here, while
            // Unity's JsonUtility also fills private [SerializeField] fields and ignores
            // properties.
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            mFields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    /// <summary>Posts the form over HTTP; done when the answer (or the failure) arrives.</summary>
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient sClient = new HttpClient();
        private volatile bool mDone;

        public WWW(string url, WWWForm form)
        {
            sClient.PostAsync(url, new FormUrlEncodedContent(form.mFields)).ContinueWith(task =>
            {
                try
                {
                    var response = task.Result;
                    text = response.Content.ReadAsStringAsync().Result;
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    text = "";
                    error = (e.InnerException ?? e).Message;
                }
                mDone = true;
            });
        }

        public string text { get; private set; } = "";
        public string error { get; private set; }

        public override bool keepWaiting
        {
            get { return !mDone; }
        }
    }
}
