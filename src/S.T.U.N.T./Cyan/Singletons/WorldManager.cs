/*
 * Keeps a static day counter and landmark list for the game. Update watches the sky controller's
 * hour and, when it wraps past midnight, increments DayCounter, which raises DayCounterChange.
 * Leaving a game resets the counter, drops its listeners and clears the landmarks.
 * RestoreLandmarks applies landmark data from a network message to registered landmarks matched by
 * unique index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Class for handling the dayCounter aswell.
/// </summary>
public class WorldManager : MonoBehaviour, SceneEventInterface {
    public static Action<int> DayCounterChange;

    public static List<Landmark> AllLandmarks = new List<Landmark> ();

    private static int dayCounter;
    public static int DayCounter {
        get {
            return dayCounter;
        }
        set {
            dayCounter = value;
            // Listeners receive the value only after it is stored.
            if (DayCounterChange != null) {
                DayCounterChange (dayCounter);
            }
        }
    }

    private Network_Host network_host;
    private Dravelin_Network network;

    private void Start () {
        network = ComponentManager<Dravelin_Network>.Value;
        network_host = ComponentManager<Network_Host>.Value;
    }

    void SceneEventInterface.OnSceneEvent (SceneEvent sceneEvent) {
        if (sceneEvent == SceneEvent.LeaveGame) {
            // Setting 0 still notifies the current listeners once before they are dropped on the
            // next line.
            DayCounter = 0;
            DayCounterChange = null;
            AllLandmarks.Clear ();
        }
    }

    float previousTime;

    private void Update () {
        float _newTime = network_host.skyController.timeOfDay.hour;
        // A day counts only when one frame's hour is between 23 and 24 and the next is in [0, 1),
        // for example 23.98 then 0.02; a larger jump across midnight is not counted.
        if (previousTime > 23 && previousTime < 24 && _newTime < 1 && _newTime >= 0) {
            DayCounter++;
        }
        previousTime = network_host.skyController.timeOfDay.hour;
    }

    public void RestoreLandmarks (Message_WorldManager_CreateLandmarks msg) {
        for (int i = 0; i < msg.rgdLandmarks.Length; i++) {
            RGD_Landmark _rgdLandmark = msg.rgdLandmarks [i];
            // Entries with no matching registered landmark are skipped.
            Landmark _landmark = AllLandmarks.Find (l => l.uniqueLandmarkIndex == _rgdLandmark.uniqueLandmarkIndex);
            if (_landmark != null) {
                _rgdLandmark.RestoreLandmark (_landmark, Dravelin_Network.IsHost);
            }
        }
    }
}

[System.Serializable]
public class Message_WorldManager_CreateLandmarks : Message_NetworkBehaviour {
    public RGD_Landmark[] rgdLandmarks;

    public Message_WorldManager_CreateLandmarks (Messages type, MonoBehaviour_Network behaviour) : base (type, behaviour) {
        // Captures every landmark registered when the message is built, in list order.
        rgdLandmarks = new RGD_Landmark[WorldManager.AllLandmarks.Count];
        for (int i = 0; i < rgdLandmarks.Length; i++) {
            rgdLandmarks [i] = new RGD_Landmark (WorldManager.AllLandmarks.ElementAt (i));
        }
    }
}
