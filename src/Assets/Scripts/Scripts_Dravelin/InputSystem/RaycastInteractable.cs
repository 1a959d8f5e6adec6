using System.Collections.Generic;
using UnityEngine;

public class RaycastInteractable : MonoBehaviour
{
	private List<IRaycastable> raycastableObjects;

	public List<IRaycastable> RaycastableObjects
	{
		get
		{
			if (raycastableObjects == null)
			{
				raycastableObjects = new List<IRaycastable>(GetComponents<IRaycastable>());
			}
			return raycastableObjects;
		}
	}
}
