/*
 * Captures the local Euler angles of a RotationComponent's rotation transform so they can be
 * written back on load. GetObjectData stores the angles under the key RotationLocal, and the
 * serialization constructor reads them back by that name. SetDefaults clears the field to null
 * during deserialization.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_RotationComponent : SerializableBehaviour
{
	public SerializableVector3 rotationLocal;

	public RGD_RotationComponent(RotationComponent rotationComponent)
	{
		// Local angles are taken, so the saved value is relative to the transform's parent rather
		// than world space.
		this.rotationLocal = (SerializableVector3)rotationComponent.rotationTransform.localEulerAngles;
	}

	public void RestoreRotational(RotationComponent rotationComponent)
	{
		// The saved angles are applied only when both the component and its rotationTransform
		// exist. A missing transform is logged as a plain message and a missing component as an
		// error, and neither case throws.
		if (rotationComponent != null)
		{
			if (rotationComponent.rotationTransform != null)
			{
				rotationComponent.rotationTransform.localEulerAngles = (Vector3)this.rotationLocal;
				return;
			}
			Debug.Log("Could not restore rotationComponent because rotationTransform was null on " + rotationComponent.gameObject.name);
			return;
		}
		else
		{
			Debug.LogError("Could not restore rotationComponent because it was null");
			return;
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("RotationLocal", this.rotationLocal);
	}

	public RGD_RotationComponent(SerializationInfo info, StreamingContext context) : base(info, context)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			string name = entry.Name;
			if (name == "RotationLocal")
			{
				this.rotationLocal = (SerializableVector3)entry.Value;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.rotationLocal = null;
	}
}
