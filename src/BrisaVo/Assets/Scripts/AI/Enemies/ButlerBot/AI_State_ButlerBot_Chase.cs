/*
 * A chase state that adds nothing to the base chase behaviour.
 */
using UnityEngine;

public class AI_State_ButlerBot_Chase : AI_State_Chase
{
    
}
