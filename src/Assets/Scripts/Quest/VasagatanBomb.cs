/*
 * Handles a bomb's explosion at a point offset from its transform. When Animation_Explosion runs,
 * the host damages each player inside explosionRadius that it has line of sight to. Every peer
 * that runs it shakes the local camera if the local player is within cameraShakeRadius, and plays
 * the explosion sound at that point. Editor gizmos draw both radii.
 */
using FirstGearGames.SmoothCameraShaker;
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;

public class VasagatanBomb : MonoBehaviour
{
    [SerializeField] private Vector3 explosionOffset = Vector3.zero;
    [SerializeField] private int explosionDamage = 10;
    [SerializeField] private float explosionRadius = 1f;
    [SerializeField] private float cameraShakeRadius = 1f;
    [SerializeField] private SO_CameraShaker cameraShakeSettings;

    [EventRef] public string eventRef_explosion;

    private ScreenEffectManager screenEffectManager;


    /// <summary>
    /// The offset is in the bomb's local axes: (1, 0, 2) means one unit to its right and two
    /// forward, whatever its rotation.
    /// </summary>
    public Vector3 ExplosionPosition => transform.position + transform.forward * explosionOffset.z + transform.up * explosionOffset.y + transform.right * explosionOffset.x;


    private void Awake()
    {
        screenEffectManager = ComponentManager<ScreenEffectManager>.Value;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(ExplosionPosition, 0.5f);
        Gizmos.DrawWireSphere(ExplosionPosition, explosionRadius);

        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(ExplosionPosition, cameraShakeRadius);
    }

    /// <summary>
    /// Damage is decided only on the host so it is applied once; the shake and sound run wherever
    /// this is called.
    /// </summary>
    public void Animation_Explosion()
    {
        Network_Host host = ComponentManager<Network_Host>.Value;

        if (Dravelin_Network.IsHost && host != null)
        {
            List<Network_Player> playersInRange = Helper.PlayersWithinRange(ExplosionPosition, explosionRadius);

            if (playersInRange.ContainsItems())
            {
                foreach (Network_Player player in playersInRange)
                {
                    // Players in range but blocked from the explosion point take no damage.
                    if (Helper.HasVisionToPlayer(player, ExplosionPosition))
                    {
                        host.DamageEntity(player.Stats, null, explosionDamage, player.transform.position,
                        Vector3.up, EntityType.None, null);
                    }
                }
            }
        }

        if (screenEffectManager != null && cameraShakeSettings != null && Helper.LocalPlayerIsWithinDistance(ExplosionPosition, cameraShakeRadius))
        {
            screenEffectManager.ShakeCamera(cameraShakeSettings);
        }

        RuntimeManager.PlayOneShotSafe(eventRef_explosion, ExplosionPosition);
    }


}
