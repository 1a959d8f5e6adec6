using UnityEngine;

public class ReflectionProbeUpdater : MonoBehaviour {
    public Transform reflectionSphere;
}
