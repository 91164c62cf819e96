// Stand-in for UnityEngine (Unity's engine, not available here): Resources (every Resources folder under
// Application.dataPath), TextAsset, and JsonUtility over public and [SerializeField] fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { _bytes = bytes; }
        public string text
        {
            get
            {
                var s = Encoding.UTF8.GetString(_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public override string ToString() { return text; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>
    /// Loads from every folder named Resources under Application.dataPath: a TextAsset from any file, a
    /// ScriptableObject from a .json of its fields, an AudioClip/Texture2D/Sprite placeholder from any file
    /// of that name. Prefabs are editor content: a host or test registers the object built in their place.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static List<string> folders;

        /// <summary>Stands an object (a prefab built by a host or test) at a Resources path.</summary>
        public static void Register(string path, Object obj) { registered[path] = obj; }

        internal static void ClearCache() { registered.Clear(); cache.Clear(); folders = null; }

        static IEnumerable<string> Folders()
        {
            if (folders == null)
            {
                folders = new List<string>();
                var root = Application.dataPath;
                if (Directory.Exists(root))
                    foreach (var d in Directory.EnumerateDirectories(root, "Resources", SearchOption.AllDirectories))
                        if (!d.Contains(Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar) && !d.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar) && !d.Contains(".git"))
                            folders.Add(d);
            }
            return folders;
        }

        static string FindFile(string path, string ext = null)
        {
            foreach (var folder in Folders())
            {
                var dir = Path.GetDirectoryName(Path.Combine(folder, path));
                if (!Directory.Exists(dir)) continue;
                var name = Path.GetFileName(path);
                foreach (var f in Directory.EnumerateFiles(dir))
                    if (Path.GetFileNameWithoutExtension(f) == name && (ext == null || f.EndsWith(ext)) && !f.EndsWith(".meta")) return f;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out var r))
            {
                if (type.IsInstanceOfType(r)) return r;
                if (r is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            }
            if (cache.TryGetValue((path, type), out var c) && c) return c;
            Object result = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var f = FindFile(path, ".json");
                if (f != null)
                {
                    var so = ScriptableObject.CreateInstance(type);
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(f), so);
                    so.name = Path.GetFileName(path);
                    result = so;
                }
            }
            else
            {
                var f = FindFile(path);
                if (f == null) return null;
                // Only TextAsset (or Object) takes the file's bytes. An AudioClip comes back empty
                // and a Texture2D, Texture or Sprite comes back as a 2 by 2 placeholder, whatever
                // the file holds. Any other type gives null. Unity loads and decodes the asset
                // itself.
                if (type == typeof(TextAsset) || type == typeof(Object)) result = new TextAsset(File.ReadAllBytes(f));
                else if (type == typeof(AudioClip)) result = new AudioClip();
                else if (type == typeof(Texture2D) || type == typeof(Texture)) result = new Texture2D(2, 2);
                else if (type == typeof(Sprite)) result = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
                if (result != null) result.name = Path.GetFileName(path);
            }
            if (result != null) cache[(path, type)] = result;
            return result;
        }

        /// <summary>
        /// This loads at once, so the request is already done and its asset is set when it is
        /// returned. Unity's LoadAsync finishes on a later frame.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load<T>(path) }; }
        /// <summary>
        /// Only live scene objects known to the engine loop are returned here, inactive ones
        /// included. Unity's FindObjectsOfTypeAll also returns loaded assets such as textures and
        /// prefabs.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return EngineLoop.FindAll(typeof(T)).Cast<T>().ToArray(); }
    }

    /// <summary>JSON of an object's public and [SerializeField] fields, as Unity's JsonUtility writes and reads it.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var node = Write(obj, obj.GetType(), true);
            return node.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var obj = Activator.CreateInstance(type, true);
            return ReadInto(obj, JsonNode.Parse(json) as JsonObject);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            ReadInto(objectToOverwrite, JsonNode.Parse(json) as JsonObject);
        }

        static IEnumerable<FieldInfo> Fields(Type t) { return Cloner.SerializedFields(t); }

        static JsonNode Write(object v, Type declared, bool top = false)
        {
            if (v == null)
            {
                if (declared == typeof(string)) return JsonValue.Create("");
                if (declared.IsArray || IsList(declared)) return new JsonArray();
                if (typeof(Object).IsAssignableFrom(declared)) return new JsonObject { ["instanceID"] = 0 };
                if (declared.IsClass && declared.IsDefined(typeof(SerializableAttribute), false)) v = Activator.CreateInstance(declared, true);
                else return null;
            }
            var t = v.GetType();
            if (v is Object o && !top) return new JsonObject { ["instanceID"] = o ? o.GetInstanceID() : 0 };
            if (v is string s) return JsonValue.Create(s);
            if (v is bool b) return JsonValue.Create(b);
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
            if (v is float f) return JsonValue.Create(f);
            if (v is double d) return JsonValue.Create(d);
            if (t.IsPrimitive) return JsonValue.Create(Convert.ToDecimal(v));
            if (v is AnimationCurve curve)
                return new JsonObject { ["keys"] = new JsonArray(curve.keys.Select(k => (JsonNode)new JsonObject { ["time"] = k.time, ["value"] = k.value, ["inTangent"] = k.inTangent, ["outTangent"] = k.outTangent }).ToArray()) };
            if (v is IList list)
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var arr = new JsonArray();
                foreach (var e in list) arr.Add(Write(e, et));
                return arr;
            }
            if (v is ISerializationCallbackReceiver r) r.OnBeforeSerialize();
            var jo = new JsonObject();
            foreach (var field in Fields(t)) jo[field.Name] = Write(field.GetValue(v), field.FieldType);
            return jo;
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static object ReadInto(object obj, JsonObject jo)
        {
            if (jo == null) return obj;
            foreach (var f in Fields(obj.GetType()))
                if (jo.TryGetPropertyValue(f.Name, out var node))
                {
                    try { f.SetValue(obj, Read(node, f.FieldType, f.GetValue(obj))); }
                    catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is OverflowException) { }
                }
            if (obj is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
            return obj;
        }

        static object Read(JsonNode node, Type t, object existing)
        {
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            if (node == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return node is JsonValue ? node.ToString() : node.ToJsonString();
            if (t == typeof(bool)) return node.GetValue<bool>();
            if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(Number(node)));
            if (t.IsPrimitive) return Convert.ChangeType(Number(node), t, CultureInfo.InvariantCulture);
            if (t == typeof(AnimationCurve))
            {
                var keys = ((node as JsonObject)?["keys"] as JsonArray ?? new JsonArray()).Select(k => new Keyframe(
                    (float)Number(k["time"]), (float)Number(k["value"]), (float)Number(k["inTangent"]), (float)Number(k["outTangent"]))).ToArray();
                return new AnimationCurve(keys);
            }
            if (t.IsArray)
            {
                var items = (node as JsonArray ?? new JsonArray()).Select(n => Read(n, t.GetElementType(), null)).ToArray();
                var a = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
                return a;
            }
            if (IsList(t))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var n in node as JsonArray ?? new JsonArray()) l.Add(Read(n, t.GetGenericArguments()[0], null));
                return l;
            }
            var target = existing ?? Activator.CreateInstance(t, true);
            return ReadInto(target, node as JsonObject);
        }

        static double Number(JsonNode n)
        {
            if (n == null) return 0;
            var v = n.AsValue();
            if (v.TryGetValue<double>(out var d)) return d;
            if (v.TryGetValue<string>(out var s)) return double.Parse(s, CultureInfo.InvariantCulture);
            if (v.TryGetValue<bool>(out var b)) return b ? 1 : 0;
            return 0;
        }
    }
}
