/*
 * Returns the water height under a point plus offset. The Water is found once and kept in a
 * static; a scene Switch event clears it, so the next call looks it up again. A NaN height comes
 * back as 0.
 */
using UnityEngine;
using UltimateWater;

public class WaterPointGetter : MonoBehaviour, SceneEventInterface
{
    public float offset;
    static Water water;

    void Start()
    {
        if (water == null)
        {
            water = FindObjectOfType<Water>();
        }
    }


    void SceneEventInterface.OnSceneEvent(SceneEvent sceneEvent)
    {
        switch (sceneEvent)
        {
            case SceneEvent.Switch:
                water = null;
                break;
            case SceneEvent.RegroupCleanup:
                break;
            case SceneEvent.DeathCleanup:
                break;
            default:
                break;
        }
    }



    public float GetWaterPoint(Vector3 origin)
    {
        if (water == null)
        {
            water = FindObjectOfType<Water>();
        }

        float waterPos = water.GetHeightAt(origin.x, origin.z, water.Time) + offset;

        if (float.IsNaN(waterPos))
        {
            return 0;
        }
        return waterPos;

    }
}
