/*
 * Swaps the shared material of a set of renderers between their saved originals and a material
 * drawn from a Randomizer. Awake records each renderer's original material once. The randomizer's
 * lastRandomizedIndex tracks the applied variant, and AssignOriginalMaterial resets it to 0.
 */
using System;
using UnityEngine;

[Serializable]
public class RendererMaterialConnection
{
    public Renderer renderer;
    public Material originalMaterial;

    public void SaveOriginalMaterial()
    {
        // Kept only on the first call, so a later save cannot capture a rare material as the
        // original.
        if (originalMaterial == null && renderer != null)
        {
            originalMaterial = renderer.sharedMaterial;
        }
    }
}

public class RareMaterial : MonoBehaviour
{
    [SerializeField]
    private RendererMaterialConnection[] materialConnections;

    public Randomizer randomizer;

    public bool IsValid
    {
        get
        {
            // Needs the connection array and at least one randomizer entry.
            return materialConnections != null && randomizer.GetItemCount() > 0;
        }
    }

    private void Awake()
    {
        SaveOriginalMaterial();
    }

    public void Button_AssignRandomMaterial()
    {
        AssignRandomRareMaterial();
    }

    public void Button_AssignOriginalMaterial()
    {
        AssignOriginalMaterial();
    }

    public void AssignRandomRareMaterial()
    {
        if (!IsValid)
        {
            return;
        }

        Material randomMaterial = randomizer.GetRandomItem<Material>();
        AssignSpecificMaterial(randomMaterial);
    }

    public void AssignOriginalMaterial()
    {
        randomizer.lastRandomizedIndex = 0;

        foreach (var materialConnection in materialConnections)
        {
            // Setting sharedMaterial points the renderer at the material asset itself, without
            // creating a per-renderer copy.
            materialConnection.renderer.sharedMaterial = materialConnection.originalMaterial;
        }
    }

    public void AssignSpecificMaterial(uint randomizerIndex)
    {
        if (!IsValid)
        {
            return;
        }

        Material material = randomizer.GetItemByIndex<Material>(randomizerIndex);
        if (material != null)
        {
            // Recorded only when the index held a material, so an invalid index leaves the tracked
            // variant unchanged.
            randomizer.lastRandomizedIndex = randomizerIndex;
            AssignSpecificMaterial(material);
        }
    }

    public void AssignSpecificMaterial(Material material)
    {
        if (material == null)
        {
            return;
        }

        foreach (var materialConnection in materialConnections)
        {
            materialConnection.renderer.sharedMaterial = material;
        }
    }

    private void SaveOriginalMaterial()
    {
        foreach (var materialConnection in materialConnections)
        {
            materialConnection.SaveOriginalMaterial();
        }
    }
}
