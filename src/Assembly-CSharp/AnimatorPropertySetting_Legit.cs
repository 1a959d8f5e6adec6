using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class AnimatorPropertySetting_Legit
{
	public AnimatorPropertyType propertyType;

	public string parameterName;

	public int intValue;

	public float floatValue;

	public bool boolValue;

	public bool lerp;

	public float lerpSpeed = 1f;

	[NonSerialized]
	public Coroutine lerpRoutine;

	public IEnumerator LerpFloat(Animator anim, string parameter, float target, float speed)
	{
		float value = anim.GetFloat(parameter);
		while (value != target)
		{
			value = Mathf.MoveTowards(value, target, speed * Time.deltaTime);
			anim.SetFloat(parameter, value);
			yield return null;
		}
		lerpRoutine = null;
	}
}
