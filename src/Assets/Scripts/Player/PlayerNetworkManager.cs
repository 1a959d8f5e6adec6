using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class PlayerNetworkManager : MonoBehaviour_Network
{
    public static List<Brick_Wet> allBricks = new List<Brick_Wet>();

    private Network_Player playerNetwork;
    private bool isAttached;

    public bool IsAttached { get { return isAttached; } set { isAttached = value; } }

    private void Awake()
    {
        playerNetwork = GetComponentInParent<Network_Player>();
    }

    public void PickupWetBrick(Brick_Wet brick)
    {
        if (playerNetwork.IsLocalPlayer)
        {
            playerNetwork.Inventory.AddItem(brick.pickup.item.UniqueName, brick.pickup.amount);
        }
        BlockCreator.GetPlacedBlocks().Remove(brick);
        Destroy(brick.gameObject);
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        Message_Brick msgBrick = msg as Message_Brick;
        Brick_Wet brick = msgBrick == null ? null : allBricks.Find(b => b.ObjectIndex == msgBrick.brickObjectIndex);
        if (brick == null)
        {
            return false;
        }

        switch (msg.Type)
        {
            case Messages.Brick_Pickup:
                if (!brick.Complete)
                {
                    return false;
                }
                PickupWetBrick(brick);
                return true;
            case Messages.Brick_Complete:
                brick.OnFinishedDrying();
                return false;
        }
        return false;
    }
}
