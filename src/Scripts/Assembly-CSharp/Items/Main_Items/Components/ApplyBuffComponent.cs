/*
 * When used, gives the local owning player the configured buff if one is set, and plays the apply
 * sound wherever OnUse runs.
 */
using FMODUnity;
using UnityEngine;

public class ApplyBuffComponent : MonoBehaviour
{
    [SerializeField, EventRef]
    private string eventRef_applyBuff = string.Empty;
    public SO_Buff buffEffect;

    private Network_Player playerNetwork;

    private void Start()
    {
        playerNetwork = GetComponentInParent<Network_Player>();
    }
    public void OnUse()
    {
        if (playerNetwork.IsLocalPlayer && buffEffect != null)
        {
            playerNetwork.Stats.buffManager.AddBuff(buffEffect);
        }
        // This check is not gated on the local player, so remote copies also play the sound.
        if (eventRef_applyBuff.IsValid())
        {
            FMODUnity.RuntimeManager.PlayOneShot(eventRef_applyBuff, transform.position);
        }
    }
}
