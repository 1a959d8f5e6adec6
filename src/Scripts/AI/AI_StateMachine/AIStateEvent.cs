public enum AIStateEvent
{
	EnterState,
	ExitState
}
