using UnityEngine;

// Token: 0x02000351 RID: 849
public class FollowTransform : MonoBehaviour
{
	// Token: 0x06001F13 RID: 7955 RVA: 0x000B35B4 File Offset: 0x000B17B4
	private void Update()
	{
		if (this.target == null)
		{
			return;
		}
		if (this.followPosition)
		{
			Vector3 position = this.target.position;
			if (!this.followPositionY)
			{
				// Keeps this object's own height. The offset's Y is still added on top.
				position.y = base.transform.position.y;
			}
			Vector3 vector = position + this.offsetFromTarget;
			// Assigns only when the value differs, to avoid redundant transform writes.
			if (base.transform.position != vector)
			{
				base.transform.position = vector;
			}
		}
		if (this.followRotation && base.transform.rotation != this.target.rotation)
		{
			base.transform.rotation = this.target.rotation;
		}
	}

	// Token: 0x04001FB3 RID: 8115
	[SerializeField]
	private Transform target;

	// Token: 0x04001FB4 RID: 8116
	[SerializeField]
	private Vector3 offsetFromTarget = Vector3.zero;

	// Token: 0x04001FB5 RID: 8117
	[SerializeField]
	private bool followPosition = true;

	// Token: 0x04001FB6 RID: 8118
	[SerializeField]
	private bool followPositionY = true;

	// Token: 0x04001FB7 RID: 8119
	[SerializeField]
	private bool followRotation;
}
