/*
 * Plays a sound emitter repeatedly, once each time accumulated frame time exceeds soundInterval;
 * the counter then resets to zero and drops any leftover time.
 */
using FMODUnity;
using UnityEngine;

public class PlaySoundWithInterval : MonoBehaviour
{
	public float soundInterval = 0.5f;

	[SerializeField]
	public StudioEventEmitter plingSoundEmitter;

	private float soundIntervalProgress;

	public void Update()
	{
		soundIntervalProgress += Time.deltaTime;
		if (soundIntervalProgress > soundInterval)
		{
			soundIntervalProgress = 0f;
			TriggerSound();
		}
	}

	private void TriggerSound()
	{
		plingSoundEmitter.PlaySafe();
	}
}
