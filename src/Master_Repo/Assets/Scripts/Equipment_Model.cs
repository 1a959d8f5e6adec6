/*
 * Shows and hides the model objects of a piece of equipment. Remote players only ever toggle the
 * remote model, while the local player sees either the first-person local model or the
 * third-person remote model. Awake finds the owning Network_Player, Start subscribes the local
 * player to view changes, and Initialize can replace the serialized model references by looking up
 * child names under the current character model. Equip and UnEquip both go through SetModelState,
 * which subclasses extend.
 */
using UnityEngine;

public class Equipment_Model : Equipment
{
    /// <summary>
    /// When set, Initialize overwrites the serialized localModel and remoteModel with transforms
    /// found by the name fields.
    /// </summary>
    [SerializeField] protected bool getModelByName = false;
    [SerializeField] protected Transform localModel;
    [SerializeField] protected Transform remoteModel;
    [SerializeField] protected string localModelName;
    [SerializeField] protected string remoteModelName;

    protected Network_Player playerNetwork;

    protected override void Awake()
    {
        base.Awake();

        playerNetwork = GetComponentInParent<Network_Player>();
    }

    protected override void Start()
    {
        base.Start();
        if (playerNetwork.IsLocalPlayer)
        {
            playerNetwork.currentModel.thirdPersonSettings.OnThirdpersonModelChange += ThirdPersonStateChange;
        }
    }

    /// <summary>
    /// A view switch re-runs SetModelState(true) for equipped pieces only, so the visible model
    /// swaps between the first-person and third-person objects without equipping anything again.
    /// </summary>
    private void ThirdPersonStateChange(bool newThirdPersonState)
    {
        if(!Equipped) { return; }
        SetModelState(true);
    }

    public override void Initialize(Network_Player playerNetwork)
    {
        base.Initialize(playerNetwork);
        if (getModelByName)
        {
            // An empty name keeps the serialized reference. Transform.Find returns null when
            // nothing matches, and SetModelState then skips that model.
            if (localModelName != string.Empty)
            {
                localModel = playerNetwork.currentModel.transform.Find(localModelName);
            }
            if (remoteModelName != string.Empty)
            {
                remoteModel = playerNetwork.currentModel.transform.Find(remoteModelName);
            }
        }
    }

    public virtual void SetModelState(bool state)
    {
        // If Awake found no Network_Player in the parents, the call does nothing.
        if (playerNetwork == null) { return; }
        if (!playerNetwork.IsLocalPlayer)
        {
            if (remoteModel != null)
            {
                remoteModel.gameObject.SetActiveSafe(state);
            }
        }
        else
        {
            // Local player example: with the third-person view on and state true, the local model
            // is hidden and the remote model is shown. In first person it is the other way round,
            // and state false hides both.
            bool shouldShowThird = playerNetwork.currentModel.thirdPersonSettings.ThirdPersonModel;
            if (localModel != null)
            {
                if (shouldShowThird)
                {
                    localModel.gameObject.SetActive(false);
                }
                else
                {
                    localModel.gameObject.SetActive(state);
                }
            }
            if (remoteModel != null)
            {
                if (shouldShowThird)
                {
                    remoteModel.gameObject.SetActive(state);
                }
                else
                {
                    remoteModel.gameObject.SetActive(false);
                }
            }
        }
    }

    public override void Equip(Slot_Equip equippedSlot)
    {
        base.Equip(equippedSlot);
        SetModelState(true);
    }

    public override void UnEquip()
    {
        base.UnEquip();
        SetModelState(false);
    }
}
