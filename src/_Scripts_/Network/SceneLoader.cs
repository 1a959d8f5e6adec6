using UnityEngine;

public class SceneLoader : MonoBehaviour, SceneEventInterface
{
    private void Awake()
    {
        ComponentManager<SceneLoader>.Value = this;
    }

    // The landmarks are part of the game scene itself, so they are loaded once the game scene is.
    public void LoadScenes()
    {
        Dravelin_Network.IsAllLandmarksLoaded = true;
    }

    void SceneEventInterface.OnSceneEvent(SceneEvent sceneEvent)
    {
        if (sceneEvent == SceneEvent.LeaveGame)
        {
            Dravelin_Network.IsAllLandmarksLoaded = false;
        }
    }
}
