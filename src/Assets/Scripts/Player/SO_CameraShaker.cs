using FirstGearGames.SmoothCameraShaker;
using UnityEngine;

public class SO_CameraShaker : ScriptableObject
{
    public ShakeData shakeData;
}
