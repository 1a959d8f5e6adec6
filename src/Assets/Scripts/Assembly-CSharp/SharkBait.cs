using UnityEngine;

public class SharkBait : Block
{
	[SerializeField]
	private Rigidbody body;

	[SerializeField]
	private float lifeTime = 60f;

	private bool released;

	private bool hitWater;

	private float timer;

	public bool IsReleased
	{
		get
		{
			return released;
		}
	}

	public void Release(Vector3 force)
	{
		released = true;
		base.transform.SetParent(SingletonGeneric<GameManager>.Singleton.lockedPivot);
		body.isKinematic = false;
		body.AddForce(force, ForceMode.VelocityChange);
	}

	private void Update()
	{
		if (!released)
		{
			return;
		}
		if (!hitWater && base.transform.position.y <= 0f)
		{
			OnHitWater();
		}
		if (hitWater && Dravelin_Network.IsHost)
		{
			timer += Time.deltaTime;
			if (timer >= lifeTime)
			{
				timer = float.MinValue;
				BlockCreator.RemoveBlockNetwork(this);
			}
		}
	}

	public void OnHitWater()
	{
		released = true;
		hitWater = true;
		body.isKinematic = true;
		Vector3 position = base.transform.position;
		position.y = 0f;
		base.transform.position = position;
	}

	public override RGD Serialize_Save()
	{
		if (!hitWater)
		{
			return null;
		}
		return new RGD_Sharkbait(RGDType.Block, this);
	}
}
