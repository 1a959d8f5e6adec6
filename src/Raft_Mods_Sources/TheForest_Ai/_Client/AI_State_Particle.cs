/*
 * Toggles particle systems when the AI state on the same object is entered or exited, using
 * per-entry settings that say which event to react to and whether to enable or stop. All listed
 * systems start with emission turned off in Awake.
 */
using UnityEngine;

public class AI_State_Particle : MonoBehaviour
{
    [System.Serializable]
    public class ParticleSettings
    {
        public ParticleSystem particleSystem;
        public ParticleType particleType;
        public bool enable;
        public AIStateEvent eventType;

        public ParticleSettings() { }
    }

    public enum ParticleType
    {
        OneShot
    }

    public ParticleSettings[] particleSettings;
    private AI_StateMachine stateMachine;
    private AI_State state;

    private void Awake()
    {
        state = GetComponent<AI_State>();
        stateMachine = GetComponentInParent<AI_StateMachine>();

        // Events from the state machine are heard only when both a state and a parent machine
        // exist; otherwise the settings are never applied.
        if (state != null && stateMachine != null)
        {
            stateMachine.OnEnterState += OnEnterState;
            stateMachine.OnExitState += OnExitState;
        }

        if (particleSettings == null || particleSettings.Length == 0)
        {
            return;
        }

        foreach (ParticleSettings particleSetting in particleSettings)
        {
            // Emission is turned off at start so nothing plays until the matching state event.
            ParticleSystem.EmissionModule emission = particleSetting.particleSystem.emission;
            emission.enabled = false;
        }
    }

    private void OnEnterState(AI_State newState)
    {
        // The machine raises events for every state, so only this object's state is acted on.
        if (newState == state)
        {
            ApplyParticleSettings(AIStateEvent.EnterState);
        }
    }

    private void OnExitState(AI_State newState)
    {
        if (newState == state)
        {
            ApplyParticleSettings(AIStateEvent.ExitState);
        }
    }

    private void ApplyParticleSettings(AIStateEvent eventType)
    {
        if (particleSettings == null || particleSettings.Length == 0)
        {
            return;
        }

        ParticleSettings[] array = particleSettings;
        foreach (ParticleSettings particleSetting in array)
        {
            if (particleSetting.eventType == eventType)
            {
                ParticleSystem.EmissionModule emission = particleSetting.particleSystem.emission;
                // Emission follows the enable flag; OneShot then also plays or stops the system.
                emission.enabled = particleSetting.enable;
                switch (particleSetting.particleType)
                {
                    case ParticleType.OneShot:
                        if (particleSetting.enable)
                        {
                            particleSetting.particleSystem.Play();
                        }
                        else
                        {
                            particleSetting.particleSystem.Stop();
                        }
                        break;
                }
            }
        }
    }
}
