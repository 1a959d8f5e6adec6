/*
 * Makes one transform trail another each LateUpdate, moving it at a capped speed and easing its
 * rotation, and snapping it to the target when it falls too far behind. On the host the follower
 * is unparented at Start and destroyed along with this component.
 */
using UnityEngine;

public class TransformLerpMover : MonoBehaviour
{
	public Transform toFollow;

	public Transform toMove;

	public float movementLerpSpeed;

	public float rotationLerpSpeed;

	public bool doDistanceAndTeleportCheck = true;

	public float maxDistanceToTeleport = 5f;

	private void Start()
	{
		if (Dravelin_Network.IsHost)
		{
			toMove.SetParent(null);
		}
	}

	private void LateUpdate()
	{
		// MoveTowards caps each step at speed times deltaTime, so a speed of 4 at 60 fps moves at
		// most about 0.067 units per frame.
		toMove.transform.position = Vector3.MoveTowards(toMove.position, toFollow.position, movementLerpSpeed * Time.deltaTime);
		toMove.rotation = Quaternion.Lerp(toMove.rotation, toFollow.rotation, rotationLerpSpeed * Time.deltaTime);
		// The check runs after this frame's move, so the snap uses the distance that remains after
		// the step.
		if (doDistanceAndTeleportCheck && CheckToTeleport(maxDistanceToTeleport))
		{
			SetPositionTo(toMove, toFollow.transform.position);
		}
	}

	private void OnDestroy()
	{
		if (Dravelin_Network.IsHost && toMove != null && toMove.gameObject != null)
		{
			Object.Destroy(toMove.gameObject);
		}
	}

	private bool CheckToTeleport(float maxDistance)
	{
		if (Vector3.Distance(toFollow.transform.position, toMove.transform.position) > maxDistance)
		{
			return true;
		}
		return false;
	}

	private void SetPositionTo(Transform affected, Vector3 position)
	{
		affected.transform.position = position;
	}
}
