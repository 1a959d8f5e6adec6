public class WorldEvent
{
    public SO_WorldEvent eventData;
    public bool isActive;
    public float timer;
    public AI_NetworkBehaviour spawnedEntity;

    public WorldEvent(SO_WorldEvent eventData)
    {
        this.eventData = eventData;
        timer = eventData.RandomInterval;
    }
}
