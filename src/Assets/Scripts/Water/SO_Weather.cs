using UltimateWater;
using UnityEngine;
using UnityEngine.AzureSky;

[CreateAssetMenu(fileName = "Weather", menuName = "Raft/Weather")]
public class SO_Weather : ScriptableObject
{
    public UniqueWeatherType uniqueWeatherType;
    public AzureSkyProfile skyProfile;
    public WaterProfile waterProfile;
    public float skyTransitionDuration = 20f;
    public float waterTransitionDuration = 20f;
    [SerializeField] private float minDuration = 300f;
    [SerializeField] private float maxDuration = 600f;

    public float GetRandomDuration => Random.Range(minDuration, maxDuration);
    public float GreatestTransitionTime => System.Math.Max(skyTransitionDuration, waterTransitionDuration);
}
