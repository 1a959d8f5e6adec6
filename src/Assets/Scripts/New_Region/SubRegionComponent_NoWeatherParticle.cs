/// <summary>
/// Marker component that registers itself in its Subregion's dictionary under its own type.
/// </summary>
public class SubRegionComponent_NoWeatherParticle : SubregionComponent
{
    public override void AddSubregionComponent()
    {
        GetComponent<Subregion>().subregionComponents.Add(typeof(SubRegionComponent_NoWeatherParticle), this);
    }
}
