using UnityEngine;

// Token: 0x020002BE RID: 702
public class EstimatedTimeToReachPoint : MonoBehaviour
{
	// Token: 0x06001A3B RID: 6715 RVA: 0x0009BD49 File Offset: 0x00099F49
	public void RecalculateEstimatedTime(Vector3 toTarget, float movementSpeed)
	{
		// Order matters: UpdateTimeBetween reads the Distance that this call has just written.
		this.UpdateDistanceBetween(toTarget);
		this.UpdateTimeBetween(movementSpeed);
	}

	// Token: 0x06001A3C RID: 6716 RVA: 0x0009BD59 File Offset: 0x00099F59
	private void UpdateDistanceBetween(Vector3 toTarget)
	{
		this.Distance = Vector3.Distance(this.tracked.transform.position, toTarget);
	}

	// Token: 0x06001A3D RID: 6717 RVA: 0x0009BD77 File Offset: 0x00099F77
	private void UpdateTimeBetween(float movementSpeed)
	{
		// For example, 20 units at speed 4 gives 5. A speed of zero gives Infinity, or NaN when
		// Distance is also zero.
		this.TimeBetweenObjects = this.Distance / movementSpeed;
	}

	// Token: 0x04001A2C RID: 6700
	public Transform tracked;

	// Token: 0x04001A2D RID: 6701
	public float Distance;

	// Token: 0x04001A2E RID: 6702
	public float TimeBetweenObjects;
}
