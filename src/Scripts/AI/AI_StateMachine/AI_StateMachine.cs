using System;
using UnityEngine;

public class AI_StateMachine : MonoBehaviour
{
	public AI_Movement movement;

	public Rigidbody rigid;

	[SerializeField]
	private AI_State startState;

	[HideInInspector]
	public AI_State currentState;

	private AI_State previousState;

	private AI_State[] states;

	public event Action<AI_State> OnEnterState;

	public event Action<AI_State> OnExitState;

	public virtual void Awake()
	{
		states = GetComponentsInChildren<AI_State>(true);
		for (int i = 0; i < states.Length; i++)
		{
			states[i].stateIndex = (uint)i;
		}
	}

	public virtual void Start()
	{
		WorldShiftManager.OnWorldShift += OnWorldShift;
	}

	public virtual void OnDestroy()
	{
		WorldShiftManager.OnWorldShift -= OnWorldShift;
	}

	private void Update()
	{
		if (currentState == null)
		{
			ChangeState(startState);
		}
		UpdateStateMachine();
	}

	protected virtual void UpdateStateMachine()
	{
		if (currentState != null)
		{
			currentState.UpdateState();
		}
	}

	public void ChangeState(AI_State newState)
	{
		if (newState == null)
		{
			return;
		}
		if (currentState != null)
		{
			currentState.ExitState();
			OnExitState?.Invoke(currentState);
		}
		previousState = currentState;
		currentState = newState;
		OnEnterState?.Invoke(newState);
		newState.EnterState();
	}

	public void ChangeState(uint stateIndex)
	{
		ChangeState(states[stateIndex]);
	}

	public void ChangeToPreviousState()
	{
		ChangeState(previousState);
	}

	public virtual void OnStateMachineMessage(AIStateEvent eventType, string message)
	{
	}

	public RGD_StateMachine GetStateMachineData()
	{
		return new RGD_StateMachine(this);
	}

	public virtual void OnStateMachineRestored()
	{
	}

	protected virtual void OnWorldShift(Vector3 shift)
	{
		if (transform.parent == null)
		{
			transform.position -= shift;
		}
		for (int i = 0; i < states.Length; i++)
		{
			states[i].OnWorldShift(shift);
		}
	}
}
