/*
 * Switches objects in an array on by index, optionally switching all the others off, and records
 * which index is active, with -1 meaning none.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class ObjectEnabler : MonoBehaviour
{
	[FormerlySerializedAs("particlesObjects")]
	public GameObject[] objectsToToggle;

	[HideInInspector]
	public int currentActiveIndex = -1;

	public void ActivateIndex(int index, bool deactivateOthers)
	{
		if (deactivateOthers)
		{
			DeactivateAllObject(index);
		}
		if (index >= 0 && index < objectsToToggle.Length)
		{
			objectsToToggle[index].SetActiveSafe(value: true);
			currentActiveIndex = index;
		}
	}

	/// <summary>
	/// The default -999 matches no index, so every object is switched off; an excepted index is
	/// left untouched and recorded as the current one.
	/// </summary>
	public void DeactivateAllObject(int exceptIndex = -999)
	{
		currentActiveIndex = -1;
		for (int i = 0; i < objectsToToggle.Length; i++)
		{
			if (i != exceptIndex)
			{
				objectsToToggle[i].SetActiveSafe(value: false);
			}
			else
			{
				currentActiveIndex = i;
			}
		}
	}
}
