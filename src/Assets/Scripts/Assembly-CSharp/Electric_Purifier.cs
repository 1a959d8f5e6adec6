/*
 * Powered pump that, once placed, runs while its battery can supply at least one pump's charge and
 * its tank is not full. Only the host advances the pump timer. Each time the timer fires, the host
 * drains the battery and fills the tank through their networked calls. Every peer evaluates the
 * same condition each frame to drive the running animation and sound. The tank's change event
 * keeps the water gauge in step.
 */
using Steamworks;
using UnityEngine;

public class Electric_Purifier : MonoBehaviour_ID_Network, IBlockPlaced
{
	public Tank tank;

	public Battery battery;

	public ObjectScaler waterGaugeFill;

	public TimerEventer pumpTimer;

	[SerializeField]
	private int batteryDrainPerPump = 1;

	[SerializeField]
	private int tankFillPerPump = 1;

	[SerializeField]
	private Animator pumpAnimator;

	[SerializeField]
	private StudioEventEmitterSustain emitter_Running;

	private bool isPlaced;

	private bool isOn;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		NetworkIDManager.RemoveNetworkID(this, typeof(Electric_Purifier));
	}

	public void Update()
	{
		if (isPlaced)
		{
			if (battery.CanGiveElectricity && battery.BatteryUses >= batteryDrainPerPump && !tank.IsFull && tank.CurrentTankAmount <= tank.maxCapacity)
			{
				if (Dravelin_Network.IsHost)
				{
					// Only the host advances the timer, and only the host subscribed
					// OnSuccessfullPump to it, so each pump is applied once.
					pumpTimer.DoUpdate(Time.deltaTime, true);
				}
				SetMachineState(true);
			}
			else
			{
				SetMachineState(false);
			}
		}
	}

	void IBlockPlaced.OnBlockPlaced()
	{
		isPlaced = true;
		NetworkIDManager.AddNetworkID(this, typeof(Electric_Purifier));
		tank.OnTankAmountChange += OnTankAmountChanged;
		if (Dravelin_Network.IsHost)
		{
			pumpTimer.OnTimerReached += OnSuccessfullPump;
		}
	}

	private void OnSuccessfullPump()
	{
		if (battery != null)
		{
			battery.AddBatteryUsesNetworked(-batteryDrainPerPump);
		}
		if (tank != null)
		{
			tank.ModifyTankRPC(tankFillPerPump, null);
		}
	}

	private void OnTankAmountChanged()
	{
		UpdateWaterMeterFill();
	}

	private void UpdateWaterMeterFill()
	{
		waterGaugeFill.SetNormalizedValue(tank.NormalizedTankAmount, false);
	}

	private void SetMachineState(bool value)
	{
		// Acts only on a change, so the running sound is not restarted every frame.
		if (isOn != value)
		{
			isOn = value;
			if (pumpAnimator != null)
			{
				pumpAnimator.SetBool("On", isOn);
			}
			if (isOn)
			{
				emitter_Running?.Play();
			}
			else
			{
				emitter_Running?.Stop();
			}
		}
	}

	public override RGD Serialize_Save()
	{
		return new RGD_Block_ElectricPurifier(this);
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		switch (msg.Type)
		{
		case Messages.Battery_UsesChanged:
		case Messages.Battery_Extract:
		case Messages.Battery_CreateWithUses:
		{
			Message_Battery batteryMessage = msg as Message_Battery;
			// Battery message types are forwarded only when the message really is a
			// Message_Battery; otherwise they fall to the base handler.
			if (batteryMessage != null)
			{
				return battery.OnBatteryMessage(msg);
			}
			break;
		}
		case Messages.Tank:
			return tank.OnTankModifyMessage(msg as Message_Tank);
		case Messages.Tank_SetValue:
			tank.OnTankSetValueMessage(msg as Message_Tank);
			break;
		}
		return base.Deserialize(msg, remoteID);
	}
}
