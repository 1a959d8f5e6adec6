using System;
using UnityEngine;

public class ResourceRegenerative : MonoBehaviour
{
    [Serializable]
    public class RegenerativeResource
    {
        public AimSprite aimAtSprite;
        public float regenTime = 600f;
    }

    public RegenerativeResource resource;

    [SerializeField] private GameObject readyModel;

    private float regenCount;

    public bool IsReady => regenCount >= resource.regenTime;

    private void Update()
    {
        if (Dravelin_Network.IsHost && !IsReady)
        {
            SetRegenCount(regenCount + Time.deltaTime, true);
        }
    }

    public float GetRegenCount()
    {
        return regenCount;
    }

    public void SetRegenCount(float count, bool refreshModel)
    {
        regenCount = Mathf.Clamp(count, 0f, resource.regenTime);

        if (refreshModel && readyModel != null)
        {
            readyModel.SetActive(IsReady);
        }
    }
}
