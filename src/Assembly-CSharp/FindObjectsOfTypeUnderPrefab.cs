using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Token: 0x02000426 RID: 1062
public class FindObjectsOfTypeUnderPrefab : MonoBehaviour
{
	// Token: 0x06002924 RID: 10532 RVA: 0x000DE8D0 File Offset: 0x000DCAD0
	public void PopulateObjectArray()
	{
		// Includes a Light on prefabTransform itself. By default only active lights are found.
		List<Light> list2 = this.prefabTransform.GetComponentsInChildren<Light>().ToList<Light>();
		foreach (Light light in list2)
		{
			// Appends without clearing, so each call adds duplicates of lights found earlier.
			this.objectArray.Add(light.gameObject);
		}
	}

	// Token: 0x040028AD RID: 10413
	public Transform prefabTransform;

	// Token: 0x040028AE RID: 10414
	public List<GameObject> objectArray;
}
