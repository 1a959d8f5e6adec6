/*
 * Tracks which bed the owning player is in and drives sleeping in it. Sleep attaches the player to
 * a free bed and starts a short delay. Once the delay has passed, Update calls the bed's
 * HandleAsleep every frame for the local player while Sleeping is true and chat is not focused.
 * StopSleep detaches the player from the current bed. Sleeping is set only through its public
 * property, and nothing here changes it.
 */
using UnityEngine;

public class BedComponent : MonoBehaviour
{
    /// <summary>
    /// Seconds after Sleep before Update may call HandleAsleep; SetCanExit ends the wait.
    /// </summary>
    private float exitDelay = 0.1f;

    private CanvasHelper canvas;
    private Network_Player playerNetwork;

    private Bed currentBed;

    private bool aimingAtBed;
    private bool sleeping;
    private bool canExit;

    public Bed CurrentBed
    {
        get
        {
            return currentBed;
        }
        set
        {
            currentBed = value;
        }
    }
    public bool Sleeping
    {
        get
        {
            return sleeping;
        }
        set
        {
            sleeping = value;
        }
    }

    private void Start()
    {
        canvas = ComponentManager<CanvasHelper>.Value;
        playerNetwork = GetComponentInParent<Network_Player>();
    }
    private void Update()
    {
        if (Sleeping && currentBed != null && playerNetwork.IsLocalPlayer)
        {
            // Blocks HandleAsleep for the first exitDelay seconds after entering a bed, for
            // example 0.1 s.
            if (!canExit)
            {
                return;
            }

            if (!ChatTextFieldController.IsChatWindowSelected)
            {
                currentBed.HandleAsleep();
            }
        }
    }
    public bool Sleep(Bed bed)
    {
        // Fetched again here in case Sleep is called before Start has run.
        if (playerNetwork == null)
        {
            playerNetwork = GetComponentInParent<Network_Player>();
        }

        // A null bed or one already busy is refused with false, leaving currentBed unchanged.
        if (bed != null && !bed.Busy)
        {
            currentBed = bed;
            currentBed.AttachPlayer(playerNetwork);
            canExit = false;
            Invoke("SetCanExit", exitDelay);
            return true;
        }
        return false;
    }
    public bool StopSleep()
    {
        if (currentBed != null)
        {
            currentBed.DettachPlayer();
            return true;
        }
        return false;
    }
    private void SetCanExit()
    {
        canExit = true;
    }
}
