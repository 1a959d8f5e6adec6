/*
 * A water-driven machine on a cooking stand. Its fuel is set to unlimited while the raft moves and
 * to zero otherwise, so it burns only while moving. Each frame it eases a wheel speed toward the
 * moving or still value and a barrel speed toward the burning or idle value, and passes both to
 * the animator. Nothing updates until OnBlockPlaced finds the stand.
 */
using UnityEngine;

public class ColorMachine : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	[SerializeField]
	private Interval_Float waterSpeedInterval;

	[SerializeField]
	private Interval_Float barrelSpeedInterval;

	[SerializeField]
	private Transform barrelTransform;

	[SerializeField]
	private float lerpSpeed = 1f;

	private Raft raft;

	private CookingStand stand;

	private float waterSpeed;

	private float barrelSpeed;

	private void OnBlockPlaced()
	{
		raft = ComponentManager<Raft>.Value;
		stand = GetComponent<CookingStand>();
	}

	private void Update()
	{
		if (stand != null)
		{
			stand.fuel.SetFuelCount(raft.Moving ? int.MaxValue : 0);
			HandleAnimation();
		}
	}

	private void HandleAnimation()
	{
		if (animator == null)
		{
			return;
		}
		float target = (raft.Moving ? waterSpeedInterval.maxValue : waterSpeedInterval.minValue);
		// Each frame covers a deltaTime times lerpSpeed share of the gap; with lerpSpeed 1 at 60
		// frames per second, about one sixtieth.
		waterSpeed = Mathf.Lerp(waterSpeed, target, Time.deltaTime * lerpSpeed);
		animator.SetFloat("WheelSpeed", waterSpeed);
		float num = ((!stand.fuel.IsBurning()) ? barrelSpeedInterval.minValue : barrelSpeedInterval.maxValue);
		barrelSpeed = Mathf.Lerp(barrelSpeed, num, Time.deltaTime * lerpSpeed);
		// When idle, the barrel keeps at least 0.05 speed while its x angle is above 5 degrees, so
		// it turns back before stopping, and below that it stops at once; Open becomes true at a
		// speed of 0.05 or less.
		if (num == barrelSpeedInterval.minValue)
		{
			if (barrelTransform.localEulerAngles.x > 5f)
			{
				if (barrelSpeed <= 0.05f)
				{
					barrelSpeed = 0.05f;
				}
			}
			else
			{
				barrelSpeed = 0f;
			}
		}
		animator.SetFloat("BarrelSpeed", barrelSpeed);
		animator.SetBool("Open", barrelSpeed <= 0.05f);
	}
}
