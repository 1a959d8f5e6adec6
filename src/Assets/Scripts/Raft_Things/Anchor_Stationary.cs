/*
 * Runs a networked anchor block that the player can drop to the sea floor and weigh back up. Use
 * chooses dropping or weighing based on atBottom. Each frame, Update then lengthens or shortens
 * the spring joint's minDistance, drives the animator and the looping winch sound, and keeps the
 * rope stretched between the anchor body and its connection point. Dropping ends in OnAnchorHit,
 * which is also called when the body sinks below GameManager.OceanBottom. That call freezes the
 * body in world space and, on the host, sends its pose to the other peers. A client's use is sent
 * to the host, while the host relays its own use to the others and applies it.
 */
using FMODUnity;
using Steamworks;
using System;
using UnityEngine;

[RequireComponent(typeof(RaycastInteractable))]
public class Anchor_Stationary : MonoBehaviour_Network, IRaycastable
{
    [SerializeField]
    private float dropSpeed = 1.0f;
    [SerializeField]
    private float weighSpeed = 1.0f;

    [SerializeField]
    private Anchor anchor;

    // Components
    [SerializeField]
    private Rigidbody anchorBody;
    [SerializeField]
    private SpringJoint joint;
    [SerializeField]
    private Rope rope;
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private Transform ropeConnectionPoint;
    [SerializeField]
    private Transform usePoint;
    [SerializeField]
    private StudioEventEmitter eventEmitter_WeighLoop;

    // References
    private DisplayTextManager displayTextManager;
    private Raft raft;

    /// <summary>
    /// Set false by Use and restored only when a drop or weigh finishes. This blocks repeat prompts
    /// and makes the host reject use requests in the meantime.
    /// </summary>
    private bool canUse = true;
    /// <summary>
    /// True while the anchor rests on the bottom. It decides whether the next use weighs or drops
    /// the anchor.
    /// </summary>
    private bool atBottom = false;
    private bool droppingAnchor = false;
    private bool weighingAnchor = false;

    private Dravelin_Network network;

    // Properties
    public bool AtBottom { get { return atBottom; } set { atBottom = value; } }
    public bool CanUse { get { return canUse; } set { canUse = value; } }
    public bool DroppingAnchor { get { return droppingAnchor; } set { droppingAnchor = value; } }
    /// <summary>
    /// The joint's minDistance serves as the paid-out rope length: it grows while dropping and
    /// shrinks while weighing.
    /// </summary>
    public float JointDistance { get { return joint.minDistance; } set { joint.minDistance = value; } }
    public Rope Rope { get { return rope; } }
    public Transform RopeConnectionPoint { get { return ropeConnectionPoint; } }

    #region Unity Functions
    private void Start()
    {
        displayTextManager = ComponentManager<DisplayTextManager>.Value;
        network = ComponentManager<Dravelin_Network>.Value;

        raft = ComponentManager<Raft>.Value;

        // Paired with the unsubscribe in OnDestroy, so a destroyed block stops receiving world
        // shifts.
        WorldShiftManager.OnWorldShift += OnWorldShift;
    }

    /// <summary>
    /// Moves the body out from under this object so that it becomes a sibling of the block.
    /// </summary>
    public void OnBlockPlaced()
    {
        rope.autoTileMaterial = true;
        anchorBody.transform.SetParent(transform.parent);
    }

    /// <summary>
    /// Stops the winch loop and releases the raft's anchor count if the anchor was down or
    /// dropping. It also destroys the body explicitly, since the body may no longer be a child of
    /// this object.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        WorldShiftManager.OnWorldShift -= OnWorldShift;
        eventEmitter_WeighLoop.Stop();

        if (network == null)
        {
            network = ComponentManager<Dravelin_Network>.Value;
        }

        if (atBottom || droppingAnchor)
        {
            if (raft != null)
            {
                raft.RemoveAnchor(1);
            }
        }

        if (anchorBody != null)
        {
            UnityEngine.Object.Destroy(anchorBody.gameObject);
        }
    }

    private void Update()
    {
        if (droppingAnchor)
        {
            DroppingUpdate();
        }
        if (weighingAnchor)
        {
            WeighUpdate();
        }
        // Rope endpoints are refreshed every frame whatever the state, so the rope follows the
        // body while it is dropping, weighing or resting.
        rope.SetPosition(0, anchorBody.transform);
        rope.SetPosition(1, ropeConnectionPoint);
    }
    #endregion

    #region Functions
    public Transform GetAnchorTransform()
    {
        return anchorBody.transform;
    }

    public Rigidbody GetAnchorBody()
    {
        return anchorBody;
    }

    public Anchor GetAnchor()
    {
        return anchor;
    }

    private void Use()
    {
        canUse = false;
        if (atBottom)
        {
            WeighAnchor();
        }
        else
        {
            DropAnchor();
        }
    }
    
    /// <summary>
    /// Animation speed is 0.1 per unit of distance, capped at 2, and the sound parameter is that
    /// speed divided by 2. A distance of 8 gives 0.8 and 0.4, and a distance of 25 gives 2 and 1.
    /// The joint grows by dropSpeed units per second.
    /// </summary>
    private void DroppingUpdate()
    {
        float distance = Vector3.Distance(ropeConnectionPoint.position, anchorBody.position);
        float maxSpeed = 2f;
        float currentAnimSpeed = Mathf.Clamp(distance * 0.1f, 0, maxSpeed);
        SetAnimSpeed(currentAnimSpeed, currentAnimSpeed / maxSpeed);

        joint.minDistance += dropSpeed * Time.deltaTime;

        // Fallback stop in case the body sinks below the ocean bottom level before anything else
        // ends the drop.
        if (anchorBody.position.y < GameManager.OceanBottom)
        {
            OnAnchorHit();
            return;
        }
    }
    /// <summary>
    /// Shrinks the joint only while it is positive. Once it reaches zero or less, the anchor is
    /// treated as stowed and becomes usable again. With weighSpeed 1 and 0.3 paid out, this takes
    /// about 0.3 seconds.
    /// </summary>
    private void WeighUpdate()
    {
        if (joint.minDistance > 0)
        {
            joint.minDistance -= weighSpeed * Time.deltaTime;
            if (joint.minDistance <= 0)
            {
                weighingAnchor = false;
                
                canUse = true;
                atBottom = false;
                SetAnimSpeed(0, 0);
                return;
            }
        }
    }

    /// <summary>
    /// Only the host registers the anchor with the raft. Parenting the body to the raft makes it
    /// follow the raft while it sinks.
    /// </summary>
    private void DropAnchor()
    {
        if (Dravelin_Network.IsHost)
        {
            raft.AddAnchor(true, gameObject);
        }
        droppingAnchor = true;
        anchorBody.transform.SetParent(raft.transform);
        SetAnimSpeed(0, 0);
    }
    /// <summary>
    /// A non-kinematic body, placed beside the block, is pulled up as the joint shortens. The
    /// animation plays backwards at -0.5 and the winch sound runs at 0.25.
    /// </summary>
    private void WeighAnchor()
    {
        raft.RemoveAnchor(1);
        weighingAnchor = true;
        atBottom = false;
        anchorBody.isKinematic = false;
        anchorBody.transform.SetParent(transform.parent);
        SetAnimSpeed(-0.5f, .25f);
    }
    
    /// <summary>
    /// The loop sound starts when soundSpeed is positive and stops when it is zero. A negative
    /// value changes the parameter but not whether the sound plays.
    /// </summary>
    private void SetAnimSpeed(float animSpeed, float soundSpeed)
    {
        anim.SetFloat("Speed", animSpeed);

        eventEmitter_WeighLoop.SetParameter("velocity", soundSpeed);

        if (soundSpeed == 0 && eventEmitter_WeighLoop.IsPlaying())
        {
            eventEmitter_WeighLoop.Stop();
        }
        else if (soundSpeed > 0 && !eventEmitter_WeighLoop.IsPlaying())
        {
            eventEmitter_WeighLoop.Play();
        }
    }

    /// <summary>
    /// Only acts while dropping and not yet at the bottom. It makes the body kinematic and
    /// unparented so it stays where it landed. The host sends the pose only when atBottom actually
    /// changed, so repeated hits send nothing.
    /// </summary>
    public void OnAnchorHit()
    {
        bool atBottomStart = AtBottom;
        if (!atBottom)
        {
            if (droppingAnchor)
            {
                SetAnimSpeed(0, 0);
                droppingAnchor = false;
                anchorBody.isKinematic = true;
                anchorBody.transform.SetParent(null);
                canUse = true;
                atBottom = true;
            }
        }
        if(atBottomStart != AtBottom && network != null && Dravelin_Network.IsHost)
		{
            network.RPC(new Message_StationaryAnchorCreate(Messages.StationaryAnchorCreate, this, anchorBody.transform, atBottom, joint.minDistance), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }
	#endregion

	#region Events
	/// <summary>
	/// Only an unparented body, which is one resting on the bottom, is moved back by hand. A
	/// parented body moves with its parent.
	/// </summary>
	private void OnWorldShift(Vector3 shift)
    {
        if (anchorBody != null && anchorBody.transform.parent == null)
        {
            anchorBody.transform.position -= shift;
        }
    }
    #endregion
    public override RGD Serialize_Save()
    {
        return new RGD_AnchorStationary(RGDType.Block_AnchorStationary, GetComponent<Block>(), this);
    }
    /// <summary>
    /// For newly joining peers, a create message with the pose and joint length is queued only when
    /// the anchor is resting on the bottom.
    /// </summary>
    public override void Serialize_Create()
    {
        if (atBottom)
        {
            AddMessage(new Message_StationaryAnchorCreate(Messages.StationaryAnchorCreate, this, anchorBody.transform, true, joint.minDistance));
        }
    }
    /// <summary>
    /// A use message is refused on the host while canUse is false, and clients always apply it.
    /// Only an accepted use returns true. A create message with atBottom set puts the anchor into
    /// the resting state at the received pose and registers it with the raft. It returns false, and
    /// a create message without atBottom is ignored.
    /// </summary>
    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        Messages type = msg.Type;
        if (type == Messages.StationaryAnchorUse)
        {
            if(Dravelin_Network.IsHost && !canUse)
			{
                return false;
            }

            Use();
            return true;
        }
        else if (type == Messages.StationaryAnchorCreate)
        {
            Message_StationaryAnchorCreate anchorCreateMessage = msg as Message_StationaryAnchorCreate;
            if (anchorCreateMessage.atBottom)
            {
               SetAnimSpeed(0, 0);
               atBottom = true;
               canUse = true;
               droppingAnchor = false;
               anchorBody.isKinematic = true;
               anchorBody.transform.SetParent(null);
               anchorBody.transform.position = anchorCreateMessage.Position;
               anchorBody.transform.eulerAngles = anchorCreateMessage.Rotation;
               rope.SetPosition(0, anchorBody.transform);
               rope.SetPosition(1, ropeConnectionPoint);

               joint.minDistance = anchorCreateMessage.jointDistance;
                    
               // raft is normally set in Start, so it is looked up here in case the message
               // arrives before Start has run.
               if(raft == null)
			   {
                    raft = ComponentManager<Raft>.Value;
               }
               if(raft != null)
			   {
                    raft.AddAnchor(true, gameObject);
               }
               else
			   {
                   Debug.LogError("Null, Stationary anchor deserialize 'raft' reference is null");
               }
            }

            return false;
        }

        return false;
    }

    #region IRaycastable
    /// <summary>
    /// Shows the drop or weigh prompt while the anchor is usable and the local player is within
    /// Player.UseDistance of usePoint, and hides it otherwise. On the host, a press is relayed to
    /// the others and applied at once. A client only sends the request to the host.
    /// </summary>
    public void OnIsRayed()
    {
        if (canUse && Helper.LocalPlayerIsWithinDistance(usePoint.position, Player.UseDistance))
        {
            string text = atBottom ? "Game/WeighAnchor" : "Game/DropAnchor";
            displayTextManager.ShowText(Helper.GetTerm(text), MyInput.Keybinds["Interact"].MainKey);

            if (MyInput.GetButtonDown("Interact"))
            {
                if (Dravelin_Network.IsHost)
                {
                    network.RPC(new Message_NetworkBehaviour(Messages.StationaryAnchorUse, this), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                    Use();
                }
                else
                {
                    network.SendP2P(network.HostID, new Message_NetworkBehaviour(Messages.StationaryAnchorUse, this), EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                }
            }
        }
        else
        {
            displayTextManager.HideDisplayTexts();
        }
    }

    public void OnRayEnter() { }
    /// <summary>
    /// Explicit interface implementation. Leaving the look-at hides the prompt that OnIsRayed
    /// showed.
    /// </summary>
    void IRaycastable.OnRayExit()
    {
        displayTextManager.HideDisplayTexts();
    }
    #endregion
}
[System.Serializable]
public class Message_StationaryAnchorCreate : Message_NetworkBehaviour
{
    /// <summary>
    /// The pose is stored as six private floats and rebuilt into a Vector3 on each read.
    /// </summary>
    public Vector3 Position { get { return new Vector3(xPos, yPos, zPos); } set { xPos = value.x; yPos = value.y; zPos = value.z; } }
    public Vector3 Rotation { get { return new Vector3(xRot, yRot, zRot); } set { xRot = value.x; yRot = value.y; zRot = value.z; } }
    public bool atBottom;
    public float jointDistance;

    // Position
    private float xPos;
    private float yPos;
    private float zPos;

    // Rotation
    private float xRot;
    private float yRot;
    private float zRot;

    /// <summary>
    /// Captures the transform's world position and Euler angles at the moment the message is built.
    /// </summary>
    public Message_StationaryAnchorCreate(Messages type, MonoBehaviour_Network behaviour, Transform anchor, bool atBottom, float jointDistance) : base(type, behaviour)
    {
        Position = anchor.position;
        Rotation = anchor.eulerAngles;
        this.atBottom = atBottom;
        this.jointDistance = jointDistance;
    }
}
