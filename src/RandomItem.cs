/*
 * One weighted entry of a Randomizer; spawnChance is display text.
 */
using System;
using UnityEngine;

[Serializable]
public class RandomItem
{
    public UnityEngine.Object obj;
    public string spawnChance;
    public float weight = 1;
}
