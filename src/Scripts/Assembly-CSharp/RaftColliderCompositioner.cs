/*
 * Builds a 2D outline of the raft's footprint. Each block position from the collision manager
 * becomes a 1.5-unit square BoxCollider2D on the external object, marked for use by the composite.
 * The composite collider on this object then regenerates its merged geometry. Pressing L runs the
 * rebuild.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaftColliderCompositioner : MonoBehaviour
{
	private RaftCollisionManager collMang;

	public GameObject external2DTransform;

	public GameObject external3DTransform;

	private CompositeCollider2D composite;

	private List<BoxCollider2D> latestShapeColliders = new List<BoxCollider2D>();

	public Vector2[] newPatherino;

	private void Start()
	{
		collMang = ComponentManager<RaftCollisionManager>.Value;
		composite = GetComponent<CompositeCollider2D>();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.L))
		{
			Create2DCollider();
			UpdateColliderShape();
		}
	}

	private void UpdateColliderShape()
	{
		composite.GenerateGeometry();
	}

	private void RemoveOldColliders()
	{
		for (int i = 0; i < latestShapeColliders.Count; i++)
		{
			Object.Destroy(latestShapeColliders[i]);
		}
		latestShapeColliders.Clear();
	}

	private void Create2DCollider()
	{
		// The previous boxes are destroyed first so that repeated rebuilds don't stack.
		RemoveOldColliders();
		List<Vector3> blockPositions = collMang.GetBlockPositions();
		for (int i = 0; i < blockPositions.Count; i++)
		{
			// A block's x and z become the 2D offset.
			Vector2 vector = new Vector2(blockPositions[i].x, blockPositions[i].z);
			BoxCollider2D boxCollider2D = external2DTransform.AddComponent<BoxCollider2D>();
			boxCollider2D.size = new Vector2(1.5f, 1.5f);
			boxCollider2D.offset = vector;
			boxCollider2D.usedByComposite = true;
			latestShapeColliders.Add(boxCollider2D);
		}
	}

	private void Create3DColliderFrom2D()
	{
		composite.GetPath(0, newPatherino);
	}
}
