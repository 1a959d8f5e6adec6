/*
 * Animal state machine that adds nothing of its own and runs AI_StateMachine_Animal unchanged.
 */
using UnityEngine;

public class AI_StateMachine_Dolphin : AI_StateMachine_Animal
{
}
