/*
 * Pairs a normal and a bonus target stat, both assigned in the inspector.
 */
using UnityEngine;

public class Stat_Bonus : MonoBehaviour
{
    public Stat_Target Normal;
    public Stat_Target Bonus;
}
