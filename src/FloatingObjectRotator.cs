/*
 * Each frame, spins every object held by the item and plank spawners of an ObjectSpawnerManager on
 * the same GameObject around the world up axis. Without such a manager it does nothing.
 */
using UnityEngine;

public class FloatingObjectRotator : MonoBehaviour
{
    public float rotateSpeed = 50;

    private ObjectSpawnerManager objectSpawnerManager;

    void Start()
    {
        objectSpawnerManager = GetComponent<ObjectSpawnerManager>();
    }

    void Update()
    {
        if (objectSpawnerManager != null)
        {
            RotateSpawnerItems(objectSpawnerManager.itemSpawner);
            RotateSpawnerItems(objectSpawnerManager.plankSpawner);
        }
    }

    // Called from Update()
    private void RotateSpawnerItems(ObjectSpawner spawner)
    {
        for (int i = 0; i < spawner.spawnedObjects.Count; i++)
        {
            PickupItem_Networked object_i = spawner.spawnedObjects[i];

            // This is catch errors when destroyed by Ontrigger stuff.
            if (object_i == null)
                continue;

            // The turn per frame is rotateSpeed times the item's rotateDir times frame time, e.g.
            // 50 * 1 * 0.02 s gives 1 degree; a negative rotateDir turns the other way.
            object_i.transform.Rotate(Vector3.up, rotateSpeed * object_i.rotateDir * Time.deltaTime, Space.World);

        }
    }


}
