using System.IO;
using UnityEngine;

namespace SelleNix.IO
{
    /// <summary>Objects kept as JSON files under Application.persistentDataPath, named after their type unless named.</summary>
    public static class IOUtil
    {
        static string PathOf<T>(string name) => Path.Combine(Application.persistentDataPath, name ?? typeof(T).Name);

        public static void SerializeObjectToFile<T>(T obj, string name = null)
        {
            File.WriteAllText(PathOf<T>(name), JsonUtility.ToJson(obj));
        }

        /// <summary>The stored object, or default when there is no file.</summary>
        public static T DeserializeObjectFromFile<T>(string name = null)
        {
            var path = PathOf<T>(name);
            return File.Exists(path) ? JsonUtility.FromJson<T>(File.ReadAllText(path)) : default(T);
        }
    }
}
