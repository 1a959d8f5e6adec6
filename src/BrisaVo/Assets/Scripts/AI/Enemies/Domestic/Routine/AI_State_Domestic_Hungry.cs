/*
 * Steers a hungry domestic animal to the nearest reachable, fully grown plant that matches the eat
 * state's item, then hands that plant to the eat state. On the host, entry sets the hunger
 * re-entry cooldown and searches for food. Each update counts down a check cooldown and searches
 * again when it runs out. With no target the animal falls back to the walk state; otherwise it
 * moves toward the plant and switches to eating once within minDistanceToEat. The search prefers
 * crop plots in clear sight, and each group is ordered by distance.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class AI_State_Domestic_Hungry : AI_State
{
    /// <summary>
    /// Returns null when no food is targeted; otherwise returns the target plant's transform, read
    /// fresh on each access.
    /// </summary>
    public Transform TargetPoint { get { if (targetFood != null) return targetFood.transform; else return null; } }
    public Transform lineCastTransform;

    [SerializeField] private float minDistanceToEat = 2;
    [SerializeField] private float originFoodCheckCooldown = 1;
    [SerializeField] private float foodCheckDistance = 5;
    [SerializeField] private LayerMask foodObstructionLayer;
    [SerializeField] private float reEnterStateCooldown = 6;
    [SerializeField] private AI_State_Domestic_Eat eatState;
    [SerializeField] private AI_State_Domestic_Walk defaultNoFoodStrafeState;


    private AI_StateMachine_Domestic stateMachine_Domestic;
    private Plant targetFood;
    /// <summary>
    /// Seconds until the next food search. It resets to originFoodCheckCooldown after each search,
    /// so with the default of 1 the target is re-picked about once a second.
    /// </summary>
    private float foodCheckCooldown;
    protected override void Awake()
    {
        base.Awake();
        stateMachine_Domestic = stateMachine as AI_StateMachine_Domestic;
    }

    public override void EnterState()
    {
        base.EnterState();
        if (Dravelin_Network.IsHost && stateMachine_Domestic != null)
        {            
            // Passes reEnterStateCooldown (6 by default) to the domestic behaviour's hunger-state
            // cooldown on every entry, before the first search.
            stateMachine_Domestic.networkBehaviourDomestic.CooldownToHungerState = reEnterStateCooldown;
            CheckForViableFood();
        }

        stateMachine.movement.SetMovementType(MovementType.CharacterController);
    }
    public override void UpdateState()
    {
        base.UpdateState();

        if (Dravelin_Network.IsHost)
        {
            foodCheckCooldown -= Time.deltaTime;
            if (foodCheckCooldown <= 0)
                CheckForViableFood();

            Transform target = TargetPoint;
            // When there is no food, including when the latest search found none, the animal goes
            // back to the walk state, and the return skips movement for this frame.
            if (target == null)
            {
                stateMachine_Domestic.ChangeState(defaultNoFoodStrafeState);
                return;
            }

            MoveTowardsFood(target);

            if (IsFoodInRange())
            {
                // The target is copied to the eat state before the switch, because that state
                // turns toward and harvests whatever plantToEat holds.
                eatState.plantToEat = targetFood;
                stateMachine_Domestic.ChangeState(eatState);
            }
        }
    }
    private void CheckForViableFood()
    {
        targetFood = GetNearbyGrassPlant();
        foodCheckCooldown = originFoodCheckCooldown;
    }
    private Plant GetNearbyGrassPlant()
    {
        // Searches the item layer within foodCheckDistance (5 by default), including trigger
        // colliders. An empty result ends the search with no food.
        Collider[] collider = Physics.OverlapSphere(stateMachine_Domestic.transform.position, foodCheckDistance, (int)LayerMasks.MASK_Item, QueryTriggerInteraction.Collide);

        if (collider.Length == 0)
            return null;

        List<Cropplot> cropplots = new List<Cropplot>();
        List<Cropplot> noSightCropplots = new List<Cropplot>();

        foreach (Collider col in collider)
        {
            // A collider counts only if it is tagged Cropplot and also has a Cropplot component. A
            // linecast then puts each plot in either the in-sight list or the blocked list.
            if(col.transform.CompareTag("Cropplot"))
            {
                Cropplot cropplot = col.GetComponent<Cropplot>();
                if(cropplot != null)
                {
                    if (IsFoodWithinClearSight(cropplot.transform))
                        cropplots.Add(cropplot);
                    else
                        noSightCropplots.Add(cropplot);
                }
            }
        }
        // The nearest in-sight plot with a suitable plant wins, and blocked plots are tried only
        // when no in-sight plot has one. For example, an in-sight plot 4 units away beats a
        // blocked plot 1 unit away if both hold ripe food.
        cropplots = cropplots.OrderBy(x => Vector3.Distance(stateMachine_Domestic.transform.position, x.transform.position)).ToList();

        if(cropplots.Count > 0)
        {
            for (int i = 0; i < cropplots.Count; i++)
            {
                Plant food = FindGrassOnCropplot(cropplots[i]);
                if (food != null)
                    return food;
            }
        }

        noSightCropplots = noSightCropplots.OrderBy(x => Vector3.Distance(stateMachine_Domestic.transform.position, x.transform.position)).ToList();
        if (noSightCropplots.Count > 0)
        {
         
            for (int i = 0; i < noSightCropplots.Count; i++)
            {
                Plant food = FindGrassOnCropplot(noSightCropplots[i]);
                if (food != null)
                    return food;
            }
        }

        return null;
    }
    private void MoveTowardsFood(Transform target)
    {
        Vector3 targetPos = target.position;
        Vector3 dir = (target.position - stateMachine.transform.position).normalized;

        
        // If the line from half a unit above the food to lineCastTransform is blocked, the animal
        // walks forward along its model's facing with obstruction avoidance instead of heading
        // straight at the food. The debug line is red in that case and green otherwise.
        if (Physics.Linecast(target.transform.position + Vector3.up * 0.5f, lineCastTransform.position, foodObstructionLayer, QueryTriggerInteraction.Ignore))
        {
            Debug.DrawLine(target.transform.position + Vector3.up * 0.5f, lineCastTransform.position, Color.red);
            stateMachine.movement.MoveLookObstruction_CharacterController(stateMachine.movement.model, stateMachine.movement.model.forward, stateMachine.movement.MovementSpeed, stateMachine.movement.RotationSpeed);
        }
        else
        {
            Debug.DrawLine(target.transform.position + Vector3.up * 0.5f, lineCastTransform.position, Color.green);
            stateMachine.movement.MoveDirection_CharacterController(dir, stateMachine.movement.MovementSpeed);
        }
        Vector3.Distance(stateMachine.transform.position, targetPos);
    }
    private Plant FindGrassOnCropplot(Cropplot cropplot)
    {
        foreach (PlantationSlot slot in cropplot.GetSlots())
        {
            // A slot qualifies when its plant is the same item as eatState.itemToEat, is fully
            // grown and is low enough to reach. The first such slot in slot order is returned.
            if(slot.plant != null && slot.plant.item.UniqueIndex == eatState.itemToEat.UniqueIndex && slot.plant.FullyGrown() && IsFoodReachableY(slot.transform))
            {
                return slot.plant;
            }
        }

        return null;
    }
    private bool IsFoodReachableY(Transform food)
    {
        // Food 1.21 units or more above the animal is out of reach, while anything lower passes,
        // including food below it. For example, a slot 1.3 units above fails and one 1.2 units
        // above passes.
        if (food.transform.position.y - stateMachine_Domestic.transform.position.y >= 1.21f)
            return false;

        return true;
    }
    private bool IsFoodInRange()
    {
        Transform targetPoint = TargetPoint;

        if (targetPoint == null)
            return false;

        // The distance is measured in full 3D, so any height difference also counts against
        // minDistanceToEat (2 by default).
        if (Vector3.Distance(stateMachine_Domestic.transform.position, targetPoint.position) <= minDistanceToEat)
            return true;

        return false;
    }
    private bool IsFoodWithinClearSight(Transform target)
    {
        // Any hit on foodObstructionLayer between the plot and the animal counts as no clear
        // sight; triggers are ignored.
        if (Physics.Linecast(target.transform.position, stateMachine_Domestic.transform.position, foodObstructionLayer, QueryTriggerInteraction.Ignore))
        {
            return false;
        }

        return true;
    }
}
