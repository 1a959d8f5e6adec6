using UltimateWater;
using UnityEngine;

public class ActivateUnderWater : MonoBehaviour
{
    public bool activeScript;
    [SerializeField] private GameObject[] underWaterObjects = new GameObject[0];
    [SerializeField] private GameObject[] aboveWaterObjects = new GameObject[0];

    private bool cameraUnderWater;

    private void Awake()
    {
        PersonController.CameraSubmersionAction += OnCameraSubmersionChanged;
    }

    private void OnDestroy()
    {
        PersonController.CameraSubmersionAction -= OnCameraSubmersionChanged;
    }

    private void Update()
    {
        foreach (GameObject go in underWaterObjects)
        {
            go.SetActiveSafe(activeScript && cameraUnderWater);
        }
        foreach (GameObject go in aboveWaterObjects)
        {
            go.SetActiveSafe(activeScript && !cameraUnderWater);
        }
    }

    private void OnCameraSubmersionChanged(SubmersionState state)
    {
        cameraUnderWater = state != SubmersionState.None;
    }
}
