/*
 * Each frame, moves this object to the local player's x and z while keeping its own height. When
 * an AreaZone is assigned, the player position is clamped into the zone's local 0 to 1 range on x
 * and z first. The player is found lazily and cached in a static field shared by every instance.
 */
using UnityEngine;

// Token: 0x02000350 RID: 848
public class FollowLocalPlayerXZ : MonoBehaviour
{
	// Token: 0x06001F11 RID: 7953 RVA: 0x000B34F4 File Offset: 0x000B16F4
	private void Update()
	{
		// The cached player is looked up again if it compares equal to null, for example after its
		// object is destroyed.
		if (FollowLocalPlayerXZ.localPlayer == null)
		{
			FollowLocalPlayerXZ.localPlayer = ComponentManager<Network_Player>.Value;
		}
		if (FollowLocalPlayerXZ.localPlayer == null)
		{
			return;
		}
		if (this.areaBounds == null)
		{
			Vector3 position = base.transform.position;
			Vector3 position2 = FollowLocalPlayerXZ.localPlayer.transform.position;
			position.x = position2.x;
			position.z = position2.z;
			base.transform.position = position;
			return;
		}
		// In the zone's local space the allowed box is 0 to 1 on x and z. A player at local x 1.4
		// is clamped to 1, and the clamped point is then mapped back to world space.
		Vector3 vector = this.areaBounds.transform.InverseTransformPoint(FollowLocalPlayerXZ.localPlayer.transform.position);
		Vector3 vector2 = Vector3.zero;
		vector2.x = Mathf.Clamp01(vector.x);
		vector2.z = Mathf.Clamp01(vector.z);
		vector2 = this.areaBounds.transform.TransformPoint(vector2);
		vector2.y = base.transform.position.y;
		base.transform.position = vector2;
	}

	// Token: 0x04001FB1 RID: 8113
	[SerializeField]
	private AreaZone areaBounds;

	// Token: 0x04001FB2 RID: 8114
	private static Network_Player localPlayer;
}
