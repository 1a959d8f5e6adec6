/*
 * Runs a two-phase charge attack. Entry picks the closest player as the target and starts
 * LoadCharge, which re-aims for chargeLoadTime seconds at a point half a unit above the target,
 * clamps that point to maxChargeDistance and then sets the charge flag. While the flag is set,
 * host updates translate the body toward the point. On arrival EndCharge deals damage if the
 * target is within 2 units, waits one second and then switches to nextState.
 */
using System.Collections;
using UnityEngine;

public class AI_State_Charger_Charge : AI_State
{
    [SerializeField] private AI_State nextState;
    [SerializeField] private AI_Movement movement;

    [SerializeField] private float chargeLoadTime = 4f;
    [SerializeField] private float chargeRotateSpeed = 5f;   
    [SerializeField] private float chargeSpeed = 5f;
    [SerializeField] private float chargeDamage = 1f;
    [SerializeField] private float maxChargeDistance = 3f;
    private bool charge;
    private AI_StateMachine_Charger charger;
    private Vector3 chargePosition;

    protected override void Awake()
    {
        base.Awake();

        charger = stateMachine as AI_StateMachine_Charger;
    }
    public override void EnterState()
    {
        base.EnterState();
        // The target is fixed once on entry, and both coroutines read it.
        charger.target = Helper.ClosestPlayerToPoint(stateMachine.transform.position, false);
        StartCoroutine(LoadCharge());
    }
    public override void UpdateState()
    {
        base.UpdateState();

        if(Dravelin_Network.IsHost)
        {
            if(charge)
            {
                // Rotation during the charge runs at five times the normal rotation speed, while
                // forward speed is chargeSpeed.
                movement.MoveLookObstruction_Translate(stateMachine.transform, chargePosition, chargeSpeed, movement.RotationSpeed * 5f);

                if(Helper.WithinDistance(stateMachine.transform.position, chargePosition, 0.5f))
                {
                    // The flag is cleared before EndCharge starts, so the arrival check cannot
                    // start it again on a later frame.
                    charge = false;
                    StartCoroutine(EndCharge());                   
                }
            }
        }
    }

    private IEnumerator EndCharge()
    {
        // Damage is checked only once, on arrival, against the target's current position. The hit
        // direction points from the charger to the target.
        if(Vector3.Distance(stateMachine.transform.position, charger.target.transform.position) < 2)
        {
            charger.networkHost.DamageEntity(charger.target.Stats, null, chargeDamage, charger.target.transform.position, charger.target.transform.position - stateMachine.transform.position, EntityType.Enemy);
        }

        yield return new WaitForSeconds(1);
        stateMachine.ChangeState(nextState);
    }
    private IEnumerator LoadCharge()
    {
        float loadTimer = 0;
        while(loadTimer < chargeLoadTime)
        {
            loadTimer += Time.deltaTime;

            chargePosition = charger.target.transform.position + Vector3.up * 0.5f;
            movement.Look(stateMachine.transform, chargePosition, chargeRotateSpeed);

            yield return null;
        }

        // For example, a target 10 units away with maxChargeDistance 3 gives an aim point 3 units
        // along the same direction, so the charge stops short of the target.
        if(Vector3.Distance(stateMachine.transform.position, chargePosition) > maxChargeDistance)
        {
            Vector3 dir = (chargePosition - stateMachine.transform.position).normalized;
            chargePosition = stateMachine.transform.position + dir * maxChargeDistance;
        }


        charge = true;
    }
}
