using UnityEngine;

// Token: 0x02000351 RID: 849
public class Gizmo_SphereDrawer : MonoBehaviour
{
	// Token: 0x06001F13 RID: 7955 RVA: 0x000B392B File Offset: 0x000B1B2B
	public void OnDrawGizmos()
	{
		Gizmos.color = this.color;
		// Draws a solid sphere of radius in world units at this object's position.
		Gizmos.DrawSphere(base.transform.position, this.radius);
	}

	// Token: 0x04001FCE RID: 8142
	[SerializeField]
	private Color color = Color.green;

	// Token: 0x04001FCF RID: 8143
	[SerializeField]
	private float radius = 1f;
}
