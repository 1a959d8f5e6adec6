/*
 * Tags a subregion with a weather pool type and registers itself under its own type.
 */
using UnityEngine;
public class SubRegionComponent_Weather : SubregionComponent
{
    public WeatherPoolType weatherPoolType;

    public override void AddSubregionComponent()
    {
        GetComponent<Subregion>().subregionComponents.Add(typeof(SubRegionComponent_Weather), this);
    }
}
