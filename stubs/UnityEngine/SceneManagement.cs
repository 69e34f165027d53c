// Stand-in for the Unity engine, written for this build: UnityEngine.SceneManagement.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_Name;
        internal int m_Index;
        public string name { get { return m_Name; } }
        public int buildIndex { get { return m_Index; } }
        public bool isLoaded { get { return m_Name == Engine.s_LoadedLevelName; } }
        public bool IsValid() { return !string.IsNullOrEmpty(m_Name); }
        public GameObject[] GetRootGameObjects()
        {
            System.Collections.Generic.List<GameObject> roots = new System.Collections.Generic.List<GameObject>();
            foreach (GameObject go in Engine.s_Roots) if (!go.m_DontDestroyOnLoad && !go.m_Destroyed) roots.Add(go);
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseSceneLoaded(string name)
        {
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }
        public static int sceneCount { get { return 1; } }
        public static int sceneCountInBuildSettings { get { return Host.SceneNames.Count; } }
        public static Scene GetActiveScene() { return new Scene { m_Name = Engine.s_LoadedLevelName, m_Index = Engine.s_LoadedLevelIndex }; }
        public static void LoadScene(string sceneName) { Engine.RequestSceneLoad(sceneName); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestSceneLoad(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestSceneLoad(Host.SceneName(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestSceneLoad(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.RequestSceneLoad(sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.RequestSceneLoad(Host.SceneName(sceneBuildIndex)); }
    }
}
