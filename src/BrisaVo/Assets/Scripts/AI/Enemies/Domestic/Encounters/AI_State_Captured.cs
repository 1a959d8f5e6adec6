/*
 * Entering the captured state enables the carry collider when a carry script exists, shows the
 * optional net model and stops movement. Leaving the state hides the net model again.
 */
using Steamworks;
using UnityEngine;

public class AI_State_Captured : AI_State
{
    AI_NetworkBehaviour_Domestic domesticBehaviour;
    [SerializeField] private GameObject capturedNetModel;

    protected override void Awake()
    {
        base.Awake();
        // Looks on this object and its parents once; EnterState then uses the result without a
        // null check.
        domesticBehaviour = GetComponentInParent<AI_NetworkBehaviour_Domestic>();
    }
    public override void EnterState()
    {
        base.EnterState();

        if(domesticBehaviour.carryScript != null)
            domesticBehaviour.carryScript.EnableCollider();

        if(capturedNetModel != null)
        {
            capturedNetModel.SetActive(true);
        }

        stateMachine.movement.SetMovementType(MovementType.None);
    }
    public override void ExitState()
    {
        base.ExitState();
        if (capturedNetModel != null)
        {
            capturedNetModel.SetActive(false);
        }
    }

}
