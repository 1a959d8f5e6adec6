using System.Collections;
using Steamworks;
using UltimateWater;
using UnityEngine;

public class Player : MonoBehaviour
{
    public const float UseDistanceDefault = 2.5f;
    public const float UseDistanceThirdperson = 4f;
    public static float UseDistance = UseDistanceDefault;
    public static bool LocalPlayerIsDead;

    public MouseLook mouseLookXScript;
    public MouseLook mouseLookYScript;
    public MouseLook mouseLookYCameraScript;

    [SerializeField]
    private float respawnTime = 10f;
    [SerializeField]
    private float respawnFadeTime = 1f;
    [SerializeField]
    [Range(0f, 1f)]
    private float respawnNourishment = 0.5f;

    [HideInInspector]
    public bool diedUnderWater;
    [HideInInspector]
    public float respawnTimeStamp;

    private Network_Player playerNetwork;
    private bool isDead;
    private bool respawning;
    private float deathTimeStamp;

    public bool IsDead { get { return isDead; } }

    private void Awake()
    {
        playerNetwork = GetComponent<Network_Player>();
    }

    private void Update()
    {
        if (!playerNetwork.IsLocalPlayer || !isDead || respawning || playerNetwork.RessurectComponent.BeingCarried)
        {
            return;
        }

        if (Time.time - deathTimeStamp >= respawnTime)
        {
            Message_NetworkBehaviour message = new Message_NetworkBehaviour(Messages.Respawn_Start, playerNetwork);
            if (Dravelin_Network.IsHost)
            {
                playerNetwork.Network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
            else
            {
                playerNetwork.SendP2P(message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
            StartRespawn(BedManager.FindClosestBedToPlayer(playerNetwork));
        }
    }

    public void SetMouseLookScripts(bool state)
    {
        mouseLookXScript.enabled = state;
        mouseLookYScript.enabled = state;
    }

    public void MakeUnStuck()
    {
        PersonController controller = playerNetwork.PersonController;
        controller.ResetExternalVelocity();
        controller.ResetFallDuration();
        controller.SetNetworkPosition(transform.position);
    }

    public IEnumerator KillLater(float delay, bool silent, bool notifyOthers)
    {
        yield return new WaitForSeconds(delay);

        Kill(silent, notifyOthers);
    }

    public void Kill(bool silent = false, bool notifyOthers = false)
    {
        if (isDead)
        {
            return;
        }

        isDead = true;
        respawning = false;
        deathTimeStamp = Time.time;

        PersonController controller = playerNetwork.PersonController;
        diedUnderWater = controller.controllerType == ControllerType.Water && controller.SubmersionState == SubmersionState.Full;
        controller.crouching = false;

        playerNetwork.Stats.stat_health.Value = 0f;
        playerNetwork.Stats.OnDeath?.Invoke();
        playerNetwork.Animator.anim.SetBool("Dead", true);

        if (playerNetwork.BedComponent.Sleeping)
        {
            playerNetwork.BedComponent.StopSleep();
        }

        if (!playerNetwork.IsLocalPlayer)
        {
            return;
        }

        LocalPlayerIsDead = true;
        PlayerItemManager.IsBusy = true;
        playerNetwork.PlayerItemManager.HideItemInHand();

        if (!silent)
        {
            AchievementHandler.SetStat(StatType.stat_player_deaths, ++AchievementHandler.Stat_player_deaths);
        }

        if (notifyOthers)
        {
            Message_NetworkBehaviour message = new Message_NetworkBehaviour(Messages.PlayerKilled, playerNetwork);
            if (Dravelin_Network.IsHost)
            {
                playerNetwork.Network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
            else
            {
                playerNetwork.SendP2P(message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
    }

    public void StartRespawn(Bed bed, bool useRespawnFade = true, bool sleepInBed = false)
    {
        respawning = true;

        Transform spawnPoint = bed != null ? bed.transform : GameObject.FindWithTag("RespawnPointBed").transform;
        transform.SetParent(spawnPoint.parent == GameManager.Singleton.lockedPivot ? GameManager.Singleton.lockedPivot : null);
        transform.position = spawnPoint.position + Vector3.up;
        playerNetwork.PersonController.SetNetworkPosition(transform.position);

        if (playerNetwork.IsLocalPlayer)
        {
            diedUnderWater = false;
            PersonController controller = playerNetwork.PersonController;
            controller.SwitchControllerType(ControllerType.Ground);
            controller.ResetExternalVelocity();
            controller.ResetFallDuration();
            StartCoroutine(Respawn(bed, useRespawnFade, sleepInBed));
        }
    }

    private IEnumerator Respawn(Bed bed, bool useRespawnFade, bool sleepInBed)
    {
        if (useRespawnFade)
        {
            yield return new WaitForSeconds(respawnFadeTime);
        }

        PlayerStats stats = playerNetwork.Stats;
        stats.stat_health.Heal();
        stats.stat_oxygen.Value = stats.stat_oxygen.Max;
        foreach (Stat_Bonus_Consumable nourishment in new Stat_Bonus_Consumable[] { stats.stat_hunger, stats.stat_thirst })
        {
            if (nourishment.Normal.NormalValue < respawnNourishment)
            {
                nourishment.Normal.NormalValue = respawnNourishment;
                nourishment.Normal.statTarget.NormalValue = respawnNourishment;
            }
        }

        OnRespawnComplete();

        PersonController controller = playerNetwork.PersonController;
        controller.controller.enabled = true;
        controller.IsMovementFree = true;
        LocalPlayerIsDead = false;
        PlayerItemManager.IsBusy = false;
        playerNetwork.Inventory.hotbar.ReselectCurrentSlot();

        Message_NetworkBehaviour message = new Message_NetworkBehaviour(Messages.Respawn_Complete, playerNetwork);
        if (Dravelin_Network.IsHost)
        {
            playerNetwork.Network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else
        {
            playerNetwork.SendP2P(message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }

        if (sleepInBed && bed != null && playerNetwork.BedComponent.Sleep(bed))
        {
            Message_Bed_Enter bedMessage = new Message_Bed_Enter(Messages.Bed_Enter, playerNetwork, bed.ObjectIndex);
            if (Dravelin_Network.IsHost)
            {
                playerNetwork.Network.RPC(bedMessage, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
            else
            {
                playerNetwork.SendP2P(bedMessage, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
    }

    public void OnRespawnComplete()
    {
        isDead = false;
        respawning = false;
        diedUnderWater = false;
        respawnTimeStamp = Time.time;
        playerNetwork.Animator.anim.SetBool("Dead", false);
    }
}
