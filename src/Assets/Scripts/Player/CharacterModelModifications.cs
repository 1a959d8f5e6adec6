using UnityEngine;

public class CharacterModelModifications : MonoBehaviour
{
    [Header("Bones")]
    public Transform cameraHolder;
    public Transform headBone;
    public Transform chestBone;
    public Transform lLegBone;
    public Transform rLegBone;
    public Transform leftHandItemHolder;
    public Transform rightHandItemHolder;

    [Header("Animation")]
    public RuntimeAnimatorController firstPersonController;
    public RuntimeAnimatorController thirdPersonController;
    public ThirdPerson thirdPersonSettings;

    [Header("Meshes")]
    public Collider[] entityColliders;
    [SerializeField]
    private Renderer[] armMeshes;
    [SerializeField]
    private Renderer[] fullBodyMeshes;
    [Tooltip("One model per HairStyle, in the order of the enum")]
    [SerializeField]
    private GameObject[] hairStyleModels;

    public void SetArmMeshState(bool state)
    {
        foreach (Renderer mesh in armMeshes)
        {
            mesh.enabled = state;
        }
    }

    public void SetFullBodyMeshState(bool state)
    {
        foreach (Renderer mesh in fullBodyMeshes)
        {
            mesh.enabled = state;
        }
    }

    public void ActivateHairStyle(HairStyle hairStyle, bool state)
    {
        for (int i = 0; i < hairStyleModels.Length; i++)
        {
            if (hairStyleModels[i] != null)
            {
                hairStyleModels[i].SetActive(state && i == (int)hairStyle);
            }
        }
    }
}
