/*
 * Holds a subregion's sound type list and registers itself in the sibling Subregion's dictionary
 * keyed by its own type.
 */
using System.Collections.Generic;
using UnityEngine;

public class SubregionComponent_Sound : SubregionComponent
{
    public List<SubregionComponent_SoundType> soundTypes = new List<SubregionComponent_SoundType>();

    public override void AddSubregionComponent()
    {
        GetComponent<Subregion>().subregionComponents.Add(typeof(SubregionComponent_Sound), this);
    }
}
