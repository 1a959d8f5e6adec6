/*
 * Drives the game's FMOD audio. A single persistent SoundManager starts the music and ocean
 * emitters, layers snapshot instances for pause and underwater, and switches region ambience on
 * and off as RegionManager reports subregion changes. Join and leave scene events attach and
 * detach the region handler and reset the ocean parameters. Update polls the menu state and the
 * local player's submersion each frame to toggle the pause and underwater snapshots. One-shots
 * play locally, as UI cues, or across the network: the host plays and relays them, while clients
 * forward them to the host inside Message_SoundManager_PlayOneShot. Helper classes wrap snapshot
 * instances and emitters whose stop is delayed by a sustain period.
 */
using FMOD.Studio;
using FMODUnity;
using Steamworks;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoundManager : MonoBehaviour_ID_Network, SceneEventInterface {
    /// <summary>
    /// FMOD event paths set in the inspector; only the networked one-shot path rejects an empty
    /// value, while the others go to RuntimeManager as they are.
    /// </summary>
    [SerializeField, EventRef] private string eventRef_Underwater = string.Empty,
        eventRef_Pause = string.Empty,
        eventRef_BlockBreak = string.Empty,
        eventRef_UI_Click = string.Empty,
        eventRef_UI_Click_Fail = string.Empty,
        eventRef_UI_Hightlight = string.Empty,
        eventRef_UI_MoveItem = string.Empty,
        eventRef_UI_Drop = string.Empty,
        eventRef_UI_OpenMenu = string.Empty;

    [SerializeField] private StudioEventEmitter eventEmitter_Ocean;
    [SerializeField] public StudioEventEmitter eventEmitter_Music;
    [SerializeField] private StudioEventEmitter eventEmitter_PlayerUnderWater;
    /// <summary>
    /// Each entry pairs an emitter with a SubregionComponent_SoundType; OnRegionChanged plays those
    /// whose type is present and sustain-stops the rest.
    /// </summary>
    [SerializeField] private StudioEventEmitterSustain_Ambient[] ambientSounds;
    [SerializeField] private SoundManagerSnaphshot_Ambient[] ambientSnapshots;

    /// <summary>
    /// Created in Start from eventRef_Underwater and eventRef_Pause, and stopped and released in
    /// OnDestroy.
    /// </summary>
    private EventInstance eventInstance_snapshot_UnderWater, eventInstance_snapshot_Pause;

    private Dravelin_Network network;

    public void OnSceneEvent (SceneEvent sceneEvent) {
        if (sceneEvent == SceneEvent.LeaveGame) {

            //Stop all the ambient events
            foreach (StudioEventEmitterSustain_Ambient ambientSound in ambientSounds) {
                // StopHard skips the sustain delay, so no ambience lingers after leaving the game.
                ambientSound.StopHard ();
            }

            //Stop all the ambient snapshots
            foreach (SoundManagerSnaphshot_Ambient ambientSnapshot in ambientSnapshots) {
                ambientSnapshot.snapShot.stop (STOP_MODE.ALLOWFADEOUT);
            }

            SetOceanRoughness (0);
            SetOceanPlayerHeight (0);
            // The pause snapshot keeps running outside a game; JoinGame fades it out again.
            eventInstance_snapshot_Pause.start ();

            RegionManager.OnRegionUpdate -= OnRegionChanged;
        } else if (sceneEvent == SceneEvent.JoinGame) {
            //Start the ocean event
            eventEmitter_Ocean.Play ();
            eventInstance_snapshot_Pause.stop (STOP_MODE.ALLOWFADEOUT);

            // Region ambience is tracked only while in a game; LeaveGame removes this same
            // handler.
            RegionManager.OnRegionUpdate += OnRegionChanged;
        }
    }

    private void OnRegionChanged () {
        //Get all the sound types in the regions
        List<Subregion> _subregions = RegionManager.CurrentSubregions;
        // Collects the sound types of every current subregion; only membership matters below,
        // checked with Contains.
        List<SubregionComponent_SoundType> _soundTypes = new List<SubregionComponent_SoundType> ();
        if (_subregions.ContainsItems ()) {
            foreach (Subregion _subregion in RegionManager.CurrentSubregions) {
                SubregionComponent_Sound _soundComp = _subregion.GetSubRegionComponent<SubregionComponent_Sound> ();
                if (_soundComp != null) {
                    _soundTypes.AddRangeUniqueOnly (_soundComp.soundTypes);
                }
            }
        }


        //Handle the snapshots
        PLAYBACK_STATE _snapshotState = new PLAYBACK_STATE ();
        // The playback state is read first, so start and stop are issued only when a snapshot
        // needs to change, not on every region update.
        foreach (SoundManagerSnaphshot_Ambient _snapshot in ambientSnapshots) {
            _snapshot.snapShot.getPlaybackState (ref _snapshotState);
            if (_soundTypes.Contains (_snapshot.soundType)) {
                //Play if not already playing
                if (_snapshotState == PLAYBACK_STATE.STOPPED) {
                    _snapshot.snapShot.start ();
                }
            } else {
                //Stop if playing
                if (_snapshotState != PLAYBACK_STATE.STOPPED) {
                    _snapshot.snapShot.stop (STOP_MODE.ALLOWFADEOUT);
                }
            }
        }

        //Handle the events
        for (int i = 0; i < ambientSounds.Length; i++) {
            StudioEventEmitterSustain_Ambient _sound = ambientSounds [i];

            // Roughness is pushed to every ambient emitter on each region update, whether it will
            // play or stop.
            _sound.eventEmitter.SetParameter ("roughness", WaterRoughnessManager.Roughness);
            if (_soundTypes.Contains (_sound.soundType)) {
                // Calling Play on an emitter that is already playing still cancels any pending
                // delayed stop in StudioEventEmitterSustain.Play.
                _sound.Play ();
            } else {
                _sound.Stop ();
            }
        }
    }

    private static bool initialized = false;

    private void Awake () {
        // The static flag makes the first instance the only one; any later copy destroys its
        // GameObject before registering anything.
        if (initialized) {
            Destroy (gameObject);
            return;
        }

        initialized = true;
        // Kept across scene loads and published through ComponentManager so other components can
        // reach it.
        DontDestroyOnLoadManager.AddGameObject (gameObject);
        ComponentManager<SoundManager>.Value = this;
        CanvasHelper.MenuOpenEvent += OnMenuOpen;
        CanvasHelper.MenuCloseEvent += OnMenuClose;
    }

    private void Start () {
        network = ComponentManager<Dravelin_Network>.Value;

        eventInstance_snapshot_UnderWater = RuntimeManager.CreateInstance (eventRef_Underwater);
        eventInstance_snapshot_Pause = RuntimeManager.CreateInstance (eventRef_Pause);

        foreach (SoundManagerSnaphshot_Ambient _snapshot in ambientSnapshots) {
            // Each ambient snapshot instance must be created here before OnRegionChanged or
            // OnDestroy touches it.
            _snapshot.Initialize ();
        }

        eventEmitter_Music.Play ();
    }

    private bool underwaterFilter = false;

    private Network_Player player;

    protected override void OnDestroy () {
        base.OnDestroy ();
        underwaterFilter = false;
        // Stops and releases the instances immediately rather than fading them.
        eventInstance_snapshot_UnderWater.stopReleaseClear (STOP_MODE.IMMEDIATE);
        eventInstance_snapshot_Pause.stopReleaseClear (STOP_MODE.IMMEDIATE);
        foreach (SoundManagerSnaphshot_Ambient _snapshot in ambientSnapshots) {
            _snapshot.Destroy ();
        }
    }

    private void OnMenuOpen (MenuType menu) {
        if (menu == MenuType.PauseMenu) {
            eventInstance_snapshot_Pause.start ();
        }
    }

    private void OnMenuClose (MenuType menu) {
        if (menu == MenuType.PauseMenu) {
            // Closing the pause menu cuts the snapshot at once, unlike the fade-out used in
            // Update.
            eventInstance_snapshot_Pause.stop (STOP_MODE.IMMEDIATE);
        }
    }

    private void Update () {
        // Returns until a Network_Player is registered, because HandleUnderWaterFilter
        // dereferences player.
        if (player == null) {
            player = ComponentManager<Network_Player>.Value;
            if (player == null) {
                return;
            }
        }

        PLAYBACK_STATE _pauseState = new PLAYBACK_STATE ();
        eventInstance_snapshot_Pause.getPlaybackState (ref _pauseState);
        // The pause snapshot should run while the pause menu is open in single player, or anywhere
        // in the menu scene; the state checks issue start or stop only on a transition.
        if ((CanvasHelper.ActiveMenu == MenuType.PauseMenu && Dravelin_Network.InSinglePlayerMode) || Dravelin_Network.InMenuScene) {
            if (_pauseState == PLAYBACK_STATE.STOPPED) {
                //Start pause snapshot
                eventInstance_snapshot_Pause.start ();
            }
        } else {
            if (_pauseState != PLAYBACK_STATE.STOPPED) {
                //Stop pause snapshot
                eventInstance_snapshot_Pause.stop (STOP_MODE.ALLOWFADEOUT);
            }
        }

        HandleUnderWaterFilter ();
    }

    private void HandleUnderWaterFilter () {
        if (player.PersonController.SubmersionState == UltimateWater.SubmersionState.Full) {
            // underwaterFilter records the last state, so the snapshot and emitter start once on
            // full submersion and stop once when it ends, not every frame.
            if (!underwaterFilter) {
                underwaterFilter = true;
                eventInstance_snapshot_UnderWater.start ();
                eventEmitter_PlayerUnderWater.Play ();
            }
        } else if (underwaterFilter) {
            underwaterFilter = false;
            eventInstance_snapshot_UnderWater.stop (STOP_MODE.ALLOWFADEOUT);
            eventEmitter_PlayerUnderWater.Stop ();
        }
    }

    public void PlayBlockBreak (Vector3 position, bool withWaterSound) {
        // The height parameter is 0 when the water sound is wanted and 3 otherwise.
        RuntimeManager.PlayOneShot (eventRef_BlockBreak, "height", withWaterSound ? 0 : 3, position);
    }

    #region UI Sounds

    public void PlayUI_Click () {
        RuntimeManager.PlayOneShot (eventRef_UI_Click);
    }

    public void PlayUI_Click_Fail () {
        RuntimeManager.PlayOneShot (eventRef_UI_Click_Fail);
    }

    public void PlayUI_Highlight () {
        RuntimeManager.PlayOneShot (eventRef_UI_Hightlight);
    }

    public void PlayUI_Drop () {
        RuntimeManager.PlayOneShot (eventRef_UI_Drop);
    }

    public void PlayUI_MoveItem () {
        RuntimeManager.PlayOneShot (eventRef_UI_MoveItem);
    }

    public void PlayUI_OpenMenu () {
        RuntimeManager.PlayOneShot (eventRef_UI_OpenMenu);
    }

    #endregion

    #region Networked Sounds

    /// <summary>
    /// The host plays the sound itself and reliably sends it to all others, but only if the path
    /// was non-empty; a client only sends it to the host and does not play it here.
    /// </summary>
    public void PlayOneShotNetworked (string eventRef, Vector3 position) {
        Message_SoundManager_PlayOneShot _message = new Message_SoundManager_PlayOneShot (
                            Messages.SoundManager_PlayOneShot,
                            network.NetworkIDManager,
                            ObjectIndex,
                            eventRef,
                            position);
        if (Dravelin_Network.IsHost) {
            if (PlayOneShot (eventRef, position)) {
                network.RPC (_message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        } else {
            network.SendP2P (network.HostID,
                _message,
                EP2PSend.k_EP2PSendReliable,
                NetworkChannel.Channel_Game);
        }
    }

    /// <summary>
    /// Returns true if the eventRef is valid and was played
    /// </summary>
    private bool PlayOneShot (string eventRef, Vector3 position) {
        // Null or empty paths are rejected before reaching FMOD; the false result stops the host
        // from relaying.
        if (string.IsNullOrEmpty (eventRef)) {
            return false;
        }
        RuntimeManager.PlayOneShot (eventRef, position);
        return true;
    }

    #endregion

    public void SetOceanRoughness (float roughness) {
        if (eventEmitter_Ocean != null) {
            // Roughness is clamped to 0..1, so 1.4 becomes 1.
            eventEmitter_Ocean.SetParameter ("roughness", Mathf.Clamp01 (roughness));
        }
    }

    public float GetOceanRoughness () {
        if (eventEmitter_Ocean != null) {
            // Reads as 0 when no ocean emitter is assigned.
            return eventEmitter_Ocean.GetParameter ("roughness");
        }
        return 0;
    }

    public void SetOceanPlayerHeight (float height) {
        if (eventEmitter_Ocean != null) {
            // Height is clamped to 0..15, so -2 becomes 0 and 20 becomes 15.
            eventEmitter_Ocean.SetParameter ("height", Mathf.Clamp (height, 0, 15));
        }
    }

    public override bool Deserialize (Message_NetworkBehaviour msg, CSteamID remoteID) {
        switch (msg.Type) {
            case Messages.SoundManager_PlayOneShot:
                Message_SoundManager_PlayOneShot _msg = msg as Message_SoundManager_PlayOneShot;
                // Plays a received one-shot and returns PlayOneShot's result, which is false for
                // an empty path.
                return PlayOneShot (_msg.EventRef, _msg.Position);
            default:
                return base.Deserialize (msg, remoteID);
        }
    }

}

[System.Serializable]
public class Message_SoundManager_PlayOneShot : Message_NetworkBehaviour_ID {
    /// <summary>
    /// Each axis is sent as a whole number of hundredths of a unit.
    /// </summary>
    public int x, y, z;
    private string s;

    public Vector3 Position {
        get {
            return new Vector3 (x / 100f, y / 100f, z / 100f);
        }
        set {
            // The cast truncates toward zero, so 1.237 stores 123 and reads back as 1.23, and
            // -0.005 stores 0; coordinates beyond about ±21,474,836 do not fit an int.
            x = (int)(value.x * 100);
            y = (int)(value.y * 100);
            z = (int)(value.z * 100);
        }
    }
    public string EventRef {
        get {
            return s;
        }
    }

    public Message_SoundManager_PlayOneShot (Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, string eventRef, Vector3 position)
        : base (type, behaviour, networkID_ObjectIndex) {
        s = eventRef;
        Position = position;
    }
}

[System.Serializable]
public class SoundManagerSnapshot {
    /// <summary>
    /// Wraps one FMOD instance created from eventRef; Initialize must run before snapShot is
    /// started or stopped, and Destroy stops and releases it immediately.
    /// </summary>
    [SerializeField, EventRef] private string eventRef = string.Empty;
    public EventInstance snapShot;

    public void Initialize () {
        snapShot = RuntimeManager.CreateInstance (eventRef);
    }

    public void Destroy () {
        snapShot.stopReleaseClear (STOP_MODE.IMMEDIATE);
    }
}

[System.Serializable]
public class SoundManagerSnaphshot_Ambient : SoundManagerSnapshot {
    public SubregionComponent_SoundType soundType;
}

[System.Serializable]
public class StudioEventEmitterSustain {
    public float sustainStopDelay = 3;
    public StudioEventEmitter eventEmitter;
    [HideInInspector]
    public bool sustaining = false;

    private Coroutine stopDelayedCoroutine;
    public void Play () {
        // Cancels a pending delayed stop; if a sustain was in progress, the emitter is stopped
        // first, so a sound that was winding down restarts through PlaySafe.
        if (stopDelayedCoroutine != null) {
            GameManager.Singleton.StopCoroutine (stopDelayedCoroutine);
            stopDelayedCoroutine = null;
        }
        if (sustaining) {
            sustaining = false;
            eventEmitter.Stop ();
        }
        eventEmitter.PlaySafe ();
    }

    public void Stop () {
        // Only the first Stop after a Play acts: it calls TriggerQue and schedules a hard stop
        // sustainStopDelay seconds later on GameManager.Singleton (3 seconds by default). With a
        // zero delay or no GameManager, nothing here stops the emitter.
        if (!sustaining) {
            sustaining = true;
            eventEmitter.TriggerQue ();
            if (sustainStopDelay > 0 && GameManager.Singleton != null) {
                stopDelayedCoroutine = GameManager.Singleton.StartCoroutine (StopDelayed ());
            }
        }
    }

    public void StopHard () {
        eventEmitter.Stop ();
    }

    IEnumerator StopDelayed () {
        yield return new WaitForSeconds (sustainStopDelay);
        eventEmitter.Stop ();
        // sustaining stays true after this stop, so the next Play stops the emitter once before
        // playing it again.
        stopDelayedCoroutine = null;
    }
}

[System.Serializable]
public class StudioEventEmitterSustain_Ambient : StudioEventEmitterSustain {
    public SubregionComponent_SoundType soundType;
}
