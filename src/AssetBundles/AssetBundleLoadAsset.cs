/*
 * Asset bundle load operations that can be yielded from a coroutine. Each implements IEnumerator,
 * and MoveNext returns true until IsDone. MoveNext never calls Update, so Update must be called
 * elsewhere to advance the work; it returns true while more calls are needed. The variants work as
 * follows: one returns an already-loaded object at once; one publishes a loaded manifest to
 * AssetBundleManager when its request finishes; one waits for a named bundle to appear in
 * AssetBundleManager or report an error. LoadedAssetBundle pairs a bundle with a reference count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles {

    // Base class for all different kinds of load operations.
    // This is an abstract class and has to be derived from.
    public abstract class AssetBundleLoadOperation : IEnumerator {

        public abstract bool Update();

        public abstract bool IsDone();

        /// <summary>
        /// A null Current makes a Unity coroutine wait one frame before checking MoveNext again.
        /// </summary>
        public object Current {
            get {
                return null;
            }
        }

        public bool MoveNext() {
            return !IsDone();
        }

        /// <summary>
        /// Does nothing, so an operation cannot be rewound.
        /// </summary>
        public void Reset() {
        }
    }

    public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation {

        public abstract T GetAsset<T>() where T : UnityEngine.Object;
    }

    // Returns an asset that has already been loaded
    public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation {
        Object m_SimulatedObject;

        public AssetBundleLoadAssetOperationSimulation(Object simulatedObject) {
            m_SimulatedObject = simulatedObject;
        }

        public override T GetAsset<T>() {
            // The as cast yields null instead of throwing when the stored object is not a T.
            return m_SimulatedObject as T;
        }

        // Nothing to Update as this is sync Interface.
        public override bool Update() {
            return false;
        }

        public override bool IsDone() {
            return true;
        }
    }

    // Operation class for loading AssetBundleManifest.
    public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull {
        public AssetBundleLoadManifestOperation(string bundleName, string assetName, System.Type type)
            : base(bundleName, assetName, type) {

        }

        public override bool Update() {
            // The base update runs first. m_Request comes from the base class, and once it is done
            // the manifest is stored globally and false tells the caller to stop updating.
            base.Update();

            if (m_Request != null && m_Request.isDone) {
                //Store the assetbundle manifest to the global data.
                AssetBundleManager.AssetBundleManifestObject = GetAsset<AssetBundleManifest>();
                return false;
            }

            return true;
        }
    }

    // assetbundle self load operate
    public class AssetBundleLoadSelfOperation : AssetBundleLoadOperation {

        string m_AssetBundleName;
        string m_DownloadingError;
        LoadedAssetBundle m_AssetBundle;

        public AssetBundleLoadSelfOperation(string assetbundleName)
        {
            m_AssetBundleName = assetbundleName;
        }

        public override bool IsDone() {
            // Done once either the bundle was found or an error was reported. While the bundle is
            // still loading, both stay unset.
            return m_AssetBundle != null || !string.IsNullOrEmpty(m_DownloadingError);
        }

        public bool hasError {
            get {
                return !string.IsNullOrEmpty(m_DownloadingError);
            }
        }

        public string error {
            get {
                return m_DownloadingError;
            }
        }

        // Returns true if more Update calls are required.
        public override bool Update() {
            // The out argument overwrites m_DownloadingError on every call, so hasError and error
            // reflect the latest lookup.
            LoadedAssetBundle assetBundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
            if (assetBundle != null)
            {
                m_AssetBundle = assetBundle;
                return false;
            }
            if (!string.IsNullOrEmpty(m_DownloadingError))
            {
                return false;
            }

            return true; // 正在加
        }
    }

    // Loaded assetBundle and its reference count.
    public class LoadedAssetBundle {
        public AssetBundle m_AssetBundle;
        public int m_ReferencedCount;

        public LoadedAssetBundle(AssetBundle assetBundle) {
            m_AssetBundle = assetBundle;
            // A new entry already counts one reference.
            m_ReferencedCount = 1;
        }
    }

}
