/*
 * Stores a named placement, made of an optional parent plus a local position and rotation, and
 * applies it to a target transform. The parent is set first so that the local values are relative
 * to it.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectOffsetConnection
{
	public string connectionName = string.Empty;

	[SerializeField]
	private Transform parent;

	[SerializeField]
	private Vector3 localPosition = Vector3.zero;

	[SerializeField]
	private Vector3 localEuler = Vector3.zero;

	public void SetTransformToSettings(Transform target)
	{
		if (parent != null)
		{
			target.SetParentSafe(parent);
		}
		target.localPosition = localPosition;
		target.localEulerAngles = localEuler;
	}
}
