using UnityEngine;

public class AI_State : MonoBehaviour
{
	[SerializeField]
	private bool fearlessInState;

	[SerializeField]
	private string enterStateMessage = string.Empty;

	[SerializeField]
	private string exitStateMessage = string.Empty;

	[HideInInspector]
	public uint stateIndex;

	protected AI_StateMachine stateMachine;

	protected bool active;

	public bool IsFearlessInState => fearlessInState;

	protected virtual void Awake()
	{
		stateMachine = GetComponentInParent<AI_StateMachine>();
	}

	protected virtual void Start()
	{
	}

	private void OnDestroy()
	{
		Destroy();
	}

	protected virtual void Destroy()
	{
	}

	public virtual void EnterState()
	{
		active = true;
		if (!string.IsNullOrEmpty(enterStateMessage))
		{
			stateMachine.OnStateMachineMessage(AIStateEvent.EnterState, enterStateMessage);
		}
	}

	public virtual void ExitState()
	{
		active = false;
		if (!string.IsNullOrEmpty(exitStateMessage))
		{
			stateMachine.OnStateMachineMessage(AIStateEvent.ExitState, exitStateMessage);
		}
	}

	public virtual void UpdateState()
	{
	}

	public virtual void OnStateChange<T>(params T[] parameters)
	{
	}

	public virtual void OnWorldShift(Vector3 shift)
	{
	}

	public virtual RGD_AI_State SaveState()
	{
		return null;
	}
}
