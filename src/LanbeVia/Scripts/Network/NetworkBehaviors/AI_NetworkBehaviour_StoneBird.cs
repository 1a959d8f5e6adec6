public class AI_NetworkBehaviour_StoneBird : AI_NetworkBehaviour_Animal
{
	public AI_StateMachine_StoneBird stateMachineStoneBird;

	public override RGD Serialize_Save()
	{
		if (!ConnectedToSpawner && !networkEntity.IsDead)
		{
			return new RGD_Stonebird(this);
		}
		return null;
	}

	public override RGD_AI_NetworkBehaviour Create_SaveData()
	{
		if (ConnectedToSpawner && !networkEntity.IsDead)
		{
			return new RGD_Stonebird(this);
		}
		return null;
	}

	public override void OnRestoreFinished(RGD_AI_NetworkBehaviour rgdNetworkBehaviour)
	{
		base.OnRestoreFinished(rgdNetworkBehaviour);
		if (rgdNetworkBehaviour is RGD_Stonebird rgdStonebird)
		{
			rgdStonebird.RestoreBird(this);
		}
	}
}
