// Stand-in for the Unity engine's application services (host program, not rebuilt): paths, version,
// the log and JsonUtility with the engine's field rules, over Newtonsoft.
using System;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        /// <summary>The environment variable that names the folder holding the builder's data and cache.</summary>
        public const string DataRootVariable = "WORLDBUILDER_DATA";

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Raised by Quit, as the behaviours get OnApplicationQuit; the host ends its loop on it.</summary>
        public static event Action quitting;

        static string DataRoot
        {
            get
            {
                string root = Environment.GetEnvironmentVariable(DataRootVariable);
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WorldBuilder");
                return root;
            }
        }

        public static string persistentDataPath => Create(Path.Combine(DataRoot, "Persistent"));
        public static string temporaryCachePath => Create(Path.Combine(DataRoot, "Cache"));
        /// <summary>The data shipped with the program, in StreamingAssets beside it.</summary>
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>The product version of the program the host runs.</summary>
        public static string version
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                return entry?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0]
                    ?? entry?.GetName().Version?.ToString() ?? "0";
            }
        }

        /// <summary>The host has no browser: it prints the address it was asked to open.</summary>
        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);

        public static void Quit()
        {
            quitting?.Invoke();
            FrameLoop.Quit();
        }

        static string Create(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        [ThreadStatic] static bool s_InLogCallback;

        /// <summary>A message logged by a log callback goes to the console only, not to the callbacks again.</summary>
        internal static void Log(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine(text);
            if (s_InLogCallback)
                return;
            s_InLogCallback = true;
            try
            {
                logMessageReceived?.Invoke(text, Environment.StackTrace, type);
            }
            finally
            {
                s_InLogCallback = false;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(LogType.Log, message);
        public static void LogWarning(object message) => Application.Log(LogType.Warning, message);
        public static void LogError(object message) => Application.Log(LogType.Error, message);
        public static void LogException(Exception exception) => Application.Log(LogType.Exception, exception);
    }

    /// <summary>
    /// Writes and reads public fields and fields marked [SerializeField], never properties, as the
    /// engine's serializer does.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, s_Settings);

        class FieldResolver : DefaultContractResolver
        {
            protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new System.Collections.Generic.List<MemberInfo>();
                for (Type type = objectType; type != null && type != typeof(object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsNotSerialized && !field.IsInitOnly)
                            members.Add(field);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }
}
