using UnityEngine;

// Token: 0x02000350 RID: 848
public class Gizmo_LineDrawer : MonoBehaviour
{
	// Token: 0x06001F11 RID: 7953 RVA: 0x000B38A7 File Offset: 0x000B1AA7
	public void OnDrawGizmos()
	{
		// Editor-only drawing. It is skipped silently when no target is set.
		if (this.target == null)
		{
			return;
		}
		Gizmos.color = this.lineColor;
		Gizmos.DrawLine(base.transform.position, this.target.transform.position);
	}

	// Token: 0x04001FCC RID: 8140
	[SerializeField]
	private Color lineColor = Color.green;

	// Token: 0x04001FCD RID: 8141
	[SerializeField]
	private Transform target;
}
