using UnityEngine;

public class BillboardObject : MonoBehaviour
{
	[SerializeField]
	private Transform target;

	public void SetTarget(Transform target)
	{
		this.target = target;
	}

	private void LateUpdate()
	{
		if (target != null)
		{
			transform.rotation = Quaternion.LookRotation(transform.position - target.position);
		}
	}
}
