public interface SceneEventInterface
{
    void OnSceneEvent(SceneEvent sceneEvent);
}
