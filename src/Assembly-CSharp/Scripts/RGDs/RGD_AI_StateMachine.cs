/*
 * Records a whole AI state machine: the stateIndex of the active state, or -1 when none is active,
 * plus the saved record of every child AI_State that produces one. Restore collects the child
 * states again, including inactive ones. It switches the machine to the child whose stateIndex
 * equals the saved current index, then hands each saved record to the child with the same
 * stateIndex, and finally calls OnStateMachineRestored. Matching uses stateIndex alone, so loading
 * relies on the same children carrying the same indices.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_StateMachine : SerializableBehaviour
{
	public RGD_AI_State[] rgdStates;

	public int currentStateIndex;

	public RGD_StateMachine(AI_StateMachine stateMachine)
	{
		if ((UnityEngine.Object)stateMachine == (UnityEngine.Object)null)
		{
			return;
		}
		this.currentStateIndex = (((UnityEngine.Object)stateMachine.currentState == (UnityEngine.Object)null) ? -1 : ((int)stateMachine.currentState.stateIndex));
		// Passing true includes children on inactive objects, so states that are switched off are
		// saved too.
		AI_State[] componentsInChildren = stateMachine.GetComponentsInChildren<AI_State>(true);
		List<RGD_AI_State> list = new List<RGD_AI_State>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			AI_State aI_State = componentsInChildren[i];
			if (!((UnityEngine.Object)aI_State == (UnityEngine.Object)null) && aI_State.SaveState() != null)
			{
				list.Add(aI_State.SaveState());
			}
		}
		// With no savable states rgdStates stays null rather than empty; Restore treats null and
		// empty alike.
		if (list.Count > 0)
		{
			this.rgdStates = list.ToArray();
		}
	}

	public virtual void Restore(AI_StateMachine stateMachine)
	{
		AI_State[] componentsInChildren = stateMachine.GetComponentsInChildren<AI_State>(true);
		if (componentsInChildren == null)
		{
			return;
		}
		if (this.currentStateIndex != -1)
		{
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				// stateIndex is widened to long before comparing. For example, a saved current
				// index of 3 selects the first child whose stateIndex is 3, and the loop stops
				// there.
				if (!((UnityEngine.Object)componentsInChildren[i] == (UnityEngine.Object)null) && (long)((ulong)componentsInChildren[i].stateIndex) == (long)this.currentStateIndex)
				{
					stateMachine.ChangeState(componentsInChildren[i]);
					break;
				}
			}
		}
		// Each saved record goes to the first child with an equal stateIndex. A record with no
		// matching child is dropped without notice.
		if (this.rgdStates != null && this.rgdStates.Length != 0)
		{
			for (int j = 0; j < this.rgdStates.Length; j++)
			{
				RGD_AI_State rGD_AI_State = this.rgdStates[j];
				if (rGD_AI_State != null)
				{
					for (int k = 0; k < componentsInChildren.Length; k++)
					{
						AI_State aI_State = componentsInChildren[k];
						if (!((UnityEngine.Object)aI_State == (UnityEngine.Object)null) && rGD_AI_State.stateIndex == aI_State.stateIndex)
						{
							rGD_AI_State.Restore(aI_State);
							break;
						}
					}
				}
			}
		}
		stateMachine.OnStateMachineRestored();
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("RGDStates", this.rgdStates);
		info.AddValue("CurrentStateIndex", this.currentStateIndex);
	}

	public RGD_StateMachine(SerializationInfo info, StreamingContext sc)
		: base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry current = enumerator.Current;
			switch (current.Name)
			{
			case "RGDStates":
				this.rgdStates = (RGD_AI_State[])current.Value;
				break;
			case "CurrentStateIndex":
				this.currentStateIndex = Helper.ObjToValue<int>(current.Value);
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.rgdStates = null;
		this.currentStateIndex = -1;
	}
}
