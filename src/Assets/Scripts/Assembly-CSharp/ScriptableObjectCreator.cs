/*
 * Holds a list of pickup items and, when asked, passes each of them in list order to a per-item
 * creation step.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScriptableObjectCreator : MonoBehaviour
{
	public List<PickupItem> objectsToCreateSos = new List<PickupItem>();

	public void CreateSOFromObjects()
	{
		foreach (PickupItem item in objectsToCreateSos)
		{
			CreateSOFromItem(item);
		}
	}

	private void CreateSOFromItem(PickupItem item)
	{
	}
}
