/*
 * Runs in the editor and once at startup to write each tagged child's X and Z local scale into its
 * renderer's _Scale_Tiling property through a shared MaterialPropertyBlock. This lets tiling
 * follow object size per renderer without editing the shared material.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class MaterialTiling : MonoBehaviour
{
	[SerializeField]
	private string tagToSearch = "MaterialTiling";

	private MaterialPropertyBlock matPropBlock;

	private void Awake()
	{
		RefreshChildrenMaterials();
		// In play mode the component removes itself after this single refresh, so later scale
		// changes are not picked up.
		if (Application.isPlaying)
		{
			Object.Destroy(this);
		}
	}

	private void RefreshChildrenMaterials()
	{
		List<Transform> takenTransforms = new List<Transform>();
		base.transform.FindChildrenByTag(ref takenTransforms, tagToSearch);
		if (!takenTransforms.ContainsItems())
		{
			return;
		}
		for (int i = 0; i < takenTransforms.Count; i++)
		{
			Transform transform = takenTransforms[i];
			if (transform != null)
			{
				RefreshTransform(transform);
			}
		}
	}

	private void RefreshTransform(Transform transform)
	{
		if (transform.tag.Equals(tagToSearch))
		{
			// Only the first renderer found on or under the tagged transform is updated.
			Renderer componentInChildren = transform.GetComponentInChildren<Renderer>();
			if (componentInChildren != null)
			{
				if (matPropBlock == null)
				{
					matPropBlock = new MaterialPropertyBlock();
				}
				// Reading the renderer's current block first keeps any other per-renderer
				// overrides that are already set.
				componentInChildren.GetPropertyBlock(matPropBlock);
				matPropBlock.SetVector("_Scale_Tiling", new Vector2(transform.localScale.x, transform.localScale.z));
				componentInChildren.SetPropertyBlock(matPropBlock);
			}
		}
	}
}
