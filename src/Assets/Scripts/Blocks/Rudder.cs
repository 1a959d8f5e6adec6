/*
 * Sets the local Y euler angle of one serialized transform and keeps its X and Z angles.
 */
using UnityEngine;

public class Rudder : MonoBehaviour
{
	public void SetRotation(float rotation)
	{
		Vector3 localEulerAngles = this.transformToRotate.localEulerAngles;
		localEulerAngles.y = rotation;
		this.transformToRotate.localEulerAngles = localEulerAngles;
	}

	[SerializeField]
	private Transform transformToRotate;
}
