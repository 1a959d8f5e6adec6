using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneManager : MonoBehaviour
{
    public static bool IsLoadingScene { get; private set; }

    public static bool IsGameSceneLoaded => !IsLoadingScene && SceneManager.GetActiveScene().name == Dravelin_Network.GameSceneName;

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public void LoadScene(string sceneName, bool additive)
    {
        IsLoadingScene = true;
        Helper.BroadCastToScene(SceneEvent.Change);
        SceneManager.LoadScene(sceneName, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        IsLoadingScene = false;

        if (scene.name == Dravelin_Network.GameSceneName)
        {
            ComponentManager<SceneLoader>.Value.LoadScenes();
        }
    }
}
