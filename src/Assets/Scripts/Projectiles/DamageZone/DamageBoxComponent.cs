/*
 * Base for reactions to a DamageBox hit: it subscribes to OnDamage while enabled and unsubscribes
 * when disabled, so a disabled component gets no callbacks. Subclasses override
 * OnDamageBoxDamagePlayer.
 */
using UnityEngine;

public class DamageBoxComponent : MonoBehaviour
{
    [SerializeField]
    private DamageBox damageBox;

    void OnEnable()
    {
        if (damageBox != null)
            damageBox.OnDamage += OnDamageBoxDamagePlayer;
    }

    void OnDisable()
    {
        if (damageBox != null)
            damageBox.OnDamage -= OnDamageBoxDamagePlayer;
    }

    protected virtual void OnDamageBoxDamagePlayer(Network_Player player)
    {

    }
}
