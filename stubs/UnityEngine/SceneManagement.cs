// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement): one active scene,
// loaded by name through the builder the host registered (EngineHost.RegisterScene).
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
        /// <summary>The root objects, in order, except those kept by DontDestroyOnLoad.</summary>
        public GameObject[] GetRootGameObjects() => Engine.roots.Select(t => t.gameObject).Where(g => !g.dontDestroyOnLoad).ToArray();
    }

    public static class SceneManager
    {
        internal static Scene active = new Scene("");
        public static Scene GetActiveScene() => active;
        /// <summary>Unloads the current scene and builds the named one at the end of this frame.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        /// <summary>As LoadScene; done from the next frame on.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            var op = new AsyncOperation();
            Engine.Later(() => op.m_done = true);
            return op;
        }
    }
}
