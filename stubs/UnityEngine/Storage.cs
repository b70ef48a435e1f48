// Stand-in for Unity's PlayerPrefs and Resources (the Unity engine is not rebuilt).
// PlayerPrefs live in a JSON file so progress lasts between runs; Resources.Load reads the
// game's Resources folder as copied beside the program: <path>.txt as a TextAsset, <path>.json
// as the requested ScriptableObject type.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string path = "playerprefs.json";
        static JObject store;

        /// <summary>Settable by the host and the tests: the file the prefs are kept in.</summary>
        public static string FilePath
        {
            get { return path; }
            set { path = value; store = null; }
        }

        static JObject Store
        {
            get
            {
                if (store == null)
                    store = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
                return store;
            }
        }

        static void Save() { File.WriteAllText(path, Store.ToString()); }

        public static bool HasKey(string key) { return Store.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            Store.Remove(key);
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            var value = Store[key];
            return value != null && value.Type == JTokenType.Integer ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Store[key] = value;
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            var value = Store[key];
            return value != null && value.Type == JTokenType.String ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Store[key] = value;
            Save();
        }
    }

    public class ScriptableObject : Object { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(TextAsset));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && File.Exists(file + ".json"))
                return (Object)JsonConvert.DeserializeObject(File.ReadAllText(file + ".json"), systemTypeInstance, new StringEnumConverter());
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".txt"))
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
            return null;
        }
    }
}
