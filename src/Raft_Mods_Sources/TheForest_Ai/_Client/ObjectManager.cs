using System;
using UnityEngine;

public class ObjectManager : MonoBehaviour
{
    [Serializable]
    public class ObjectOfInterest
    {
        public ObjectOfInterestType type;
        public Transform transform;
    }

    [Serializable]
    public class ChickenObjects
    {
        public PickupItem_Networked eggPrefab;

        public void LayEgg(Vector3 localRaftPosition, uint eggObjectIndex)
        {
            PickupItem_Networked egg = Instantiate(eggPrefab, SingletonGeneric<GameManager>.Singleton.lockedPivot);
            egg.transform.localPosition = localRaftPosition;
            egg.ObjectIndex = eggObjectIndex;
            NetworkIDManager.AddNetworkID(egg, typeof(PickupItem_Networked));
        }
    }

    [SerializeField] private ObjectOfInterest[] objectsOfInterest;

    public ChickenObjects Object_Chicken;

    private void Awake()
    {
        ComponentManager<ObjectManager>.Value = this;
    }

    public static Transform GetObjectOfInterest(ObjectOfInterestType type)
    {
        ObjectOfInterest objectOfInterest = Array.Find(ComponentManager<ObjectManager>.Value.objectsOfInterest, o => o.type == type);
        return objectOfInterest != null ? objectOfInterest.transform : null;
    }
}
