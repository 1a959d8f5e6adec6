/*
 * Hook that AddItemToInventory runs for each listed component; it does nothing on its own.
 */
using UnityEngine;

public class Pickup_Specific : MonoBehaviour
{
	public virtual void PickupSpecific(PlayerInventory inventory)
	{
	}
}
