using System;
using UnityEngine;

public class Terrain_GroundRaycaster : MonoBehaviour
{
    [Serializable]
    private class TerrainTypeConnection
    {
        public string colliderTag;
        public SO_TerrainType terrainType;
        public bool customFriction;
    }

    [SerializeField] private TerrainTypeConnection[] terrainTypes = new TerrainTypeConnection[0];
    [SerializeField] private LayerMask groundMask = ~0;
    [SerializeField] private float rayLength = 1.5f;

    private int currentTerrainID = -1;

    public SO_TerrainType CurrentTerrainType => currentTerrainID >= 0 ? terrainTypes[currentTerrainID].terrainType : null;

    public void DoRay()
    {
        currentTerrainID = -1;

        if (Physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down, out RaycastHit hit, rayLength, groundMask, QueryTriggerInteraction.Ignore))
        {
            for (int i = 0; i < terrainTypes.Length; i++)
            {
                if (hit.collider.CompareTag(terrainTypes[i].colliderTag))
                {
                    currentTerrainID = i;
                    return;
                }
            }
        }
    }

    public void Reset()
    {
        currentTerrainID = -1;
    }

    public bool IsCurrentTerrainIDUsingCustomFriction()
    {
        return currentTerrainID >= 0 && terrainTypes[currentTerrainID].customFriction;
    }
}
