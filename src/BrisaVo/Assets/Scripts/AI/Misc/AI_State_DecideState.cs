/*
 * A base for states that choose another state. DecideState does nothing here, and subclasses
 * override it.
 */
using UnityEngine;

public class AI_State_DecideState : AI_State
{
    public virtual void DecideState()
    {

    }
}
