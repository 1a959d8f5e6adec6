/*
 * Electrifies a pool of water in pulses until every tape interactable reaches its last state, then
 * turns the hazard off for good. An intervaller, ticked each frame with the water's time, switches
 * the water's shader, particles, sound and lighting on and off. The completion check runs in
 * Awake, after each tape interaction, and after loading on the host or after the world arrives on
 * a client. The first time it passes, the damage area is disabled, the electricity is switched off
 * and OnChallengeCompleted is raised.
 */
using FirstGearGames.SmoothCameraShaker;
using FMODUnity;
using UnityEngine;
using UnityEngine.AI;

public class TapeChallenge : MonoBehaviour
{
    /// <summary>
    /// Raised once, when the challenge first becomes complete.
    /// </summary>
    public System.Action OnChallengeCompleted;

    [SerializeField] private EnvironmentLightAffector environmentLightAffector;
    [SerializeField] private QuestInteractable[] tapeInteractables;

    [SerializeField] private ParticleSystem particle_electricity;
    [SerializeField] private MeshRenderer electricityWaterRenderer;
    [SerializeField] private DamageArea damageArea;
    /// <summary>
    /// Largest vertical gap between the local player and the water sound emitter at which the
    /// electricity sound, particles and light start.
    /// </summary>
    [SerializeField] private float playSoundMaxPlayerYDistance = 5f;

    public Intervaller intervaller_electricity;

    [SerializeField] private StudioEventEmitter emitter_ElectricityWater;

    private Network_Water water;
    private MaterialPropertyBlock materialPropertyBlock;
    private Network_Player player;

    private bool challengeComplete;

    public bool ChallengeComplete
    {
        get => challengeComplete;
        // Side effects run only on a change from incomplete to complete; setting false afterwards
        // clears the flag but does not re-enable the damage area.
        set
        {
            if (value && !challengeComplete)
            {
                if (damageArea != null)
                {
                    damageArea.enabled = false;
                }

                SetWaterElectricityState(false);
                OnChallengeCompleted?.Invoke();
            }

            challengeComplete = value;
        }
    }

    private void Awake()
    {
        // The intervaller's activate and deactivate callbacks turn the electricity on and off.
        intervaller_electricity.OnIntervalActivate += () =>
        {
            SetWaterElectricityState(true);
        };

        intervaller_electricity.OnIntervalDeactivate += () =>
        {
            SetWaterElectricityState(false);
        };

        player = ComponentManager<Network_Player>.Value;

        for (int i = 0; i < tapeInteractables.Length; i++)
        {
            tapeInteractables[i].OnInteract += OnInteractUpdateState;
        }

        // The host re-checks after a save loads and a client after it receives the world, since
        // the tape states may change then.
        if (Dravelin_Network.IsHost)
        {
            SaveAndLoad.LoadComplete += UpdateChallengeState;
        }
        else
        {
            Dravelin_Network.OnWorldReceivedLate += UpdateChallengeState;
        }
        // Also checks once now, for states already set.
        UpdateChallengeState();
    }

    void Start()
    {
        water = ComponentManager<Network_Water>.Value;
    }

    private void OnDestroy()
    {
        SaveAndLoad.LoadComplete -= UpdateChallengeState;
        Dravelin_Network.OnWorldReceivedLate -= UpdateChallengeState;
    }

    public void Update()
    {
        // Once complete, the intervaller is no longer ticked, so no further pulses occur.
        if (ChallengeComplete)
        {
            return;
        }

        if (intervaller_electricity != null && water != null)
        {
            // Driven by the water's time rather than frame time, so pulses follow that clock.
            intervaller_electricity.DoUpdate(water.WaterTime);
        }
        else
        {
            Debug.Log("intervaller or water ref is null", gameObject);
        }
    }

    private void UpdateChallengeState()
    {
        if (AllInteractablesAtMaxIndex())
        {
            ChallengeComplete = true;
        }
    }


    private void SetWaterElectricityState(bool electric)
    {
        if (player == null)
        {
            player = ComponentManager<Network_Player>.Value;
        }

        if (electricityWaterRenderer != null)
        {
            // A property block changes the value on this renderer only, leaving the shared
            // material untouched.
            if (materialPropertyBlock == null)
            {
                materialPropertyBlock = new MaterialPropertyBlock();
            }

            electricityWaterRenderer.GetPropertyBlock(materialPropertyBlock);
            materialPropertyBlock.SetFloat("_ElectricityAmount", electric ? 1f : 0f);
            electricityWaterRenderer.SetPropertyBlock(materialPropertyBlock);
        }

        if (electric)
        {
            // Example: with a limit of 5, a player 3 units above the emitter gets the effects and
            // one 6 units below does not; the shader value is set either way.
            if (player != null && Mathf.Abs(player.transform.position.y - emitter_ElectricityWater.transform.position.y) < playSoundMaxPlayerYDistance)
            {
                if (particle_electricity != null)
                {
                    // The sound plays only when the particle system is also assigned.
                    emitter_ElectricityWater?.PlaySafe();
                }

                particle_electricity?.Play();
                environmentLightAffector.PlayAffector(EnvironmentLightAffector.AffectorID.ElectricityWater);
            }
        }
        else
        {
            // Switching off happens regardless of where the player is.
            if (particle_electricity != null)
            {
                particle_electricity.Stop();
            }

            emitter_ElectricityWater?.StopSafe();
            environmentLightAffector.StopAffectors();
        }
    }

    private void OnInteractUpdateState(int objectStateIndex, bool atStart, Network_Player player, bool success)
    {
        UpdateChallengeState();
    }

    /// <summary>
    /// An empty array counts as all at max, so the challenge completes at once.
    /// </summary>
    private bool AllInteractablesAtMaxIndex()
    {
        foreach (QuestInteractable c in tapeInteractables)
        {
            if (!c.IsAtMaxStateIndex)
            {
                return false;
            }
        }

        return true;
    }
}
