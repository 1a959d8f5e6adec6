// Stand-in for the camera shake plug-ins (EZ Camera Shake, Smooth Camera Shaker): shakes are kept as state; no camera moves.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;
    }
}

namespace FirstGearGames.SmoothCameraShaker
{
    public class ShakeData : ScriptableObject
    {
        public float Magnitude = 1f;
        public float TotalDuration = 1f;
    }

    public sealed class ShakerInstance
    {
        public ShakeData Data;
        public float StartTime;

        public bool IsActive => Time.time < StartTime + Data.TotalDuration;
    }

    public static class CameraShakerHandler
    {
        public static readonly List<ShakerInstance> Shakes = new List<ShakerInstance>();

        public static ShakerInstance Shake(ShakeData data)
        {
            Shakes.RemoveAll(s => !s.IsActive);
            ShakerInstance shake = new ShakerInstance { Data = data, StartTime = Time.time };
            Shakes.Add(shake);
            return shake;
        }
    }
}
