/*
 * Saves a revive state's pickup availability and timer progress, and reapplies them to an
 * AI_State_Revive through the Restore override.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_AI_Revive : RGD_AI_State
{
	public RGD_AI_Revive(AI_State_Revive state) : base(state)
	{
		// True only when the pickup collider exists, is enabled, and sits on an object that is
		// active in the hierarchy.
		this.isPickupAvailable = (!(state.pickupColliderToReset == null) && state.pickupColliderToReset.enabled && state.pickupColliderToReset.gameObject.activeInHierarchy);
		TimerEventer reviveTimer = state.reviveTimer;
		if (reviveTimer != null)
		{
			// Without a revive timer the progress keeps its field default of 0.
			this.reviveProgress = reviveTimer.GetProgress();
		}
	}

	public override void Restore(AI_State state)
	{
		base.Restore(state);
		AI_State_Revive ai_State_Revive = state as AI_State_Revive;
		// Restore receives the base AI_State type, so a state of any other type is skipped here.
		if (ai_State_Revive != null)
		{
			// One saved flag drives both the collider and its GameObject, so a saved false both
			// disables and deactivates the pickup.
			ai_State_Revive.pickupColliderToReset.enabled = this.isPickupAvailable;
			ai_State_Revive.pickupColliderToReset.gameObject.SetActiveSafe(this.isPickupAvailable);
			ai_State_Revive.reviveTimer.SetProgress(this.reviveProgress);
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("IsPickupAvailable", this.isPickupAvailable);
		info.AddValue("ReviveProgress", this.reviveProgress);
	}

	public RGD_AI_Revive(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry serializationEntry = enumerator.Current;
			switch (serializationEntry.Name)
			{
			case "IsPickupAvailable":
				this.isPickupAvailable = Helper.ObjToValue<bool>(serializationEntry.Value);
				break;
			case "ReviveProgress":
				this.reviveProgress = Helper.ObjToValue<float>(serializationEntry.Value);
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.isPickupAvailable = false;
		this.reviveProgress = 0f;
	}

	public bool isPickupAvailable;

	public float reviveProgress;
}
