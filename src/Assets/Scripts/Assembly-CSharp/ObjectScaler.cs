using UnityEngine;

public class ObjectScaler : MonoBehaviour
{
	[SerializeField]
	private Transform transformToScale;

	[SerializeField]
	private Vector3 minScale = new Vector3(1f, 0f, 1f);

	[SerializeField]
	private Vector3 maxScale = Vector3.one;

	[SerializeField]
	private float scaleSpeed = 2f;

	private float currentValue;

	private float targetValue;

	public void SetNormalizedValue(float normalizedValue, bool instant)
	{
		targetValue = Mathf.Clamp01(normalizedValue);
		if (instant)
		{
			currentValue = targetValue;
			ApplyScale();
		}
	}

	private void Update()
	{
		if (currentValue != targetValue)
		{
			currentValue = Mathf.MoveTowards(currentValue, targetValue, Time.deltaTime * scaleSpeed);
			ApplyScale();
		}
	}

	private void ApplyScale()
	{
		transformToScale.localScale = Vector3.Lerp(minScale, maxScale, currentValue);
	}
}
