/*
 * Holds a snapshot of a pickup item: its item instance, its world position and Euler rotation, and
 * its network object index. Position and rotation are stored as six separate floats behind Vector3
 * properties. Every field is marked optional, so records written before these fields existed still
 * deserialize, with the fields left at their defaults.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

#region RGD_PickupItem
[Serializable]
public class RGD_PickupItem
{
    [OptionalField(VersionAdded = 2)]
    public uint itemObjectIndex;
    [OptionalField(VersionAdded = 2)]
    public RGD_ItemInstance rgdInstance;
    [OptionalField(VersionAdded = 2)]
    private float xPos;
    [OptionalField(VersionAdded = 2)]
    private float yPos;
    [OptionalField(VersionAdded = 2)]
    private float zPos;
    [OptionalField(VersionAdded = 2)]
    private float xRot;
    [OptionalField(VersionAdded = 2)]
    private float yRot;
    [OptionalField(VersionAdded = 2)]
    private float zRot;

    /// <summary>
    /// Builds a Vector3 from the three stored floats; the private setter splits one back into them.
    /// </summary>
    public Vector3 Position
    {
        get
        {
            return new Vector3(this.xPos, this.yPos, this.zPos);
        }
        private set
        {
            this.xPos = value.x;
            this.yPos = value.y;
            this.zPos = value.z;
        }
    }

    public Vector3 Rotation
    {
        get
        {
            return new Vector3(this.xRot, this.yRot, this.zRot);
        }
        private set
        {
            this.xRot = value.x;
            this.yRot = value.y;
            this.zRot = value.z;
        }
    }

    public RGD_PickupItem(PickupItem pickupItem)
    {
        // A null item leaves every field at its default: no instance, zero position and rotation,
        // and index 0.
        if (pickupItem == null)
        {
            return;
        }

        this.rgdInstance = new RGD_ItemInstance(pickupItem.itemInstance);
        this.Position = pickupItem.transform.position;
        // eulerAngles is the world rotation in degrees.
        this.Rotation = pickupItem.transform.eulerAngles;

        this.itemObjectIndex = pickupItem.networkID.ObjectIndex;
    }
}
#endregion
