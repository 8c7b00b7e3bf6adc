// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are the names the host registered, each a root object with its Logic.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal Scene(string name, int index) { this.name = name; buildIndex = index; }
        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseSceneLoaded(Scene s, LoadSceneMode mode)
        {
            try { sceneLoaded?.Invoke(s, mode); } catch (Exception e) { Engine.ReportException(e); }
        }
        internal static void Reset() { sceneLoaded = null; }

        public static Scene GetActiveScene() => new Scene(Engine.CurrentSceneName, Engine.CurrentSceneIndex);

        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.LoadScene(sceneName, mode);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Engine.LoadScene(NameAt(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.LoadSceneAsync(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.LoadSceneAsync(NameAt(sceneBuildIndex), LoadSceneMode.Single);
        /// <summary>
        /// An index with no registered scene becomes a name such as "#7" (for 7) and goes on to
        /// Engine like any other name, where Unity itself refuses the index with a logged error.
        /// </summary>
        static string NameAt(int i) => i >= 0 && i < Engine.SceneNames.Count ? Engine.SceneNames[i] : "#" + i;
    }
}
