// Stand-in for Ultimate Water System: the sea is a flat surface at the water object's height; nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

namespace UltimateWater
{
    public enum SubmersionState
    {
        None,
        Partial,
        Full
    }

    public class Water : MonoBehaviour
    {
        public float Time => UnityEngine.Time.time;

        public float GetHeightAt(float x, float z, float time)
        {
            return transform.position.y;
        }
    }

    [System.Serializable]
    public class WaterProfileData
    {
        public float WindSpeed = 5f;
    }

    public class WaterProfile : ScriptableObject
    {
        public WaterProfileData Data = new WaterProfileData();
    }

    public class WaterProfileBlend : MonoBehaviour
    {
        public List<WaterProfile> _Profiles = new List<WaterProfile>();
        public List<float> _Weights = new List<float>();

        public void OnValidate()
        {
            while (_Weights.Count < _Profiles.Count)
            {
                _Weights.Add(0f);
            }
            if (_Weights.Count > _Profiles.Count)
            {
                _Weights.RemoveRange(_Profiles.Count, _Weights.Count - _Profiles.Count);
            }
        }
    }

    public class WaterSample
    {
        public enum DisplacementMode
        {
            Height,
            Displacement
        }

        public enum ComputationsMode
        {
            Normal,
            ForceCompletion
        }

        private readonly Water water;
        private bool running;

        public WaterSample(Water water, DisplacementMode mode, float precision)
        {
            this.water = water;
        }

        public bool IsRunning => running;

        public void Start(Vector3 origin)
        {
            running = true;
        }

        public void Stop()
        {
            running = false;
        }

        public Vector3 GetAndReset(float x, float z, ComputationsMode computationsMode)
        {
            float height = water != null ? water.GetHeightAt(x, z, water.Time) : 0f;
            return new Vector3(x, height, z);
        }
    }

    public class WaterCamera : MonoBehaviour
    {
    }

    public class WaterVolumeSubtract : MonoBehaviour
    {
    }
}
