using UnityEngine;

public static class DontDestroyOnLoadManager
{
    public static void AddGameObject(GameObject gameObject)
    {
        Object.DontDestroyOnLoad(gameObject);
    }
}
