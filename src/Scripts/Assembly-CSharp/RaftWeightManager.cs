public static class RaftWeightManager
{
	public static int FoundationWeight
	{
		get
		{
			RaftBounds raftBounds = ComponentManager<RaftBounds>.Value;
			return (raftBounds != null) ? raftBounds.FoundationCount : 0;
		}
	}
}
