using Steamworks;
using UnityEngine;

public class Anchor_Throwable : MonoBehaviour
{
    public Transform anchorParent;

    [HideInInspector]
    public Anchor_Throwable_Stand anchor_stand;

    [SerializeField]
    private Anchor anchorPrefab;

    [SerializeField]
    private float throwForce = 12f;

    private Network_Player playerNetwork;

    private void Start()
    {
        playerNetwork = GetComponentInParent<Network_Player>();
    }

    private void Update()
    {
        if (anchor_stand == null || playerNetwork == null || !playerNetwork.IsLocalPlayer)
        {
            return;
        }
        if (MyInput.GetButtonUp("LMB") && playerNetwork.Animator.anim.GetBool("HookThrow"))
        {
            Throw();
        }
    }

    private void Throw()
    {
        Anchor anchor = Instantiate(anchorPrefab, anchorParent.position, anchorParent.rotation);
        anchor.GetComponent<Rigidbody>().AddForce(playerNetwork.CameraTransform.forward * throwForce, ForceMode.VelocityChange);
        Anchor_Throwable_Stand stand = anchor_stand;
        stand.OnThrowableThrow(anchor);
        anchor_stand = null;
        Message_NetworkBehaviour message = new Message_NetworkBehaviour(Messages.ThrowableStandCreateInAir, stand);
        Dravelin_Network network = playerNetwork.Network;
        if (Dravelin_Network.IsHost)
        {
            network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else
        {
            network.SendP2P(network.HostID, message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }
}
