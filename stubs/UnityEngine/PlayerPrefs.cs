// Stand-in for the Unity engine's UnityEngine.PlayerPrefs (not the real engine): int and string
// values by key, kept in memory and written to PlayerPrefs.json in Application.persistentDataPath on
// every change, so they last across runs. A key holds one kind of value; reading it as another kind
// gives the default.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's PlayerPrefs, which keeps values in memory and writes them to the platform's
    /// own store (such as the registry on Windows) only on PlayerPrefs.Save or when the application
    /// quits, this stub writes a JSON file under Application.persistentDataPath after every change,
    /// and it has no float values and no Save method.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private static string loadedFrom;

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value = Get(key);
            return value is int ? (int)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? string.Empty);
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            object value = Get(key);
            return value is string ? (string)value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Get(key) != null;
        }

        public static void DeleteKey(string key)
        {
            Load();
            if (values.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Load();
            values.Clear();
            Save();
        }

        private static object Get(string key)
        {
            Load();
            object value;
            return key != null && values.TryGetValue(key, out value) ? value : null;
        }

        private static void Set(string key, object value)
        {
            Load();
            values[key] = value;
            Save();
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        /// <summary>(Re)reads the file when the data folder is not the one last read.</summary>
        private static void Load()
        {
            string path = FilePath;
            if (path == loadedFrom)
            {
                return;
            }
            loadedFrom = path;
            values.Clear();
            if (!File.Exists(path))
            {
                return;
            }
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonProperty entry in document.RootElement.EnumerateObject())
                {
                    string kind = entry.Value.GetProperty("type").GetString();
                    JsonElement value = entry.Value.GetProperty("value");
                    if (kind == "int")
                    {
                        values[entry.Name] = value.GetInt32();
                    }
                    else
                    {
                        values[entry.Name] = value.GetString();
                    }
                }
            }
        }

        private static void Save()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    writer.WriteStartObject();
                    foreach (KeyValuePair<string, object> entry in values)
                    {
                        writer.WriteStartObject(entry.Key);
                        if (entry.Value is int)
                        {
                            writer.WriteString("type", "int");
                            writer.WriteNumber("value", (int)entry.Value);
                        }
                        else
                        {
                            writer.WriteString("type", "string");
                            writer.WriteString("value", (string)entry.Value);
                        }
                        writer.WriteEndObject();
                    }
                    writer.WriteEndObject();
                }
                File.WriteAllBytes(FilePath, stream.ToArray());
            }
        }
    }
}
