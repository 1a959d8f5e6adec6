/*
 * Plays or stops sounds when the AI state on the same object is entered or exited. Each setting
 * names the event and action, and uses either an emitter or a one-shot event reference, with an
 * optional cooldown. Subscriptions to the parent state machine are made in Awake and removed in
 * OnDestroy, guarded by the initialized flag.
 */
using System;
using FMODUnity;
using UnityEngine;

[Serializable]
public class StateSoundPlaySetting 
{
    public AIStateEvent stateEvent;
    public SoundSetting soundSetting;
    public StudioEventEmitter eventEmitter;
    [SerializeField][EventRef]
    public string eventRef;

    /// <summary>
    /// A cooldown of 0 turns throttling off; otherwise a sound replays only once this many seconds
    /// have passed since the last stored timestamp.
    /// </summary>
    public float soundCooldown;
    public float latestSoundPlayTimeStamp; 
}
public class AI_State_SoundPlayer : MonoBehaviour
{
    [SerializeField]
    private StateSoundPlaySetting[] soundpropertySetting;
    private AI_StateMachine stateMachine;
    private AI_State state;
    private bool initialized;
    private void OnEnterState(AI_State newState)
    {
        if (newState == state)
        {
            PlaySoundViaSetting(AIStateEvent.EnterState);
        }
    }

    private void OnExitState(AI_State newState)
    {
        if (newState == state)
        {
            PlaySoundViaSetting(AIStateEvent.ExitState);
        }
    }

    private void Awake()
    {
        state = GetComponent<AI_State>();
        stateMachine = GetComponentInParent<AI_StateMachine>();

        if (state != null && stateMachine != null)
        {
            stateMachine.OnEnterState += OnEnterState;
            stateMachine.OnExitState += OnExitState;

            // Records that handlers were attached, so OnDestroy only detaches what was added.
            initialized = true;
        }
    }

    private void OnDestroy()
    {
        if (initialized && stateMachine != null)
        {
            stateMachine.OnEnterState -= OnEnterState;
            stateMachine.OnExitState -= OnExitState;
        }
    }

    private void PlaySoundViaSetting(AIStateEvent stateEvent)
    {
        foreach (StateSoundPlaySetting sound in soundpropertySetting)
        {
            if (sound.stateEvent == stateEvent)
            {
                switch (sound.soundSetting)
                {
                    case SoundSetting.Play:
                        // An emitter takes priority over the event reference when both are set.
                        if (sound.eventEmitter != null)
                        {
                            if (sound.soundCooldown == 0f || Time.time - sound.latestSoundPlayTimeStamp >= sound.soundCooldown)
                            {
                                sound.latestSoundPlayTimeStamp = Time.time;
                                sound.eventEmitter.Play();
                            }
                            else
                            {
                                // A setting still on cooldown ends the whole pass, so later
                                // settings in the array are not processed for this event.
                                return;
                            }
                        }
                        else if (sound.eventRef != string.Empty && (sound.soundCooldown == 0f || Time.time - sound.latestSoundPlayTimeStamp >= sound.soundCooldown))
                        {
                            sound.latestSoundPlayTimeStamp = Time.time;
                            RuntimeManager.PlayOneShotAttachedSafe(sound.eventRef, gameObject);
                        }
                        break;
                    case SoundSetting.Stop:
                        if (sound.eventEmitter != null)
                        {
                            // Stop only affects emitter-based settings and halts the instance
                            // immediately, with no fade.
                            sound.eventEmitter.instance.stopReleaseClear(FMOD.Studio.STOP_MODE.IMMEDIATE);
                        }
                        break;
                }
            }
        }
    }
}
