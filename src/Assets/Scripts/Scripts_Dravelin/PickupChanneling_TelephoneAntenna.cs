/*
 * A channeled pickup that turns the antenna's _EmissionSwitch property to 1 while enabled and 0
 * while disabled. During a channel it shows a line from startPoint to the local player's left-hand
 * holder, updates both ends on each progress frame, and hides the line on cancel.
 */
using UnityEngine;

public class PickupChanneling_TelephoneAntenna : PickupChanneling
{
	[SerializeField]
	private LineRenderer line;

	[SerializeField]
	private Transform startPoint;

	[SerializeField]
	private MeshRenderer antenna;

	private MaterialPropertyBlock matPropBlock;

	private void OnEnable()
	{
		if (matPropBlock == null)
		{
			matPropBlock = new MaterialPropertyBlock();
		}
		// Reading the renderer's block first keeps its other per-renderer overrides; only
		// _EmissionSwitch is changed.
		antenna.GetPropertyBlock(matPropBlock);
		matPropBlock.SetFloat("_EmissionSwitch", 1f);
		antenna.SetPropertyBlock(matPropBlock);
	}

	private void OnDisable()
	{
		if (matPropBlock == null)
		{
			matPropBlock = new MaterialPropertyBlock();
		}
		antenna.GetPropertyBlock(matPropBlock);
		matPropBlock.SetFloat("_EmissionSwitch", 0f);
		antenna.SetPropertyBlock(matPropBlock);
	}

	protected override void InitiateChannel()
	{
		base.InitiateChannel();
		line.enabled = true;
	}

	protected override void ProgressChannel(float time)
	{
		base.ProgressChannel(time);
		line.SetPosition(0, startPoint.position);
		line.SetPosition(1, player.currentModel.leftHandItemHolder.position);
	}

	protected override void CancelChannel()
	{
		base.CancelChannel();
		line.enabled = false;
	}
}
