/*
 * Runs a networked sail that is opened or closed with Interact and turned by holding Rotate while
 * moving the mouse. The host owns the sail state: it applies open, close and rotation and
 * broadcasts them. Clients send requests and ease their visible angle toward the host's broadcast
 * angle each frame. Every placed sail is kept in the static AllSails list, which is cleared on
 * quit. A force multiplier is derived from the sail's world yaw compared with the forward and
 * backward angle intervals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public class Sail : MonoBehaviour_Network, SceneEventInterface, IRaycastable
{
    public float LocalRotation
    {
        get
        {
            return this.rotationTransform.localEulerAngles.y;
        }
    }

    private void Start()
    {
        this.raft = ComponentManager<Raft>.Value;
        this.canvas = ComponentManager<CanvasHelper>.Value;
        this.network = ComponentManager<Dravelin_Network>.Value;
        this.localPlayer = ComponentManager<Network_Player>.Value;
    }

    private void Update()
    {
        if (!Dravelin_Network.IsHost)
        {
            Vector3 localEulerAngles = this.rotationTransform.localEulerAngles;
            // On clients, an angle within 1 degree of the target snaps onto it. Otherwise
            // LerpAngle closes part of the gap each frame. For example, speed 2 at 60 fps covers
            // about 3.3% of the remaining angle per frame, and LerpAngle takes the short way
            // around 360.
            if (Mathf.Abs(localEulerAngles.y - this.targetLocalEulerY) < 1f)
            {
                localEulerAngles.y = this.targetLocalEulerY;
            }
            else
            {
                localEulerAngles.y = Mathf.LerpAngle(localEulerAngles.y, this.targetLocalEulerY, Time.deltaTime * this.remoteClientLerpSpeed);
            }
            this.rotationTransform.localEulerAngles = localEulerAngles;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (Sail.AllSails != null && Sail.AllSails.Contains(this))
        {
            Sail.AllSails.Remove(this);
        }
    }

    private void OnBlockPlaced()
    {
        // The Contains check stops a second placement call from listing the same sail twice.
        if (!Sail.AllSails.Contains(this))
        {
            Sail.AllSails.Add(this);
        }
        this.blockPlaced = true;
    }

    public void OnSceneEvent(SceneEvent sceneEvent)
    {
        if (sceneEvent == SceneEvent.Quit)
        {
            Sail.AllSails.Clear();
        }
    }

    public void OnIsRayed()
    {
        if (!this.blockPlaced)
        {
            return;
        }
        if (this.canvas == null || this.canvas.displayTextManager == null || this.localPlayer == null)
        {
            return;
        }
        // If the player leaves range or a menu opens during a drag, the drag ends and mouse look
        // is restored.
        if (!Helper.LocalPlayerIsWithinDistance(base.transform.position, Player.UseDistance) || CanvasHelper.ActiveMenu != MenuType.None)
        {
            if (this.isRotating)
            {
                this.isRotating = false;
                this.localPlayer.PlayerScript.SetMouseLookScripts(true);
            }
            this.canvas.displayTextManager.HideDisplayTexts();
            return;
        }
        if (!this.open)
        {
            this.canvas.displayTextManager.ShowText(Helper.GetTerm("Game/Open", false), MyInput.Keybinds["Interact"].MainKey, 0, 0, true);
        }
        else
        {
            this.canvas.displayTextManager.ShowText(Helper.GetTerm("Game/RotateSmooth2", false), MyInput.Keybinds["Rotate"].MainKey, 0, 0, true);
        }
        if (MyInput.GetButtonDown("Interact"))
        {
            // The message type follows the current state. The host toggles and then broadcasts,
            // while a client leaves the toggle to the host's Deserialize.
            Message_NetworkBehaviour message_NetworkBehaviour = new Message_NetworkBehaviour(this.open ? Messages.Sail_Close : Messages.Sail_Open, this);
            if (Dravelin_Network.IsHost)
            {
                if (this.open)
                {
                    this.Close();
                }
                else
                {
                    this.Open();
                }
                this.network.RPC(message_NetworkBehaviour, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
            else
            {
                this.network.SendP2P(this.network.HostID, message_NetworkBehaviour, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
        if (MyInput.GetButtonDown("Rotate"))
        {
            // Mouse look is turned off while Rotate is held so that horizontal mouse movement
            // turns the sail.
            this.localPlayer.PlayerScript.SetMouseLookScripts(false);
            this.isRotating = true;
        }
        if (MyInput.GetButtonUp("Rotate"))
        {
            this.localPlayer.PlayerScript.SetMouseLookScripts(true);
            this.isRotating = false;
        }
        bool button = MyInput.GetButton("Rotate");
        if (button)
        {
            // A client sends the raw mouse delta. The host applies it through Rotate, which
            // broadcasts the resulting absolute angle.
            float axis = Input.GetAxis("Mouse X");
            if (Dravelin_Network.IsHost)
            {
                this.Rotate(axis);
            }
            else
            {
                Message_Sail_Rotate message_Sail_Rotate = new Message_Sail_Rotate(Messages.Sail_Rotate, this, axis);
                this.network.SendP2P(this.network.HostID, message_Sail_Rotate, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
        // The paint collider is off while rotating and comes back as soon as the button is
        // released.
        this.paintCollider.SetActiveSafe(!button);
    }

    public void OnRayEnter()
    {
    }

    public void OnRayExit()
    {
        if (this.localPlayer != null)
        {
            this.localPlayer.PlayerScript.SetMouseLookScripts(true);
        }
        if (this.canvas != null)
        {
            this.canvas.displayTextManager.HideDisplayTexts();
        }
    }

    public Vector3 GetNormalizedDirection()
    {
        // The yaw is converted from degrees to radians and becomes a flat XZ direction: a yaw of 0
        // gives (0,0,1) and a yaw of 90 gives (1,0,0).
        float num = this.rotationTransform.eulerAngles.y * 0.017453292f;
        Vector3 vector = new Vector3(Mathf.Sin(num), 0f, Mathf.Cos(num));
        return vector.normalized;
    }

    public void SetRotation(float localEulerY)
    {
        Vector3 localEulerAngles = this.rotationTransform.localEulerAngles;
        localEulerAngles.y = localEulerY;
        this.rotationTransform.localEulerAngles = localEulerAngles;
        // A client also moves its lerp target here, so Update doesn't ease the sail back to an
        // older angle.
        if (!Dravelin_Network.IsHost)
        {
            this.targetLocalEulerY = localEulerY;
        }
    }

    public void Open()
    {
        this.open = true;
        this.animator.SetBool("SailDown", this.open);
        this.eventEmitter_sailFlap.Play();
        RuntimeManager.PlayOneShot(this.eventRef_SetSail, base.transform.position);
    }

    private void Close()
    {
        this.open = false;
        this.animator.SetBool("SailDown", this.open);
        this.eventEmitter_sailFlap.Stop();
        RuntimeManager.PlayOneShot(this.eventRef_SetSail, base.transform.position);
    }

    private void CalculateForceMultiplier()
    {
        if (this.rotationTransform == null)
        {
            this.forceMultiplier = 0f;
            return;
        }
        float y = this.rotationTransform.eulerAngles.y;
        // The backward case is strictly inside backwardAngle, while the forward case is outside
        // forwardAngle. Forward is checked first, so it wins when both apply: for example, with
        // forwardAngle 60 to 300, a yaw of 10 gives 0.2.
        this.lookingBackward = (y < this.backwardAngle.maxValue && y > this.backwardAngle.minValue);
        this.lookingForward = (y > this.forwardAngle.maxValue || y < this.forwardAngle.minValue);
        if (this.lookingForward)
        {
            this.forceMultiplier = 0.2f;
            return;
        }
        if (this.lookingBackward)
        {
            this.forceMultiplier = 0.75f;
            return;
        }
        this.forceMultiplier = 1f;
    }

    private void Rotate(float degree)
    {
        // The sail turns about its own up axis by the given amount, in world space.
        this.rotationTransform.Rotate(this.rotationTransform.up, degree, Space.World);
        if (Dravelin_Network.IsHost)
        {
            // After turning, the host sends the absolute local Y angle, which clients store as
            // their lerp target.
            Message_Sail_Rotate msg = new Message_Sail_Rotate(Messages.Sail_Rotate, this, this.rotationTransform.localEulerAngles.y);
            this.network.RPC(msg, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    public override RGD Serialize_Save()
    {
        return new RGD_Sail(RGDType.Block_Sail, this);
    }

    public override void Serialize_Create()
    {
        this.AddMessage(new Message_Sail_Create(Messages.Sail_Create, this, this));
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, Steamworks.CSteamID remoteID)
    {
        // The network is fetched here in case Start has not set it yet.
        if (this.network == null)
        {
            this.network = ComponentManager<Dravelin_Network>.Value;
        }
        Messages type = msg.Type;
        switch (type)
        {
            case Messages.Sail_Create:
                (msg as Message_Sail_Create).rgdSail.RestoreSail(this);
                return false;
            case Messages.Sail_Open:
                this.Open();
                return true;
            case Messages.Sail_Close:
                this.Close();
                return true;
            case Messages.Sail_Rotate:
                {
                    Message_Sail_Rotate message_Sail_Rotate = msg as Message_Sail_Rotate;
                    if (Dravelin_Network.IsHost)
                    {
                        // A rotate message that reaches the host holds a client's mouse delta; one
                        // that reaches a client holds the host's absolute angle.
                        this.Rotate(message_Sail_Rotate.rotationDegree);
                    }
                    else
                    {
                        this.targetLocalEulerY = message_Sail_Rotate.rotationDegree;
                    }
                    return false;
                }
            default:
                return false;
        }
    }

    [SerializeField]
    private float remoteClientLerpSpeed = 2f;

    /// <summary>
    /// A static list shared by all sails; it is filled on placement and emptied on destroy or quit.
    /// </summary>
    public static List<Sail> AllSails = new List<Sail>();

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private Transform rotationTransform;

    [SerializeField]
    private GameObject paintCollider;

    [SerializeField]
    private float force;

    [SerializeField]
    private Interval_Float backwardAngle;

    [SerializeField]
    private Interval_Float forwardAngle;

    public bool open;

    public float forceMultiplier;

    public bool lookingBackward;

    public bool lookingForward;

    [EventRef]
    [SerializeField]
    private string eventRef_SetSail;

    [SerializeField]
    private StudioEventEmitter eventEmitter_sailFlap;

    private Raft raft;

    private CanvasHelper canvas;

    private Dravelin_Network network;

    private Network_Player localPlayer;

    private IEnumerator rotationCoroutine;

    private float targetLocalEulerY;

    private bool isRotating;

    private bool blockPlaced;
}
