public class Hammer : UsableTool
{
	protected override void OnToolSelect()
	{
		base.OnToolSelect();
		if (playerNetwork.IsLocalPlayer)
		{
			playerNetwork.BlockCreator.gameObject.SetActive(true);
		}
	}

	protected override void OnToolDeSelect()
	{
		base.OnToolDeSelect();
		if (playerNetwork.IsLocalPlayer)
		{
			playerNetwork.BlockCreator.gameObject.SetActive(false);
		}
	}
}
