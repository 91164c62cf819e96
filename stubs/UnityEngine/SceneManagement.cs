// Stand-in for UnityEngine.SceneManagement (Unity's engine, not available here): scenes are editor content, so
// LoadScene records the request; a host or test builds the objects a scene would hold.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "Boot" };
        /// <summary>Every scene name asked for by LoadScene, in order.</summary>
        public static readonly List<string> loadRequests = new List<string>();

        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName)
        {
            loadRequests.Add(sceneName);
            active = new Scene { name = sceneName };
        }

        internal static void ResetScenes()
        {
            active = new Scene { name = "Boot" };
            loadRequests.Clear();
        }
    }
}
