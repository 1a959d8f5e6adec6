using UltimateWater;
using UnityEngine;

public class Buoyancy : MonoBehaviour
{
	public bool active = true;

	[SerializeField]
	private float heightOffset;

	[SerializeField]
	private float lerpSpeed = 2f;

	private float centerPointY;

	public float CenterPointY
	{
		get
		{
			return centerPointY;
		}
	}

	private void Update()
	{
		if (!active)
		{
			return;
		}
		Water water = (GameManager.Singleton != null) ? GameManager.Singleton.water : null;
		float waterHeight = (water != null) ? water.GetHeightAt(base.transform.position.x, base.transform.position.z, water.Time) : 0f;
		centerPointY = Mathf.Lerp(centerPointY, waterHeight + heightOffset, Time.deltaTime * lerpSpeed);
	}
}
