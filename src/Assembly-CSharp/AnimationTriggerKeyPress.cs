/*
 * Each frame, checks every key-to-Animator connection and, on the frame its key goes down, writes
 * that connection's configured value into the named Animator parameter by its property type. A
 * Float parameter can instead be moved gradually by a coroutine from the settings object. That
 * coroutine's handle is kept on the settings, so a new press stops the earlier lerp before
 * starting another.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Token: 0x020001D2 RID: 466
public class AnimationTriggerKeyPress : MonoBehaviour
{
	// Token: 0x060015BC RID: 5564 RVA: 0x0007DAAC File Offset: 0x0007BCAC
	private void Update()
	{
		foreach (AnimationTriggerKeyPress.Connection connection in this.connections)
		{
			// GetKeyDown is true only on the frame the key is pressed, so holding the key fires
			// once, not every frame.
			if (Input.GetKeyDown(connection.key))
			{
				AnimatorPropertyType propertyType = connection.settings.propertyType;
				// The nested checks dispatch on Float, Bool, Trigger and Int; any other property
				// type does nothing.
				if (propertyType != AnimatorPropertyType.Float)
				{
					if (propertyType != AnimatorPropertyType.Bool)
					{
						if (propertyType != AnimatorPropertyType.Trigger)
						{
							if (propertyType == AnimatorPropertyType.Int)
							{
								this.anim.SetInteger(connection.settings.parameterName, connection.settings.intValue);
							}
						}
						else
						{
							this.anim.SetTrigger(connection.settings.parameterName);
						}
					}
					else
					{
						this.anim.SetBool(connection.settings.parameterName, connection.settings.boolValue);
					}
				}
				else if (connection.settings.lerp)
				{
					// Stopping the running lerp first keeps two coroutines from writing the same
					// parameter at once after repeated presses.
					if (connection.settings.lerpRoutine != null)
					{
						base.StopCoroutine(connection.settings.lerpRoutine);
						connection.settings.lerpRoutine = null;
					}
					// The coroutine runs on this component, which is why StopCoroutine on this
					// component can end it on the next press.
					connection.settings.lerpRoutine = base.StartCoroutine(connection.settings.LerpFloat(this.anim, connection.settings.parameterName, connection.settings.floatValue, connection.settings.lerpSpeed));
				}
				else
				{
					this.anim.SetFloat(connection.settings.parameterName, connection.settings.floatValue);
				}
			}
		}
	}

	// Token: 0x04001392 RID: 5010
	public List<AnimationTriggerKeyPress.Connection> connections = new List<AnimationTriggerKeyPress.Connection>();

	// Token: 0x04001393 RID: 5011
	public Animator anim;

	// Token: 0x02000466 RID: 1126
	[Serializable]
	public class Connection
	{
		// Token: 0x04002770 RID: 10096
		public KeyCode key;

		// Token: 0x04002771 RID: 10097
		public AnimatorPropertySetting_Legit settings;
	}
}
