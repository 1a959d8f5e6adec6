/*
 * Stat that holds a reference to a second Stat as its target.
 */
using UnityEngine;

public class Stat_Target : Stat
{
    public Stat statTarget;
}
