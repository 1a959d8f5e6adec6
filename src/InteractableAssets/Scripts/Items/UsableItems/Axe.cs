using FMODUnity;
using Steamworks;
using UnityEngine;

public class Axe : UsableTool
{
	[SerializeField]
	private ParticleSystem hitParticles;

	[SerializeField]
	[EventRef]
	private string eventRef_hit = string.Empty;

	[SerializeField]
	private float effectLifeTime = 5f;

	protected override void OnToolUse()
	{
		playerNetwork.Animator.SetAnimation(PlayerAnimation.Trigger_ItemHitTrigger);
		if (!Helper.HitAtCursor(out RaycastHit hit, Player.UseDistance, LayerMasks.MASK_RaycastInteractable) || !hit.transform.CompareTag("Tree"))
		{
			return;
		}

		PickupItem_Networked tree = hit.transform.GetComponentInParent<PickupItem_Networked>();
		HarvestableTree harvestableTree = tree == null ? null : tree.GetComponent<HarvestableTree>();
		PlayEffect(playerNetwork.transform.parent, hit.point, hit.normal);
		if (harvestableTree != null)
		{
			harvestableTree.Harvest(playerNetwork.Inventory);
			playerNetwork.Inventory.RemoveDurabillityFromHotSlot(1);
		}

		Message_AxeHit message = new Message_AxeHit(Messages.AxeHit, playerNetwork, hit.point, hit.normal, harvestableTree == null ? -1 : (int)tree.ObjectIndex);
		SendToOthers(message);
	}

	protected override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}
		if (MyInput.GetButtonDown("RMB") && Helper.HitAtCursor(out RaycastHit hit, Player.UseDistance, LayerMasks.MASK_Block))
		{
			Block block = hit.transform.GetComponentInParent<Block>();
			if (block != null && block.canBeRemoved)
			{
				SendToOthers(new Message_BlockCreator_RemoveBlock(Messages.Axe_RemoveBlock, playerNetwork, block));
				DestroyBlock(block);
			}
		}
		return true;
	}

	public bool DestroyBlock(Block block)
	{
		BlockCreator.RemoveBlock(block, playerNetwork);
		return true;
	}

	public void PlayEffect(Transform parent, Vector3 hitPoint, Vector3 hitNormal)
	{
		if (hitParticles != null)
		{
			ParticleSystem particles = Instantiate(hitParticles, hitPoint, Quaternion.LookRotation(hitNormal), parent);
			particles.Play();
			Destroy(particles.gameObject, effectLifeTime);
		}
		RuntimeManager.PlayOneShotSafe(eventRef_hit, hitPoint);
	}

	private void SendToOthers(Message message)
	{
		if (Dravelin_Network.IsHost)
		{
			playerNetwork.Network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		else
		{
			playerNetwork.SendP2P(message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}
}
