// Plain stand-in for Unity's Time, Debug, Application, PlayerPrefs, Resources and JsonUtility (engine not on any registry).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This returns the sum of the simulated frame dt values, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        /// <summary>
        /// This never resets when a scene loads, unlike Unity, where it counts from the latest
        /// level load. It is simply Time.time.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0f; timeScale = 1f; frameCount = 0; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// This is always true here. In Unity it is false in non-development player builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static event Action<string, LogType> logged;

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            logged?.Invoke(text, type);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context object is ignored. Unity uses it to highlight that object in the Editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void ClearDeveloperConsole() { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        static string s_persistentDataPath;
        internal static bool s_quitCancelled, s_quitting;

        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                {
                    s_persistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(s_persistentDataPath))
                        s_persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Game");
                    Directory.CreateDirectory(s_persistentDataPath);
                }
                return s_persistentDataPath;
            }
        }
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "Cache"); } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string version { get { return "1.0"; } }
        public static string productName { get { return "Game"; } }
        public static string unityVersion { get { return "2019.4"; } }
        /// <summary>
        /// This is a fixed string here. Unity's Application.systemLanguage is a SystemLanguage enum
        /// value taken from the OS.
        /// </summary>
        public static string systemLanguage { get { return "English"; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        public static bool isQuitting { get { return s_quitting; } }
        public static string lastOpenedURL { get; private set; }
        public static event Action quitting;

        public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL " + url); }

        // Unity sends OnApplicationQuit to every script; CancelQuit inside it keeps the player running.
        public static void Quit()
        {
            s_quitCancelled = false;
            PlayerLoop.SendToAll("OnApplicationQuit", null);
            if (s_quitCancelled) return;
            quitting?.Invoke();
            s_quitting = true;
        }
        public static void CancelQuit() { s_quitCancelled = true; }

        internal static void Reset() { s_persistentDataPath = null; s_quitting = false; lastOpenedURL = null; quitting = null; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null)
                    s_values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
                return s_values;
            }
        }
        /// <summary>
        /// Every Set and Delete rewrites the whole JSON file at once. Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        /// <summary>
        /// Convert lets a key stored as a string or float be read as an int, for example a stored
        /// "5" reads back as 5. Unity returns the default value when the stored type differs.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) ? Convert.ToSingle(v) : defaultValue; }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) ? Convert.ToString(v) : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
        internal static void Reset() { s_values = null; }
    }

    // Fills fields as Unity's serializer does: public fields and [SerializeField] private ones, no properties.
    class UnityContractResolver : DefaultContractResolver
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly)
                        members.Add(f);
            return members;
        }
        protected override JsonContract CreateContract(Type objectType)
        {
            JsonContract c = base.CreateContract(objectType);
            if (typeof(Object).IsAssignableFrom(objectType)) c.Converter = new ObjectPathConverter();
            if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
            {
                c.OnSerializingCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                c.OnDeserializedCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
            }
            return c;
        }
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty p = base.CreateProperty(member, memberSerialization);
            p.Readable = p.Writable = true;
            return p;
        }
    }

    // A reference to an asset is written as its Resources path; reading it loads that asset (a blank placeholder
    // for missing art).
    class ObjectPathConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return reader.TokenType == JsonToken.String ? Resources.Load((string)reader.Value, objectType) : null;
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // An object reference is written as the object's name string. Unity's JsonUtility
            // writes such references as an instanceID.
            writer.WriteValue(((Object)value)?.name);
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, UnityContractResolver.Settings);
        }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, UnityContractResolver.Settings); }
        public static void FromJsonOverwrite(string json, object target) { JsonConvert.PopulateObject(json, target, UnityContractResolver.Settings); }
    }

    public static class Resources
    {
        // Reads Resources/<path>.json beside the build output into a new object of the asked type.
        public static Object Load(string path) { return Load(path, typeof(ScriptableObject)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
            {
                // When the file is missing, a concrete type other than GameObject or
                // ScriptableObject gets a new blank instance named after the path. Unity's
                // Resources.Load returns null for any missing asset.
                if (typeof(GameObject).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object) || type.IsAbstract) return null;
                var blank = (Object)Cloner.NewInstance(type);
                blank.name = Path.GetFileName(path);
                return blank;
            }
            string json = File.ReadAllText(file);
            Type actual = type;
            var typed = Newtonsoft.Json.Linq.JObject.Parse(json);
            if (typed["$type"] != null)
            {
                string typeName = (string)typed["$type"];
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    if (a.GetType(typeName) is Type t) { actual = t; break; }
                typed.Remove("$type");
            }
            Object obj = typeof(ScriptableObject).IsAssignableFrom(actual) ? ScriptableObject.CreateInstanceUnawake(actual) : (Object)Cloner.NewInstance(actual);
            JsonConvert.PopulateObject(typed.ToString(), obj, UnityContractResolver.Settings);
            obj.name = Path.GetFileName(path);
            if (obj is ScriptableObject so) so.Created();
            return type.IsInstanceOfType(obj) ? obj : null;
        }
        /// <summary>
        /// This releases nothing. It only hands back a fresh AsyncOperation, whereas Unity frees
        /// assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
