// Stand-in for UnityEngine.SceneManagement (Unity's engine, not available here): scenes are editor content, so
// LoadScene records the request and raises sceneLoaded; a host or test builds the objects a scene would hold.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "Boot" };
        /// <summary>Every scene name asked for by LoadScene, in order.</summary>
        public static readonly List<string> loadRequests = new List<string>();
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            loadRequests.Add(sceneName);
            active = new Scene { name = sceneName, buildIndex = loadRequests.Count };
            sceneLoaded?.Invoke(active, mode);
        }

        internal static void ResetScenes()
        {
            active = new Scene { name = "Boot" };
            loadRequests.Clear();
            sceneLoaded = null;
        }
    }
}
