/*
 * Pushes the local player when the linked DamageBox reports a hit. It gives the player's
 * PersonController an external velocity whose direction is either from this object to the player
 * or a configured local direction turned into world space. The velocity is scaled by
 * knockbackMultiplier.
 */
using UnityEngine;

public class DamageBoxComponent_Knockback : DamageBoxComponent
{
    [SerializeField]
    private float knockbackMultiplier = 1;

    [SerializeField]
    private float resetPlayerGroundedTimer = 0.5f;

    [SerializeField]
    private bool knockbackIsAdditive = true;

    [SerializeField]
    private Vector3 localKnockbackDirection = Vector3.zero;

    [SerializeField]
    private bool directionIsRelativeToPlayer = false;

    protected override void OnDamageBoxDamagePlayer(Network_Player player)
    {
        base.OnDamageBoxDamagePlayer(player);

        if (player.IsLocalPlayer)
        {

            Vector3 direction = Vector3.zero;
            if (directionIsRelativeToPlayer)
            {
                // The offset is not normalized, so the push grows with distance: a player 3 units
                // away with a multiplier of 2 gets a speed of 6.
                direction = player.transform.position - transform.position;
            }
            else
            {
                direction = transform.TransformDirection(localKnockbackDirection);
            }

            Vector3 velocity = direction * knockbackMultiplier;

            // The additive mode adds to any existing external velocity; otherwise the velocity
            // replaces it.
            if (knockbackIsAdditive)
                player.PersonController.AddExternalVelocity(velocity, resetPlayerGroundedTimer);
            else
                player.PersonController.SetExternalVelocity(velocity, resetPlayerGroundedTimer);
        }
    }
}
