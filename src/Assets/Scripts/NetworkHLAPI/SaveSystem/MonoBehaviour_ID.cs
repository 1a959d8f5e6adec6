/*
 * Base for saveable behaviours: carries a settable object index, and its save methods return null
 * unless a subclass overrides them to produce RGD data.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonoBehaviour_ID : MonoBehaviour
{
    private uint objectIndex = 0;
    public uint ObjectIndex { get { return objectIndex; } set { objectIndex = value; } }

    #region Serialized_Saving
    public virtual RGD Serialize_Save()
    { return null; }

    public virtual List<RGD> Serialize_SaveMultiple()
    { return null; }
    #endregion

    protected virtual void OnDestroy()
    {
    }
}
