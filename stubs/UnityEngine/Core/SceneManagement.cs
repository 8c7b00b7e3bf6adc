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
        public bool isLoaded => name != null;
        public bool IsValid() => name != null;
        public string path => name == null ? null : "Assets/Scenes/" + name + ".unity";
        public GameObject[] GetRootGameObjects()
        {
            var list = new System.Collections.Generic.List<GameObject>();
            foreach (var g in Engine.AllGameObjects) if (g.transform.parent == null) list.Add(g);
            return list.ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => a.name != b.name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        internal static void RaiseSceneLoaded(Scene s, LoadSceneMode mode)
        {
            try { sceneLoaded?.Invoke(s, mode); } catch (Exception e) { Engine.ReportException(e); }
        }
        internal static void Reset() { sceneLoaded = null; sceneUnloaded = null; }

        public static int sceneCount => Engine.CurrentSceneName == null ? 0 : 1;
        public static int sceneCountInBuildSettings => Engine.SceneNames.Count;
        public static Scene GetActiveScene() => new Scene(Engine.CurrentSceneName, Engine.CurrentSceneIndex);
        public static Scene GetSceneByName(string name) => Engine.HasScene(name) ? new Scene(name, Engine.SceneNames.IndexOf(name)) : default;

        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.LoadScene(sceneName, mode);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Engine.LoadScene(NameAt(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.LoadSceneAsync(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.LoadSceneAsync(NameAt(sceneBuildIndex), LoadSceneMode.Single);
        static string NameAt(int i) => i >= 0 && i < Engine.SceneNames.Count ? Engine.SceneNames[i] : "#" + i;
    }
}
