/*
 * A floating rigidbody for a domestic AI that is not pushed to the water surface while the animal
 * is parented to its locked pivot. The domestic reference is filled from this GameObject in the
 * editor and again in Start if it is still unset.
 */
using UnityEngine;

public class WaterFloatDomesticRigidbody : WaterFloatDravelin_Rigidbody
{
    protected override bool CanBeSetToSurface
    {
        // False exactly when the domestic's parent is its lockedPivot.
        get { return !(domestic.transform.parent == domestic.lockedPivot); }
    }

    [SerializeField]
    private AI_NetworkBehaviour_Domestic domestic;

    private void OnValidate()
    {
        if (domestic == null)
            domestic = GetComponent<AI_NetworkBehaviour_Domestic>();
    }

    protected override void Start()
    {
        base.Start();

        if (domestic == null)
            domestic = GetComponent<AI_NetworkBehaviour_Domestic>();
    }

}
