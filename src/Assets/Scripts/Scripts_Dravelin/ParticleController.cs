using UnityEngine;

public class ParticleController : MonoBehaviour
{
	public Transform particleParent;

	[HideInInspector]
	public ParticleSystem[] particleSystems;

	private void Awake()
	{
		particleSystems = particleParent.GetComponentsInChildren<ParticleSystem>(true);
	}

	public void PlayParticles()
	{
		foreach (ParticleSystem particleSystem in particleSystems)
		{
			particleSystem.Play();
		}
	}

	public void StopParticles()
	{
		foreach (ParticleSystem particleSystem in particleSystems)
		{
			particleSystem.Stop();
		}
	}

	public void SetPrewarmState(bool state)
	{
		foreach (ParticleSystem particleSystem in particleSystems)
		{
			ParticleSystem.MainModule main = particleSystem.main;
			main.prewarm = state;
		}
	}
}
