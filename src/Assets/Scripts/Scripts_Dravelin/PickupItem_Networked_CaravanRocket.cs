/*
 * Extends the separate-model pickup with a rope model. For GameObject spawns, the rope follows the
 * pickup's active state after pickup, and it is hidden on restore while the pickup is inactive.
 */
using UnityEngine;

public class PickupItem_Networked_CaravanRocket : PickupItem_Networked_SeparateModel
{
	[SerializeField]
	private GameObject ropeModel;

	public override void HandleOnPickedUp()
	{
		base.HandleOnPickedUp();
		// Read after base handling, which deactivates GameObject spawns, so flag is false for
		// them.
		bool flag = (bool)base.gameObject && base.gameObject.activeSelf;
		if (spawnType == ObjectSpawnType.GameObject)
		{
			ropeModel.SetActiveSafe(flag);
		}
	}

	public override void OnRestored()
	{
		base.OnRestored();
		if (spawnType == ObjectSpawnType.GameObject && !base.gameObject.activeSelf)
		{
			ropeModel.SetActiveSafe(value: false);
		}
	}
}
