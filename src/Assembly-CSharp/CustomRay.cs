using UnityEngine;

// Token: 0x020003D2 RID: 978
public class CustomRay
{
	// Token: 0x06002697 RID: 9879 RVA: 0x000D3970 File Offset: 0x000D1B70
	public CustomRay(float p_raylenght)
	{
		this.rayLenght = p_raylenght;
	}

	// Token: 0x06002698 RID: 9880 RVA: 0x000D3984 File Offset: 0x000D1B84
	public CustomRay(float p_raylenght, Ray ray)
	{
		this.rayLenght = p_raylenght;
		this.ray = ray;
	}

	// Token: 0x17000216 RID: 534
	// (get) Token: 0x06002699 RID: 9881 RVA: 0x000D399A File Offset: 0x000D1B9A
	public float HitNormalInfo
	{
		get
		{
			// With no collider hit this returns 1, the same value as a hit at distance zero.
			if (!this.hit.collider)
			{
				return 1f;
			}
			// Closeness in 0..1: 1 at the origin, 0 at full length. For example, length 10 with a
			// hit at 2.5 gives 0.75.
			return 1f - Mathf.Clamp01(this.hit.distance / this.rayLenght);
		}
	}

	// Token: 0x0600269A RID: 9882 RVA: 0x000D39C7 File Offset: 0x000D1BC7
	public bool DoRay(LayerMask obstructionLayer)
	{
		return Physics.Raycast(this.ray, out this.hit, this.rayLenght, obstructionLayer);
	}

	// Token: 0x0600269B RID: 9883 RVA: 0x000D39E2 File Offset: 0x000D1BE2
	public bool DoRay(LayerMask obstructionLayer, Ray ray)
	{
		// Stores the hit but not this ray, so DebugRay still draws the stored ray, not the one
		// cast here.
		return Physics.Raycast(ray, out this.hit, this.rayLenght, obstructionLayer);
	}

	// Token: 0x0600269C RID: 9884 RVA: 0x000D39F8 File Offset: 0x000D1BF8
	public void DebugRay()
	{
		// Red once the last cast hit something, otherwise green.
		Debug.DrawRay(this.ray.origin, this.ray.direction * this.rayLenght, this.hit.collider ? Color.red : Color.green);
	}

	// Token: 0x0600269D RID: 9885 RVA: 0x000D3A48 File Offset: 0x000D1C48
	public float GetDistanceToHitPointFrom(Vector3 point)
	{
		return Vector3.Distance(point, this.hit.point);
	}

	// Token: 0x0600269E RID: 9886 RVA: 0x000D3A5B File Offset: 0x000D1C5B
	public float HitNormalDistance()
	{
		// Reads the last stored hit without checking for a collider, unlike HitNormalInfo.
		return 1f - Mathf.Clamp01(this.hit.distance / this.rayLenght);
	}

	// Token: 0x0600269F RID: 9887 RVA: 0x000D3A79 File Offset: 0x000D1C79
	public float HitNormalDistance(float overriddenRayLenght)
	{
		return 1f - Mathf.Clamp01(this.hit.distance / overriddenRayLenght);
	}

	public Ray ray;

	public RaycastHit hit;

	public float rayLenght;
}
