/*
 * Builds LODGroup levels from a serialized list and then removes itself. Awake points each
 * renderer reference at this object's direct child with the same name and applies the levels once.
 * Each transition height is kept at least 0.05 below the one before it. isDirty is only set in
 * Awake, so OnValidate only does work when called from there.
 */
using System;
using UnityEngine;

[Serializable]
public class LODFixer_LOD
{
	[HideInInspector]
	public string name;

	public Renderer[] renderers;

	[Range(0f, 1f)]
	public float screenHeight;
}
public class LODFixer : MonoBehaviour
{
	public LODFixer_LOD[] lods;

	private LODGroup lodGroup;

	private bool isDirty;

	private void Awake()
	{
		isDirty = true;
		if (lodGroup == null)
		{
			lodGroup = GetComponent<LODGroup>();
		}
		LODFixer_LOD[] array = lods;
		foreach (LODFixer_LOD lODFixer_LOD in array)
		{
			for (int j = 0; j < lODFixer_LOD.renderers.Length; j++)
			{
				// transform.Find with a bare name looks only at direct children, so every renderer
				// must be an immediate child with a matching name.
				lODFixer_LOD.renderers[j] = base.transform.Find(lODFixer_LOD.renderers[j].transform.name).GetComponent<Renderer>();
			}
		}
		OnValidate();
		UnityEngine.Object.Destroy(this);
	}

	private void OnValidate()
	{
		if (!isDirty)
		{
			return;
		}
		isDirty = false;
		if (lodGroup == null)
		{
			lodGroup = GetComponent<LODGroup>();
		}
		LOD[] array = new LOD[lods.Length];
		for (int i = 0; i < array.Length; i++)
		{
			if (lods[i].renderers != null)
			{
				array[i].renderers = lods[i].renderers;
			}
			array[i].screenRelativeTransitionHeight = lods[i].screenHeight;
			// Example: a previous height of 0.5 and a current height of 0.48 clamp the current one
			// to 0.45, and the clamped value is written back to lods.
			if (i != 0 && array[i].screenRelativeTransitionHeight > array[i - 1].screenRelativeTransitionHeight - 0.05f)
			{
				array[i].screenRelativeTransitionHeight = array[i - 1].screenRelativeTransitionHeight - 0.05f;
				lods[i].screenHeight = array[i].screenRelativeTransitionHeight;
			}
		}
		lodGroup.SetLODs(array);
	}
}
