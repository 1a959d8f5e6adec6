public enum SharkState
{
	PassiveSurface,
	AttackRaft,
	Dead,
	DeadSink
}
