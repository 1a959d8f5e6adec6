/*
 * Walks the agent toward a target point on the host and switches to reachPointState once it is
 * within reachPointDistance. The point can be supplied as the first parameter of a state change.
 */
using UnityEngine;

public class AI_State_MoveToPoint : AI_State
{
    [HideInInspector]
    public Vector3 targetPoint;

    [SerializeField]
    private float movementSpeed = 1f;

    [SerializeField]
    protected AI_State reachPointState;

    [SerializeField]
    private float reachPointDistance = 1f;

    [SerializeField]
    private MovementType movementType;

    public override void OnStateChange<T>(params T[] parameters)
    {
        base.OnStateChange(parameters);
        if (parameters.Length != 0)
        {
            // The first parameter is unboxed as a Vector3, so passing any other type throws
            // InvalidCastException; with no parameters, the previous point is kept.
            targetPoint = (Vector3)(object)parameters[0];
        }
    }

    public override void EnterState()
    {
        base.EnterState();
        stateMachine.movement.SetMovementType(movementType);
    }

    public override void UpdateState()
    {
        base.UpdateState();
        if (Dravelin_Network.IsHost)
        {
            // Moves only while farther than reachPointDistance; for example, with the default of
            // 1, arriving within 1 unit triggers the switch.
            if (Vector3.Distance(stateMachine.transform.position, targetPoint) > reachPointDistance)
            {
                // Only the NavMesh agent type moves the agent; None does nothing, and the other
                // listed types only log.
                switch (movementType)
                {
                    case MovementType.None:
                        break;
                    case MovementType.Translate:
                    case MovementType.CharacterController:
                    case MovementType.Rigidbody_LookObstruction:
                        Debug.Log("AI_State_MoveToPoint: Movement code for " + movementType + " is not coded yet", gameObject);
                        break;
                    case MovementType.NavmeshAgent:
                        stateMachine.movement.MoveLook_Navmesh(targetPoint, movementSpeed);
                        break;
                }
            }
            else
            {
                stateMachine.ChangeState(reachPointState);
            }
        }
    }
}
