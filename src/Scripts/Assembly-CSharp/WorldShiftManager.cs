using System;
using UnityEngine;

public class WorldShiftManager : MonoBehaviour
{
	public static event Action<Vector3> OnWorldShift;

	[HideInInspector]
	public int shiftCounter;

	[HideInInspector]
	public int recievedShiftCount;

	public void ResetToCenter()
	{
		Vector3 shift = ComponentManager<Raft>.Value.transform.position;
		shift.y = 0f;
		shiftCounter++;
		OnWorldShift?.Invoke(shift);
	}
}
