// Stand-in for UnityEngine's AssetBundle API (Unity's engine, not available here): a bundle is a file name and
// the assets a host or test registered under it with Resources.Register; nothing is decoded. The manifest lists
// the other files of its bundle's folder, the bundles built beside it.
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundleManifest : Object
    {
        internal string[] bundles = new string[0];
        public string[] GetAllAssetBundles() { return bundles; }
    }

    public class AssetBundle : Object
    {
        string path;
        public static AssetBundle LoadFromFile(string path)
        {
            return File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path), path = path } : null;
        }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, System.Type type)
        {
            if (type == typeof(AssetBundleManifest))
                return new AssetBundleManifest { name = name, bundles = Directory.GetFiles(Path.GetDirectoryName(path)).Select(Path.GetFileName).Where(f => f != this.name).ToArray() };
            return Resources.Load(name, type);
        }
        public AssetBundleRequest LoadAssetAsync(string name, System.Type type) { return new AssetBundleRequest { asset = LoadAsset(name, type) }; }
    }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; private set; }
    }
}
