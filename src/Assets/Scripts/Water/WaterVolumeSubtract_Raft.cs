/*
 * Only requires a WaterVolumeSubtract component on its object; it adds no behavior.
 */
using UnityEngine;
using UltimateWater;

[RequireComponent(typeof(WaterVolumeSubtract))]
public class WaterVolumeSubtract_Raft : MonoBehaviour
{


} 
