/*
 * Keeps a second model in step with the pickup. It is destroyed after Prefab pickups, and it
 * mirrors the active state for GameObject spawns on pickup and on restore; other spawn types leave
 * it untouched.
 */
using UnityEngine;

public class PickupItem_Networked_SeparateModel : PickupItem_Networked
{
	[SerializeField]
	private GameObject separateModel;

	public override void HandleOnPickedUp()
	{
		base.HandleOnPickedUp();
		// Read after base handling has deactivated GameObject spawns.
		bool state = (bool)base.gameObject && base.gameObject.activeSelf;
		switch (spawnType)
		{
		case ObjectSpawnType.Prefab:
			Object.Destroy(separateModel);
			break;
		case ObjectSpawnType.GameObject:
			separateModel.SetActiveSafe(state);
			break;
		}
	}

	public override void OnRestored()
	{
		base.OnRestored();
		if (spawnType == ObjectSpawnType.GameObject)
		{
			separateModel.SetActiveSafe(base.gameObject.activeSelf);
		}
	}
}
