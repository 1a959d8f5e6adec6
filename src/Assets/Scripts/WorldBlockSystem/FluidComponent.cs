using UnityEngine;

public class FluidComponent : MonoBehaviour
{
	[SerializeField] private Transform fluidTransform = null;
	[SerializeField] private float[] stepHeights = null;
	[SerializeField] private float lerpSpeed = 2f;

	private float targetHeight;
	private bool hidden = true;

	private void Update()
	{
		Vector3 localPosition = fluidTransform.localPosition;
		if (localPosition.y != targetHeight)
		{
			localPosition.y = Mathf.MoveTowards(localPosition.y, targetHeight, Time.deltaTime * lerpSpeed);
			fluidTransform.localPosition = localPosition;
		}
		else if (hidden && fluidTransform.gameObject.activeSelf)
		{
			fluidTransform.gameObject.SetActive(false);
		}
	}

	public void SetStep(int step)
	{
		hidden = false;
		fluidTransform.gameObject.SetActiveSafe(true);
		targetHeight = stepHeights[Mathf.Clamp(step - 1, 0, stepHeights.Length - 1)];
	}

	public void HideFluid(bool instant)
	{
		hidden = true;
		targetHeight = stepHeights[0];
		if (instant)
		{
			fluidTransform.gameObject.SetActiveSafe(false);
		}
	}
}
