/*
 * Network-addressable wrapper for a placed tank block. It registers with NetworkIDManager when the
 * block is placed, unregisters when destroyed, saves as RGD_Block_Tank, and routes incoming tank
 * messages to its Tank.
 */
using Steamworks;
using UnityEngine;

public class Placeable_Tank : MonoBehaviour_ID_Network
{
    public Tank tank;

    protected override void OnDestroy()
    {
        base.OnDestroy();

        NetworkIDManager.RemoveNetworkID(this);
    }

    public void OnBlockPlaced()
    {
        NetworkIDManager.AddNetworkID(this);
    }

    public override RGD Serialize_Save()
    {
        return new RGD_Block_Tank(this);
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        switch (msg.Type)
        {
            case Messages.Tank:
            case Messages.Tank_SetValue:
                Message_Tank tankMsg = msg as Message_Tank;
                if (msg.Type == Messages.Tank)
                {
                    // Modify messages return the tank's accept or reject result directly, while
                    // SetValue messages are applied and then fall through to base.Deserialize.
                    return tank.OnTankModifyMessage(tankMsg);
                }
                else if (msg.Type == Messages.Tank_SetValue)
                {
                    tank.OnTankSetValueMessage(tankMsg);
                }
                break;
        }

        return base.Deserialize(msg, remoteID);
    }
}
