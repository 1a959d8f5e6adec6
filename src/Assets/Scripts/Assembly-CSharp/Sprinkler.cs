using Steamworks;
using UnityEngine;

public class Sprinkler : MonoBehaviour_ID_Network
{
	public Battery battery;

	public Tank waterTank;

	[SerializeField]
	private float radius = 3f;

	[SerializeField]
	private float sprinkleInterval = 10f;

	[SerializeField]
	private float waterPerSprinkle = 1f;

	[SerializeField]
	private ParticleSystem sprinkleParticles;

	private bool hasBeenPlaced;

	private float timer;

	public void OnBlockPlaced()
	{
		hasBeenPlaced = true;
		NetworkIDManager.AddNetworkID(this, typeof(Sprinkler));
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		NetworkIDManager.RemoveNetworkID(this, typeof(Sprinkler));
	}

	private void Update()
	{
		if (!hasBeenPlaced || !battery.CanGiveElectricity || waterTank.CurrentTankAmount < waterPerSprinkle)
		{
			return;
		}
		timer += Time.deltaTime;
		if (timer < sprinkleInterval)
		{
			return;
		}
		timer = 0f;
		if (sprinkleParticles != null)
		{
			sprinkleParticles.Play();
		}
		foreach (Cropplot cropplot in PlantManager.allCropplots)
		{
			if (cropplot != null && Vector3.Distance(cropplot.transform.position, base.transform.position) <= radius)
			{
				cropplot.Water();
			}
		}
		if (Dravelin_Network.IsHost)
		{
			battery.RemoveBatteryUsesNetworked(1);
			waterTank.ModifyTankRPC(-waterPerSprinkle, null);
		}
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		switch (msg.Type)
		{
		case Messages.Battery_Insert:
		case Messages.Battery_Take:
		case Messages.Battery_Update:
		case Messages.Battery_UsesChanged:
			return battery.OnBatteryMessage(msg);
		case Messages.Tank:
			return waterTank.OnTankModifyMessage(msg as Message_Tank);
		case Messages.Tank_SetValue:
			waterTank.OnTankSetValueMessage(msg as Message_Tank);
			break;
		}
		return base.Deserialize(msg, remoteID);
	}
}
