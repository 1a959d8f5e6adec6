// Stand-in for Unity's SceneManager: loading a scene builds what the host registered under its name.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }

        public bool IsValid()
        {
            return name != null;
        }
    }

    public static class SceneManager
    {
        internal static Scene activeScene;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.RequestScene(sceneName);
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            go.transform.root.gameObject.dontDestroyOnLoad = false;
        }

        internal static void RaiseSceneLoaded()
        {
            sceneLoaded?.Invoke(activeScene, LoadSceneMode.Single);
        }
    }
}
