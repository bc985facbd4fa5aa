// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement): one active scene,
// loaded by name through the builder the host registered (EngineHost.RegisterScene).
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string m_name;
        internal Scene(string name) { m_name = name; }
        public string name => m_name;
        public bool isLoaded => !string.IsNullOrEmpty(m_name);
        public bool IsValid() => isLoaded;
        public int buildIndex => Engine.scenes.Keys.ToList().IndexOf(m_name);
        public GameObject[] GetRootGameObjects() => Engine.roots.Select(t => t.gameObject).Where(g => !g.dontDestroyOnLoad).ToArray();
        public static bool operator ==(Scene a, Scene b) => a.m_name == b.m_name;
        public static bool operator !=(Scene a, Scene b) => a.m_name != b.m_name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => m_name?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        internal static Scene active = new Scene("");
        public static Scene GetActiveScene() => active;
        /// <summary>Unloads the current scene and builds the named one at the end of this frame.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(Engine.scenes.Keys.ElementAt(sceneBuildIndex));
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            var op = new AsyncOperation();
            Engine.Later(() => op.m_done = true);
            return op;
        }
    }
}
