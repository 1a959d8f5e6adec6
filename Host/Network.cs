using UnityEngine;

public static partial class Scenes
{
    /// <summary>The persistent network object that both scenes hold (Unity keeps the first one across loads).</summary>
    public static void CreateNetwork()
    {
        if (ComponentManager<Dravelin_Network>.Value != null)
        {
            return;
        }
        GameObject go = new GameObject("Network");
        Dravelin_Network network = go.AddComponent<Dravelin_Network>();
        network.playerPrefab = PlayerPrefab();
        network.connectTimeoutTime = 10f;
        go.AddComponent<LoadSceneManager>();
        go.AddComponent<NetworkUpdateManager>();
    }
}
