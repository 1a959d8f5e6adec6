using System;
using UnityEngine;

// Token: 0x02000470 RID: 1136
public class GhostDisplayer : MonoBehaviour
{
	// Token: 0x06002731 RID: 10033 RVA: 0x000D6FB5 File Offset: 0x000D51B5
	public void Show()
	{
		base.gameObject.SetActiveSafe(true);
	}

	// Token: 0x06002732 RID: 10034 RVA: 0x000D6FC3 File Offset: 0x000D51C3
	public void Hide()
	{
		base.gameObject.SetActiveSafe(false);
	}

	// Token: 0x06002733 RID: 10035 RVA: 0x000D6FD1 File Offset: 0x000D51D1
	public void Remove()
	{
		// Destroys the whole GameObject at the end of the frame, not just this component.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	// Token: 0x0400278A RID: 10122
	public Material validMaterial;

	// Token: 0x0400278B RID: 10123
	public Material invalidMaterial;

	// Token: 0x0400278C RID: 10124
	public MeshRenderer meshRenderer;

	// Token: 0x0400278D RID: 10125
	public MeshFilter meshFilter;
}
