using UltimateWater;
using UnityEngine;

public class Network_Water : MonoBehaviour
{
    [SerializeField] private Water water;

    public float WaterTime => water != null ? water.Time : Time.time;

    private void Awake()
    {
        ComponentManager<Network_Water>.Value = this;
        if (water == null)
        {
            water = GetComponent<Water>();
        }
    }
}
