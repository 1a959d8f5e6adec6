/*
 * Asset holding a Randomizer so one Randomizer's entries can nest another.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RandomizerCategory", menuName = "Raft/RandomizerCategory")]
public class SO_RandomizerCategory : ScriptableObject
{
    public Randomizer randomizer;
}
