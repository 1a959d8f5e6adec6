using System.Collections.Generic;
using UnityEngine;

public class RaftVelocityManager : MonoBehaviour
{
	public static List<MotorWheel> Motors = new List<MotorWheel>();

	public static List<SteeringWheel> steeringWheels = new List<SteeringWheel>();

	public static Vector3 MotorDirection;

	public static float motorSpeed;

	public static int motorStrength;

	public static MotorWheel.WeightStrength MotorWheelWeightStrength;

	[SerializeField]
	private float speedPerMotor = 1f;

	private void Update()
	{
		Vector3 direction = Vector3.zero;
		int runningMotors = 0;
		motorStrength = 0;
		foreach (MotorWheel motor in Motors)
		{
			if (motor.MotorIsRunning)
			{
				direction += motor.PushDirection;
				motorStrength += motor.Strength;
				runningMotors++;
			}
		}
		MotorDirection = (direction.sqrMagnitude > 0.01f) ? direction : Vector3.zero;
		motorSpeed = runningMotors * speedPerMotor;
		MotorWheelWeightStrength = (motorStrength >= RaftWeightManager.FoundationWeight) ? MotorWheel.WeightStrength.Strong : MotorWheel.WeightStrength.Weak;
	}

	private void OnDestroy()
	{
		Motors.Clear();
		steeringWheels.Clear();
		MotorDirection = Vector3.zero;
	}
}
