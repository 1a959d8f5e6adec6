using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class TreasurePointManager : MonoBehaviour_ID_Network
{
    public const uint ManagerObjectIndex = uint.MaxValue - 4;

    [SerializeField] private TreasurePoint[] treasurePointPrefabs = new TreasurePoint[0];

    private List<TreasurePoint> treasurePoints = new List<TreasurePoint>();
    private Dravelin_Network network;

    private void Awake()
    {
        ComponentManager<TreasurePointManager>.Value = this;
        ObjectIndex = ManagerObjectIndex;
        NetworkIDManager.AddNetworkID(this, typeof(TreasurePointManager));
    }

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
    }

    protected override void OnDestroy()
    {
        NetworkIDManager.RemoveNetworkID(this, typeof(TreasurePointManager));
    }

    #region Create and remove
    public void AddTreasurePointNetworked(Transform parent, Vector3 position, int uniqueTreasureIndex)
    {
        TreasurePoint prefab = GetPrefab(uniqueTreasureIndex);
        if (prefab == null || !Dravelin_Network.IsHost)
        {
            return;
        }

        TreasurePoint treasurePoint = Instantiate(prefab, position, Quaternion.identity);
        treasurePoint.Initialize(SaveAndLoad.GetUniqueObjectIndex(), SaveAndLoad.GetUniqueObjectIndex(), parent);
        treasurePoints.Add(treasurePoint);

        network.RPC(new Message_TreasurePoint_Create(Messages.TreasurePoint_Create, network.NetworkIDManager, ObjectIndex, treasurePoint), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
    }

    public TreasurePoint CreateTreasurePoint(RGD_TreasurePoint_Networked rgdTreasurePoint)
    {
        TreasurePoint prefab = GetPrefab(rgdTreasurePoint.uniqueTreasureIndex);
        if (prefab == null)
        {
            return null;
        }

        Landmark landmark = rgdTreasurePoint.hasLandmarkParent ? WorldManager.AllLandmarks.Find(l => l.uniqueLandmarkIndex == rgdTreasurePoint.landmarkIndex) : null;

        TreasurePoint treasurePoint = Instantiate(prefab);
        treasurePoint.Initialize(rgdTreasurePoint.objectIndex, rgdTreasurePoint.pickupObjectIndex, landmark != null ? landmark.transform : null);
        treasurePoints.Add(treasurePoint);
        return rgdTreasurePoint.RestoreTreasurePoint(treasurePoint);
    }

    public void RemoveTreasurePointsViaTransformReference(Transform parent)
    {
        for (int i = treasurePoints.Count - 1; i >= 0; i--)
        {
            TreasurePoint treasurePoint = treasurePoints[i];
            if (treasurePoint == null)
            {
                treasurePoints.RemoveAt(i);
            }
            else if (treasurePoint.transform.parent == parent)
            {
                treasurePoints.RemoveAt(i);
                treasurePoint.RemoveSelf();
            }
        }
    }

    private TreasurePoint GetPrefab(int uniqueTreasureIndex)
    {
        return System.Array.Find(treasurePointPrefabs, t => t.uniqueTreasureIndex == uniqueTreasureIndex);
    }
    #endregion

    #region Queries
    public List<TreasurePoint> GetTreasurePointsInAreaTo(Vector3 position, float radius, bool unExcavatedOnly, bool requiresAmmo)
    {
        treasurePoints.RemoveAll(t => t == null);
        return treasurePoints.FindAll(t => Vector3.Distance(t.transform.position, position) <= radius && (!unExcavatedOnly || t.IsBuried) && (!requiresAmmo || HasLoot(t)));
    }

    public TreasurePoint GetClosestTreasurePointTo(Vector3 position, float maxDistance, bool unExcavatedOnly, bool requiresAmmo, out float distance)
    {
        TreasurePoint closest = null;
        distance = float.MaxValue;

        foreach (TreasurePoint treasurePoint in GetTreasurePointsInAreaTo(position, maxDistance, unExcavatedOnly, requiresAmmo))
        {
            float currentDistance = Vector3.Distance(treasurePoint.transform.position, position);
            if (currentDistance < distance)
            {
                distance = currentDistance;
                closest = treasurePoint;
            }
        }

        return closest;
    }

    private bool HasLoot(TreasurePoint treasurePoint)
    {
        return treasurePoint.pickupNetworked != null && treasurePoint.pickupNetworked.gameObject.activeSelf;
    }
    #endregion

    #region Network
    public override void Serialize_CreateFromIDManager(List<Message_NetworkBehaviour> msgs)
    {
        treasurePoints.RemoveAll(t => t == null);
        foreach (TreasurePoint treasurePoint in treasurePoints)
        {
            msgs.Add(new Message_TreasurePoint_Create(Messages.TreasurePoint_Create, network.NetworkIDManager, ObjectIndex, treasurePoint));
        }
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        if (msg.Type == Messages.TreasurePoint_Create && msg is Message_TreasurePoint_Create createMsg)
        {
            if (!Dravelin_Network.IsHost)
            {
                CreateTreasurePoint(createMsg.rgdTreasurePoint);
            }
            return false;
        }

        return base.Deserialize(msg, remoteID);
    }
    #endregion
}
