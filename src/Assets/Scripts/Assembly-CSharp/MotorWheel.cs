using UnityEngine;

public class MotorWheel : MonoBehaviour_ID
{
	public enum WeightStrength
	{
		Weak,
		Strong
	}

	public bool engineSwitchOn;

	public bool rotatesForward = true;

	[SerializeField]
	private Tank fuelTank;

	[SerializeField]
	private int strength = 10;

	[SerializeField]
	private float secondsPerFuel = 10f;

	[SerializeField]
	private Transform wheelTransform;

	[SerializeField]
	private float wheelRotationSpeed = 180f;

	private bool hasBeenPlaced;

	private float fuelTimer;

	public Tank FuelTank
	{
		get
		{
			return fuelTank;
		}
	}

	public int Strength
	{
		get
		{
			return strength;
		}
	}

	public bool MotorIsRunning
	{
		get
		{
			return hasBeenPlaced && engineSwitchOn && fuelTank.CurrentTankAmount > 0f;
		}
	}

	public Vector3 PushDirection
	{
		get
		{
			Vector3 forward = base.transform.forward * (rotatesForward ? 1f : -1f);
			forward.y = 0f;
			return forward.normalized;
		}
	}

	public void OnBlockPlaced()
	{
		hasBeenPlaced = true;
		RaftVelocityManager.Motors.Add(this);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		RaftVelocityManager.Motors.Remove(this);
	}

	private void Update()
	{
		if (!MotorIsRunning)
		{
			return;
		}
		if (wheelTransform != null)
		{
			wheelTransform.Rotate(Vector3.right, wheelRotationSpeed * Time.deltaTime * (rotatesForward ? 1f : -1f), Space.Self);
		}
		if (Dravelin_Network.IsHost)
		{
			fuelTimer += Time.deltaTime;
			if (fuelTimer >= secondsPerFuel)
			{
				fuelTimer = 0f;
				fuelTank.ModifyTankRPC(-1f, null);
			}
		}
	}

	public override RGD Serialize_Save()
	{
		return hasBeenPlaced ? new RGD_MotorWheel(RGDType.Block, this) : null;
	}

	public void OnButtonPressed_ChangeDirection()
	{
		rotatesForward = !rotatesForward;
	}

	public void OnButtonPressed_ToggleEngine()
	{
		engineSwitchOn = !engineSwitchOn;
	}
}
