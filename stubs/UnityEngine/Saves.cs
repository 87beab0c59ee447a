// Stand-in for the Unity engine: PlayerPrefs, kept in a file under Application.persistentDataPath
// so saves outlive a restart, and JsonUtility over fields only (public or [SerializeField]; no
// properties, no statics), written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonNode> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, JsonNode> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, JsonNode>();
                    if (File.Exists(FilePath))
                    {
                        foreach (KeyValuePair<string, JsonNode> pair in JsonNode.Parse(File.ReadAllText(FilePath)).AsObject())
                        {
                            values[pair.Key] = pair.Value?.DeepClone();
                        }
                    }
                }

                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = JsonValue.Create(value);
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out JsonNode node) && node is JsonValue v && v.TryGetValue(out string s) ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = JsonValue.Create(value);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out JsonNode node) && node is JsonValue v && v.TryGetValue(out int i) ? i : defaultValue;
        }

        /// <summary>
        /// Only this call writes the file. Unity also writes prefs when the application quits, but
        /// here a value set without Save is lost once the cache is reloaded.
        /// </summary>
        public static void Save()
        {
            JsonObject all = new JsonObject();
            foreach (KeyValuePair<string, JsonNode> pair in Values)
            {
                all[pair.Key] = pair.Value?.DeepClone();
            }

            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, all.ToJsonString());
        }

        internal static void Reload()
        {
            values = null;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return obj == null ? "" : Write(obj).ToJsonString();
        }

        /// <summary>
        /// An empty string gives null.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }

            return (T)Read(JsonNode.Parse(json), typeof(T));
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsDefined(typeof(NonSerializedAttribute), false))
                {
                    yield return field;
                }
            }
        }

        private static JsonNode Write(object value)
        {
            // A null field is written as JSON null here. Unity's JsonUtility keeps no nulls and
            // writes an empty string or a default object in its place.
            if (value == null)
            {
                return null;
            }

            Type type = value.GetType();
            if (type.IsEnum)
            {
                return JsonValue.Create(Convert.ToInt32(value));
            }

            if (type.IsPrimitive || value is string)
            {
                return JsonValue.Create(JsonSerializer.SerializeToElement(value, type));
            }

            if (value is IList list)
            {
                JsonArray array = new JsonArray();
                foreach (object item in list)
                {
                    array.Add(Write(item));
                }

                return array;
            }

            // This stub writes any class field by field. Unity writes a nested class field only
            // when its type is marked [Serializable].
            JsonObject node = new JsonObject();
            foreach (FieldInfo field in Fields(type))
            {
                node[field.Name] = Write(field.GetValue(value));
            }

            return node;
        }

        private static object Read(JsonNode node, Type type)
        {
            if (node == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }

            if (type.IsEnum)
            {
                return Enum.ToObject(type, node.GetValue<int>());
            }

            if (type.IsPrimitive || type == typeof(string))
            {
                return node.Deserialize(type);
            }

            if (type.IsArray)
            {
                JsonArray items = node.AsArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(Read(items[i], type.GetElementType()), i);
                }

                return array;
            }

            if (typeof(IList).IsAssignableFrom(type))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonNode item in node.AsArray())
                {
                    list.Add(Read(item, type.GetGenericArguments()[0]));
                }

                return list;
            }

            object obj = Activator.CreateInstance(type, true);
            JsonObject fields = node.AsObject();
            foreach (FieldInfo field in Fields(type))
            {
                if (fields.TryGetPropertyValue(field.Name, out JsonNode value))
                {
                    field.SetValue(obj, Read(value, field.FieldType));
                }
            }

            return obj;
        }
    }
}
