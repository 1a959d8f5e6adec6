using System;
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
	private static ParticleManager instance;

	[Tooltip("Systems are played by their GameObject's name")]
	[SerializeField]
	private ParticleSystem[] particleSystems;

	[SerializeField]
	private float instanceLifeTime = 10f;

	private void Awake()
	{
		instance = this;
	}

	public static ParticleSystem PlaySystem(string systemName, Vector3 position, bool createInstance = false)
	{
		return PlaySystem(systemName, position, Quaternion.identity, createInstance);
	}

	public static ParticleSystem PlaySystem(string systemName, Vector3 position, Quaternion rotation, bool createInstance = false)
	{
		ParticleSystem system = Array.Find(instance.particleSystems, particleSystem => particleSystem.name == systemName);
		if (system == null)
		{
			Debug.LogWarning("ParticleManager: no particle system named " + systemName);
			return null;
		}
		if (createInstance)
		{
			system = Instantiate(system, position, rotation);
			Destroy(system.gameObject, instance.instanceLifeTime);
		}
		else
		{
			system.transform.position = position;
			system.transform.rotation = rotation;
		}
		system.Play();
		return system;
	}
}
