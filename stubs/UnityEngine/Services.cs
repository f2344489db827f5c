// Stand-in of the Unity engine, not the engine itself: Application, PlayerPrefs, Resources,
// JsonUtility and WWW, with just the members that the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");

        /// <summary>
        /// A per-user folder, made when first asked for; tests may point it at a temporary one.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        /// <summary>
        /// Set by Quit; the start program ends when it sees it.
        /// </summary>
        public static bool IsQuitRequested { get; private set; }

        public static void Quit()
        {
            IsQuitRequested = true;
        }
    }

    /// <summary>
    /// Kept in a small file in Application.persistentDataPath, so settings outlive the run.
    /// </summary>
    public static class PlayerPrefs
    {
        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath))
            {
                return new Dictionary<string, string>();
            }
            return File.ReadAllLines(FilePath).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string value;
            return Read().TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value.ToString();
            File.WriteAllLines(FilePath, prefs.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public static class Resources
    {
        /// <summary>
        /// One asset per file in Resources/path beside the program, ordered by file name and named
        /// after it.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object, new()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            return Directory.GetFiles(folder).OrderBy(file => file, StringComparer.Ordinal)
                .Select(file => new T { name = Path.GetFileNameWithoutExtension(file) }).ToArray();
        }
    }

    /// <summary>
    /// The public instance fields of an object. A Unity object is written as {"instanceID":N} and read
    /// back as the live object with that id; everything else goes through System.Text.Json.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            JsonObject json = new JsonObject();
            foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                json[field.Name] = ToNode(field.GetValue(obj));
            }
            return json.ToJsonString();
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonObject values = JsonNode.Parse(json).AsObject();
            foreach (FieldInfo field in objectToOverwrite.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                JsonNode value;
                if (values.TryGetPropertyValue(field.Name, out value))
                {
                    field.SetValue(objectToOverwrite, FromNode(value, field.FieldType));
                }
            }
        }

        static JsonNode ToNode(object value)
        {
            if (value is Object)
            {
                return new JsonObject { ["instanceID"] = ((Object)value).GetInstanceID() };
            }
            if (value is IList)
            {
                return new JsonArray(((IList)value).Cast<object>().Select(ToNode).ToArray());
            }
            return JsonSerializer.SerializeToNode(value, options);
        }

        static object FromNode(JsonNode node, Type type)
        {
            if (node == null)
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return PlayerLoop.Find((int)node["instanceID"]);
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JsonNode item in node.AsArray())
                {
                    items.Add(FromNode(item, element));
                }
                if (!type.IsArray)
                {
                    return items;
                }
                Array array = Array.CreateInstance(element, items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            return node.Deserialize(type, options);
        }
    }

    /// <summary>
    /// There is no network here: the request never finishes and error stays null.
    /// </summary>
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
        }

        public void Dispose()
        {
        }

        public string error
        {
            get { return null; }
        }
    }
}
