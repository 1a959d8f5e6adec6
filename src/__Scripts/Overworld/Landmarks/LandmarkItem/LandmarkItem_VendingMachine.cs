/*
 * Saves this landmark item through a vending machine save record.
 */
using UnityEngine;

public class LandmarkItem_VendingMachine : LandmarkItem
{
    public override RGD_LandmarkItem GetSave()
    {
        return new RGD_LandmarkItem_VendingMachine(this);
    }
}
