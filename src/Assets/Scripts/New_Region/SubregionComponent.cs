using UnityEngine;

// NOTE: All components inheriting this class can be found assigned to there subregion parent object(s)
[RequireComponent(typeof(Subregion))]
public abstract class SubregionComponent : MonoBehaviour
{
    /// <summary>
    /// Implementations register under their own type in the sibling Subregion's dictionary.
    /// </summary>
    public abstract void AddSubregionComponent();
    /// <summary>
    /// Called every frame for subregions of current regions, inside or not.
    /// </summary>
    public virtual void LateUpdateSubRegionComponent(bool playerIsWithinSubregion) { }
}
