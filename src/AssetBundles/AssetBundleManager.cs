/*
 * Keeps the loaded asset bundles (by name, from StreamingAssets/AssetBundles/<platform>) and the
 * manifest, records the bundles that failed to load, and advances the load operations in flight
 * once a frame from its own object until each is done.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AssetBundles
{
    /// <summary>
    /// Each bundle name can be recorded twice: as a loaded bundle and as an error. Because
    /// GetLoadedAssetBundle checks the error first, a recorded error always hides the bundle.
    /// </summary>
    public class AssetBundleManager : MonoBehaviour
    {
        /// <summary>
        /// Holds the loaded bundles by name. Loading the same name again only raises that bundle's
        /// reference count.
        /// </summary>
        static readonly Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
        /// <summary>
        /// Holds the load failure message for each bundle name.
        /// </summary>
        static readonly Dictionary<string, string> m_DownloadingErrors = new Dictionary<string, string>();
        /// <summary>
        /// Holds the operations that Update advances. The list is static, so every Track call adds
        /// to the one list that the single host object drives.
        /// </summary>
        static readonly List<AssetBundleLoadOperation> m_InProgressOperations = new List<AssetBundleLoadOperation>();
        static AssetBundleManager _instance;

        public static AssetBundleManifest AssetBundleManifestObject { get; set; }

        /// <summary>
        /// iPhone and Android players get their own folder. Every other platform, the editor
        /// included, uses "Standalone".
        /// </summary>
        public static string PlatformName => Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : Application.platform == RuntimePlatform.Android ? "Android" : "Standalone";

        /// <summary>
        /// For example, on Android this is &lt;streamingAssetsPath&gt;/AssetBundles/Android.
        /// </summary>
        public static string BundleFolder => Path.Combine(Application.streamingAssetsPath, "AssetBundles", PlatformName);

        public static IEnumerable<LoadedAssetBundle> loadedBundles => m_LoadedAssetBundles.Values;

        /// <summary>Loads the manifest bundle, named after the platform, and its manifest.</summary>
        public static AssetBundleLoadManifestOperation Initialize()
        {
            // Loads the manifest bundle synchronously first, so the operation finds it on its
            // first Update.
            LoadAssetBundle(PlatformName);
            var op = new AssetBundleLoadManifestOperation(PlatformName, "AssetBundleManifest", typeof(AssetBundleManifest));
            Track(op);
            return op;
        }

        public static void LoadAssetBundle(string assetBundleName)
        {
            // A name that is already loaded only gains a reference; the file is not read again.
            if (m_LoadedAssetBundles.TryGetValue(assetBundleName, out var loaded))
            {
                loaded.m_ReferencedCount++;
                return;
            }
            // LoadFromFile blocks until the bundle is read and returns null on failure.
            var bundle = AssetBundle.LoadFromFile(Path.Combine(BundleFolder, assetBundleName));
            // Records the failure so that operations waiting on this name stop polling instead of
            // waiting forever.
            if (bundle == null) m_DownloadingErrors[assetBundleName] = "Failed to load asset bundle " + assetBundleName;
            else m_LoadedAssetBundles[assetBundleName] = new LoadedAssetBundle(bundle);
        }

        public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
        {
            // When no error is recorded, TryGetValue leaves error null. A null result with a null
            // error means the bundle is not loaded yet; a null result with an error means it
            // failed.
            if (m_DownloadingErrors.TryGetValue(assetBundleName, out error)) return null;
            m_LoadedAssetBundles.TryGetValue(assetBundleName, out var bundle);
            return bundle;
        }

        public static void Track(AssetBundleLoadOperation operation)
        {
            // The first Track creates a GameObject that persists across scene loads. Its Update
            // drives the list.
            if (_instance == null)
            {
                _instance = new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            m_InProgressOperations.Add(operation);
        }

        void Update()
        {
            // The index only advances past operations that stay, because RemoveAt shifts the next
            // one into slot i. Count is read on every pass, so an operation tracked during the
            // loop is also updated this frame.
            for (int i = 0; i < m_InProgressOperations.Count;)
            {
                if (!m_InProgressOperations[i].Update()) m_InProgressOperations.RemoveAt(i);
                else i++;
            }
        }
    }

    // Loads an asset from a bundle once the bundle is loaded.
    public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
    {
        protected string m_AssetBundleName;
        protected string m_AssetName;
        protected string m_DownloadingError;
        protected System.Type m_Type;
        protected AssetBundleRequest m_Request;

        public AssetBundleLoadAssetOperationFull(string bundleName, string assetName, System.Type type)
        {
            m_AssetBundleName = bundleName;
            m_AssetName = assetName;
            m_Type = type;
        }

        public override T GetAsset<T>()
        {
            return m_Request != null && m_Request.isDone ? m_Request.asset as T : null;
        }

        // Returns true if more Update calls are required.
        public override bool Update()
        {
            // Once the asset request exists, nothing more needs polling; IsDone follows the
            // request from then on.
            if (m_Request != null) return false;
            var bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
            // Keeps polling while the bundle is neither loaded nor failed. An error stops it, for
            // example "Failed to load asset bundle x".
            if (bundle == null) return string.IsNullOrEmpty(m_DownloadingError);
            m_Request = bundle.m_AssetBundle.LoadAssetAsync(m_AssetName, m_Type);
            return false;
        }

        /// <summary>
        /// Done when the bundle failed or the asset request has finished.
        /// </summary>
        public override bool IsDone()
        {
            return !string.IsNullOrEmpty(m_DownloadingError) || (m_Request != null && m_Request.isDone);
        }

        public string error => m_DownloadingError;
    }
}
