/*
 * Moves a fill object along one local axis to show a normalized fill level between 0 and 1, mapped
 * through a value interval. Changes apply at once when requested or when the object is inactive;
 * otherwise a coroutine eases toward the target. Reaching exactly 1 from below raises
 * OnFilledCompletely. The fill object can also be hidden while the level is 0.
 */
using System;
using System.Collections;
using UnityEngine;

public class FillContainerComponent : MonoBehaviour
{
	public Action OnFilledCompletely;

	[SerializeField]
	private Transform transformToMove;

	[SerializeField]
	private Axis axisToMove = Axis.Y;

	[SerializeField]
	private Interval_Float localAxisValueInterval;

	[SerializeField]
	private float moveTowardsSpeed = 5f;

	[SerializeField]
	private bool disableObjectAtZero = true;

	[Range(0f, 1f)]
	[SerializeField]
	private float startValue = 1f;

	[SerializeField]
	private float currentNormalizedValue;

	public float CurrentNormalizedValue
	{
		get
		{
			return currentNormalizedValue;
		}
		set
		{
			// The event fires only on the transition to exactly 1, so repeated writes of 1 raise
			// it once.
			if (currentNormalizedValue != 1f && value == 1f)
			{
				currentNormalizedValue = value;
				OnFilledCompletely?.Invoke();
			}
			currentNormalizedValue = value;
		}
	}

	private void OnEnable()
	{
		SetYPosition(CurrentNormalizedValue);
	}

	private void OnValidate()
	{
		// Negated axes, All and None are folded to a plain axis, since SetYPosition only moves
		// along X, Y or Z.
		if (axisToMove == Axis.NZ)
		{
			axisToMove = Axis.Z;
		}
		if (axisToMove == Axis.NY)
		{
			axisToMove = Axis.Y;
		}
		if (axisToMove == Axis.NX)
		{
			axisToMove = Axis.X;
		}
		if (axisToMove == Axis.All || axisToMove == Axis.None)
		{
			axisToMove = Axis.Y;
		}
		if (CurrentNormalizedValue != startValue)
		{
			SetNormalizedValue(startValue, true);
		}
	}

	public void EnableFillGameObject()
	{
		transformToMove.gameObject.SetActiveSafe(true);
	}

	public void DisableFillGameObject()
	{
		transformToMove.gameObject.SetActiveSafe(false);
	}

	public void SetNormalizedValue(float normalizedValue, bool instant)
	{
		// Coroutines cannot run on an inactive object, so an inactive object is set directly.
		if (!base.gameObject.activeInHierarchy | instant)
		{
			CurrentNormalizedValue = normalizedValue;
			SetYPosition(CurrentNormalizedValue);
		}
		else
		{
			// A new target cancels any ease still in progress.
			StopAllCoroutines();
			StartCoroutine(SetYPositionCoroutine(normalizedValue));
		}
	}

	private IEnumerator SetYPositionCoroutine(float normalizedValue)
	{
		while (CurrentNormalizedValue != normalizedValue)
		{
			// MoveTowards lands exactly on the target, so the loop ends. For example, with speed
			// 5, going from 0 to 1 takes about 0.2 seconds.
			CurrentNormalizedValue = Mathf.MoveTowards(CurrentNormalizedValue, normalizedValue, Time.deltaTime * moveTowardsSpeed);
			SetYPosition(CurrentNormalizedValue);
			yield return null;
		}
		CurrentNormalizedValue = normalizedValue;
		SetYPosition(CurrentNormalizedValue);
	}

	private void SetYPosition(float normalizedValue)
	{
		if (transformToMove == null)
		{
			return;
		}
		if (disableObjectAtZero)
		{
			if (normalizedValue > 0f)
			{
				EnableFillGameObject();
			}
			else
			{
				DisableFillGameObject();
			}
		}
		Vector3 localPosition = transformToMove.localPosition;
		switch (axisToMove)
		{
		case Axis.X:
			localPosition.x = localAxisValueInterval.GetValueFromNormalized(normalizedValue);
			break;
		case Axis.Y:
			localPosition.y = localAxisValueInterval.GetValueFromNormalized(normalizedValue);
			break;
		case Axis.Z:
			localPosition.z = localAxisValueInterval.GetValueFromNormalized(normalizedValue);
			break;
		}
		transformToMove.localPosition = localPosition;
	}
}
