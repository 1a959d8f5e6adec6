/*
 * A hat that carries a light whose transform is moved between a first-person parent and a
 * third-person parent, depending on the current view. While the light object is active in the
 * hierarchy, the equipped slot loses durability once per second. The notebook UI switches the
 * light off while the book is open and back on when it closes.
 */
using UnityEngine;

public class Equipment_HeadLight : Equipment_Hat
{
    [SerializeField] private Transform lightParentLocal;
    [SerializeField] private Transform lightParentRemote;
    [SerializeField] private Transform lightSource;
    private Light lightSourceLight;

    [SerializeField] private uint durabilityLostPerSecond = 1;
    private float timer;

    protected override void Start()
    {
        base.Start();
        // The subscription is skipped when the player has no notebook UI, so the light then only
        // follows Equip and the model state.
        if(playerNetwork.NoteBookUI != null)
        {
            playerNetwork.NoteBookUI.OnBookActiveChanged += OnNoteBookToggle;
        }
        lightSourceLight = lightSource.GetComponent<Light>();
        // Shadows are turned off only on the owning player's copy of the light; remote copies keep
        // whatever shadow setting is serialized.
        if (playerNetwork.IsLocalPlayer)
        {
            lightSourceLight.shadows = LightShadows.None;
        }
    }

    private void OnNoteBookToggle(bool active)
    {
        // Opening the book hides the light, which also pauses the durability timer, since
        // UpdateEquipment only counts while the light is active.
        lightSource.gameObject.SetActiveSafe(!active);
    }

    public override void Equip(Slot_Equip equippedSlot)
    {
        base.Equip(equippedSlot);
        lightSource.gameObject.SetActiveSafe(true);
    }

    public override void SetModelState(bool state)
    {
        base.SetModelState(state);

        // Only the local player in first person uses the local parent; remote players and a local
        // third-person view use the remote parent.
        Transform par = lightParentLocal;
        if (!playerNetwork.IsLocalPlayer || playerNetwork.currentModel.thirdPersonSettings.ThirdPersonModel)
        {
            par = lightParentRemote;
        }
        if (lightSource.SetParentSafe(par))
        {
            // After reparenting, the chained assignment zeroes both the local position and the
            // local rotation, so the light sits exactly on the new parent's origin.
            lightSource.transform.localPosition = lightSource.localEulerAngles = Vector3.zero;
        }
    }

    public override void UpdateEquipment()
    {
        base.UpdateEquipment();
        if (lightSource != null && lightSource.gameObject != null && lightSource.gameObject.activeInHierarchy)
        {
            // PlayerEquipment only calls this for the local player's equipped pieces, so
            // durability drains on the owner's side only.
            timer += Time.deltaTime;
            if (timer >= 1.0f)
            {
                // The timer is reset to zero instead of having one second subtracted, so any
                // overshoot past the second is dropped; at 0.4 s frames, ticks fall at 1.2 s, 2.4
                // s and so on.
                timer = 0.0f;
                if (equippedSlot != null)
                {
                    // The uint rate is cast to int and negated, so a rate of 1 passes -1 to
                    // IncrementUses on every tick.
                    equippedSlot.IncrementUses(-(int)durabilityLostPerSecond, true);
                }
            }
        }
        
    }
}
