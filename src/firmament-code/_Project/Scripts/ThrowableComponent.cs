using System.Collections.Generic;
using UnityEngine;

public class ThrowableComponent : MonoBehaviour
{
	[HideInInspector]
	public Network_Player playerNetwork;

	[SerializeField]
	protected ChargeMeter chargeMeter = new ChargeMeter();

	[SerializeField]
	private Throwable_Object throwablePrefab;

	[SerializeField]
	private Transform throwPoint;

	[SerializeField]
	private float throwForce = 1000f;

	[Tooltip("Item used up by each throw, leave empty to throw the held item itself")]
	[SerializeField]
	private Item_Base ammoItem;

	protected bool canThrow;

	private readonly List<Throwable_Object> thrownObjects = new List<Throwable_Object>();

	private uint throwableIndex;

	protected virtual void Start()
	{
		playerNetwork = GetComponentInParent<Network_Player>();
	}

	private void Update()
	{
		if (playerNetwork.IsLocalPlayer)
		{
			HandleLocalClient();
		}
	}

	protected virtual void HandleLocalClient()
	{
		canThrow = CanvasHelper.ActiveMenu == MenuType.None && !PlayerItemManager.IsBusy && (ammoItem == null || playerNetwork.Inventory.GetItemCount(ammoItem) > 0);
		if (!canThrow)
		{
			chargeMeter.Reset();
			return;
		}
		if (MyInput.GetButtonDown("LMB"))
		{
			CallStartChargeEvent();
		}
		if (MyInput.GetButton("LMB"))
		{
			chargeMeter.Charge();
		}
		else if (MyInput.GetButtonUp("LMB") && chargeMeter.ChargeNormal > 0f)
		{
			ReleaseButton();
		}
	}

	protected virtual void CallStartChargeEvent()
	{
		chargeMeter.Reset();
	}

	protected virtual void ReleaseButton()
	{
		Vector3 force = playerNetwork.CameraTransform.forward * (throwForce * chargeMeter.ChargeNormal);
		CallThrowEvent(throwPoint.position, force);
		chargeMeter.Reset();
	}

	protected virtual void CallThrowEvent(Vector3 position, Vector3 force)
	{
		Throwable_Object thrown = Instantiate(throwablePrefab, position, Quaternion.LookRotation(force));
		thrown.Initialize(this, throwableIndex++, SaveAndLoad.GetUniqueObjectIndex(), force, playerNetwork.IsLocalPlayer);
		thrownObjects.Add(thrown);
		if (!playerNetwork.IsLocalPlayer)
		{
			return;
		}
		if (ammoItem != null)
		{
			playerNetwork.Inventory.RemoveItem(ammoItem.UniqueName, 1);
		}
		else
		{
			playerNetwork.Inventory.RemoveSelectedHotSlotItem(1);
		}
	}

	public void OnThrowableCollision(Throwable_Object throwable, Collision collision, Network_Entity entity)
	{
		if (!thrownObjects.Contains(throwable))
		{
			return;
		}
		ParentType parentType = collision.transform.IsChildOf(GameManager.Singleton.lockedPivot) ? ParentType.LockedPivot : ParentType.None;
		throwable.HandleCollision(collision.contacts[0].point, collision.contacts[0].normal, parentType, entity);
	}

	public void RemoveThrownObject(Throwable_Object throwable)
	{
		thrownObjects.Remove(throwable);
	}
}
