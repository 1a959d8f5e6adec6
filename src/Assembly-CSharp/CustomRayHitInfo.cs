using UnityEngine;

// Token: 0x020003D3 RID: 979
public class CustomRayHitInfo
{
	// Token: 0x060026A0 RID: 9888 RVA: 0x000D3A90 File Offset: 0x000D1C90
	public CustomRayHitInfo(Transform from, float p_rayLenght, float p_rayUpdateCooldown = 0f)
	{
		// Five probes that all share one length. None is given a Ray here, so each keeps a default
		// ray until the caller assigns one.
		this.rayLenght = p_rayLenght;
		this.self = from;
		this.rayUpdateCooldown = p_rayUpdateCooldown;
		this.left = new CustomRay(this.rayLenght);
		this.right = new CustomRay(this.rayLenght);
		this.forward = new CustomRay(this.rayLenght);
		this.up = new CustomRay(this.rayLenght);
		this.down = new CustomRay(this.rayLenght);
	}

	// Token: 0x060026A1 RID: 9889 RVA: 0x000D3B0D File Offset: 0x000D1D0D
	public void ResetBoolHits(bool p_value)
	{
		// Sets all five hit flags to the same value in one statement.
		this.hitLeft = (this.hitRight = (this.hitUp = (this.hitDown = (this.hitFront = p_value))));
	}

	// Token: 0x04002579 RID: 9593
	public Transform self;

	// Token: 0x0400257A RID: 9594
	public float rayLenght;

	// Token: 0x0400257B RID: 9595
	public CustomRay left;

	// Token: 0x0400257C RID: 9596
	public CustomRay right;

	// Token: 0x0400257D RID: 9597
	public CustomRay forward;

	// Token: 0x0400257E RID: 9598
	public CustomRay up;

	// Token: 0x0400257F RID: 9599
	public CustomRay down;

	// Token: 0x04002580 RID: 9600
	public float lastUpdateTimeStamp;

	// Token: 0x04002581 RID: 9601
	public float rayUpdateCooldown;

	// Token: 0x04002582 RID: 9602
	public bool hitLeft;

	// Token: 0x04002583 RID: 9603
	public bool hitRight;

	// Token: 0x04002584 RID: 9604
	public bool hitUp;

	// Token: 0x04002585 RID: 9605
	public bool hitDown;

	// Token: 0x04002586 RID: 9606
	public bool hitFront;
}
