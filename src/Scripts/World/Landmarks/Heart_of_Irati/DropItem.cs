/*
 * Handles a dropped item that despawns after despawnTime seconds. While enabled it has a solid
 * collider on the DropItem layer; on hitting water it switches to a trigger on the Item layer. A
 * free item parents itself to the locked pivot when it collides with a block, and while unparented
 * it is moved back by each world shift. On destruction its network ID is removed and the shift
 * handler detached.
 */
using UnityEngine;

public class DropItem : MonoBehaviour
{
    [SerializeField] private float despawnTime = 20f;
    [SerializeField] private Collider collider;

    private void Awake()
    {
        if (GetComponent<WaterFloatDravelin_Rigidbody>() != null)
        {
            GetComponent<WaterFloatDravelin_Rigidbody>().OnHitWater += OnHitWater;
        }

        WorldShiftManager.OnWorldShift += OnWorldShift;

        Destroy(gameObject, despawnTime); //despawn after despawnTime seconds
    }

    private void OnEnable()
    {
        if (collider != null)
        {
            collider.isTrigger = false;
        }

        if (gameObject != null)
        {
            gameObject.layer = LayerMask.NameToLayer("DropItem");
        }
    }

    private void OnDestroy()
    {
        NetworkIDManager.RemoveNetworkID(GetComponent<PickupItem_Networked>());
        WorldShiftManager.OnWorldShift -= OnWorldShift;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Only a still-unparented item attaches, so afterwards it moves with the pivot.
        if (transform != null && transform.parent == null && Helper.ObjectIsOnLayer(collision.gameObject, LayerMasks.MASK_Block))
        {
            transform.SetParent(SingletonGeneric<GameManager>.Singleton.lockedPivot);
        }
    }

    private void OnWorldShift(Vector3 shift)
    {
        // Parented items move with their parent, so only free ones need the shift applied.
        if (gameObject != null && gameObject.activeInHierarchy && transform != null && transform.parent == null)
        {
            transform.position -= shift;
        }
    }

    private void OnHitWater()
    {
        if (collider != null)
        {
            collider.isTrigger = true;
        }

        if (gameObject != null)
        {
            gameObject.layer = LayerMask.NameToLayer("Item");
        }
    }
}
