/*
 * Runs the antenna block that links itself to a receiver and shows that link with a wire and one
 * of three lights. Until the antenna is placed, Update and the look-at handlers do nothing. While
 * it has no receiver, each frame picks the nearest receiver that still has antenna capacity. On
 * the host it then connects and broadcasts the connect message; otherwise it sends the message to
 * the host. Once connected, the receiver's battery and the validity flags choose the light, and
 * destroying the antenna detaches it from its receiver.
 */
using UnityEngine;

public partial class Reciever_Antenna : MonoBehaviour, IRaycastable
{
    /// <summary>
    /// The private reciever reference is the only connection state; ConnectToReciever sets it and
    /// DisconnectFromReciever clears it.
    /// </summary>
    public bool ConnectedToReciever
    {
        get
        {
            return this.reciever != null;
        }
    }

    /// <summary>
    /// Green needs a receiver plus all four flags in the passing state: not too close to another
    /// antenna, not too close to or too far from the receiver, and on the receiver's altitude.
    /// These flags are public, and nothing in this class sets them.
    /// </summary>
    public bool HasValidConnection
    {
        get
        {
            return !this.toCloseToOtherAntenna && !this.toCloseToReciever && !this.toFarAwayFromReciever && this.onSameAltitudeAsReciever && this.ConnectedToReciever;
        }
    }

    private void Awake()
    {
        // The wire stays hidden until ConnectToReciever succeeds.
        this.wire.gameObject.SetActive(false);
    }

    public void OnBlockPlaced()
    {
        // The Block's ObjectIndex identifies this antenna in the connect message, so the
        // nearest-receiver search in Update depends on this call having run first.
        this.blockScript = base.GetComponent<Block>();
        this.hasBeenPlaced = true;
        this.canvas = ComponentManager<CanvasHelper>.Value;
    }

    private void Update()
    {
        if (!this.hasBeenPlaced)
        {
            return;
        }
        if (!this.ConnectedToReciever)
        {
            this.SetLight(Reciever_Antenna.AntennaLightState.Off);
            Reciever reciever = null;
            // Starting at float.MaxValue lets the first eligible receiver win. The strict
            // comparison below keeps the earlier receiver on a tie, so for distances 5, 3 and 3
            // the second receiver is chosen.
            float num = float.MaxValue;
            for (int i = 0; i < Reciever.AllRecievers.Count; i++)
            {
                Reciever reciever2 = Reciever.AllRecievers[i];
                // The scan goes on only while this instance is host and the receiver has a
                // network; otherwise Update returns for this frame without choosing anything.
                if (reciever2.network != null && Dravelin_Network.IsHost)
                {
                    // Receivers that already hold their maximum number of antennas are skipped.
                    if (!reciever2.HasMaxAntennas())
                    {
                        float num2 = Vector3.Distance(base.transform.position, reciever2.transform.position);
                        if (num2 < num)
                        {
                            num = num2;
                            reciever = reciever2;
                        }
                    }
                }
                else
                {
                    return;
                }
            }
            if (reciever != null)
            {
                // The message names the receiver through its NetworkIDManager and ObjectIndex, and
                // names this antenna by its block index.
                Message_Reciever_Antenna message_Reciever_Antenna = new Message_Reciever_Antenna(Messages.Reciever_Antenna_Connect, reciever.network.NetworkIDManager, reciever.ObjectIndex, this.blockScript.ObjectIndex);
                if (Dravelin_Network.IsHost)
                {
                    // The host broadcasts only after its own connect succeeded, so other machines
                    // never receive a link that the host refused.
                    if (this.ConnectToReciever(reciever))
                    {
                        reciever.network.RPC(message_Reciever_Antenna, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                    }
                }
                else
                {
                    reciever.network.SendP2P(reciever.network.HostID, message_Reciever_Antenna, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                }
            }
        }
        else if (!this.reciever.battery.On)
        {
            this.SetLight(Reciever_Antenna.AntennaLightState.Off);
        }
        else if (this.HasValidConnection)
        {
            this.SetLight(Reciever_Antenna.AntennaLightState.Green);
        }
        else
        {
            this.SetLight(Reciever_Antenna.AntennaLightState.Red);
        }
    }

    private void OnDestroy()
    {
        this.DisconnectFromReciever();
    }

    public bool ConnectToReciever(Reciever reciever)
    {
        // Returns false when already linked, so a second receiver can't take an antenna that is
        // already connected.
        if (this.ConnectedToReciever)
        {
            return false;
        }
        this.reciever = reciever;
        if (reciever.AddAntenna(this))
        {
            this.wire.gameObject.SetActive(true);
            this.wire.SetPosition(0, base.transform.position, false);
            // Wire endpoint 0 sits on the antenna and endpoint 1 on the receiver socket chosen by
            // socketNumber, which must be a valid index into reciever.sockets.
            this.wire.SetPosition(1, reciever.sockets[this.socketNumber].position, false);
            return true;
        }
        return false;
    }

    public void DisconnectFromReciever()
    {
        // Does nothing when unconnected, so OnDestroy can call it whether or not a link exists.
        if (this.ConnectedToReciever)
        {
            this.reciever.RemoveAntenna(this);
            this.reciever = null;
            this.wire.gameObject.SetActive(false);
        }
    }

    public void OnIsRayed()
    {
        if (!this.hasBeenPlaced)
        {
            return;
        }
        // An open menu or a player beyond use distance hides any prompt and skips the connection
        // message.
        if (CanvasHelper.ActiveMenu != MenuType.None || !Helper.LocalPlayerIsWithinDistance(base.transform.position, Player.UseDistance))
        {
            if (this.showingText)
            {
                this.canvas.displayTextManager.HideDisplayTexts();
            }
            return;
        }
        if (!this.ConnectedToReciever)
        {
            // The prompt appears only while unlinked; after a link forms, the next look hides it
            // again.
            this.canvas.displayTextManager.ShowText(Helper.GetTerm("Radar/AntennaRequiresReciever", false), 0, true, 0);
            this.showingText = true;
            return;
        }
        if (this.showingText)
        {
            this.canvas.displayTextManager.HideDisplayTexts();
            this.showingText = false;
        }
    }

    public void OnRayEnter()
    {
    }

    public void OnRayExit()
    {
        if (!this.hasBeenPlaced)
        {
            return;
        }
        if (this.showingText)
        {
            this.canvas.displayTextManager.HideDisplayTexts();
        }
    }

    private void SetLight(Reciever_Antenna.AntennaLightState state)
    {
        // Each light is toggled only when its current state differs from the one wanted, which
        // leaves exactly the light for the given state on without calling SetActive every frame.
        if (this.light_Off.activeSelf != (state == Reciever_Antenna.AntennaLightState.Off))
        {
            this.light_Off.SetActive(!this.light_Off.activeSelf);
        }
        if (this.light_Green.activeSelf != (state == Reciever_Antenna.AntennaLightState.Green))
        {
            this.light_Green.SetActive(!this.light_Green.activeSelf);
        }
        if (this.light_Red.activeSelf != (state == Reciever_Antenna.AntennaLightState.Red))
        {
            this.light_Red.SetActive(!this.light_Red.activeSelf);
        }
    }

    public bool toCloseToOtherAntenna;

    public bool toCloseToReciever;

    public bool toFarAwayFromReciever;

    public bool onSameAltitudeAsReciever;

    public int socketNumber;

    [SerializeField]
    private Rope wire;

    [SerializeField]
    private GameObject light_Off;

    [SerializeField]
    private GameObject light_Green;

    [SerializeField]
    private GameObject light_Red;

    private CanvasHelper canvas;

    private Block blockScript;

    private Reciever reciever;

    private bool hasBeenPlaced;

    private bool showingText;
}
