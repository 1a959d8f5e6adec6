public class AI_NetworkBehaviour_Domestic_Resource : AI_NetworkBehaviour_Domestic
{
    public ResourceRegenerative Resource { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        Resource = GetComponentInChildren<ResourceRegenerative>();
    }

    public override RGD Serialize_Save()
    {
        if (!ConnectedToSpawner && !networkEntity.IsDead)
        {
            return new RGD_Domestic_Resource(this, Resource);
        }

        return null;
    }

    public override RGD_AI_NetworkBehaviour Create_SaveData()
    {
        if (ConnectedToSpawner && !networkEntity.IsDead)
        {
            return new RGD_Domestic_Resource(this, Resource);
        }

        return null;
    }

    public override void OnRestoreFinished(RGD_AI_NetworkBehaviour rgdNetworkBehaviour)
    {
        base.OnRestoreFinished(rgdNetworkBehaviour);

        if (rgdNetworkBehaviour is RGD_Domestic_Resource rgd)
        {
            rgd.RestoreDomesticResource(Resource);
        }
    }
}
