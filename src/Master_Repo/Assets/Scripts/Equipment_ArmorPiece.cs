using UnityEngine;

public class Equipment_ArmorPiece : Equipment_Model
{
    public override void Equip(Slot_Equip equippedSlot)
    {
        base.Equip(equippedSlot);
        if (playerNetwork.IsLocalPlayer)
        {
            playerNetwork.Stats.OnDamageTakenEvent += OnDamageTaken;
        }
    }

    public override void UnEquip()
    {
        base.UnEquip();
        playerNetwork.Stats.OnDamageTakenEvent -= OnDamageTaken;
    }

    private void OnDamageTaken(float damage, Vector3 hitPoint, Vector3 hitNormal, EntityType damageInflictorEntityType)
    {
        if (damage > 0f && equippedSlot != null)
        {
            equippedSlot.IncrementUses(-1);
        }
    }
}
