// Stand-in for the Unity engine, written for this build: UnityEngine.SceneManagement.
using System;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scene has no name or buildIndex here, unlike Unity's Scene.
    /// </summary>
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_Name;
        internal int m_Index;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseSceneLoaded(string name)
        {
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }
        public static Scene GetActiveScene() { return new Scene { m_Name = Engine.s_LoadedLevelName, m_Index = Engine.s_LoadedLevelIndex }; }
    }
}
