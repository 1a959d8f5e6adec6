/*
 * Player version of poison. On each tick it shows the poison screen effect only for the local
 * player, and plays the asset's sound at the position of any player whose networkPlayer is set.
 */
using UnityEngine;
[System.Serializable]
public class Buff_Poison_Player : Buff_Poison
{
    private PlayerBuffManager playerBuffManager;
    private Network_Player networkPlayer;
    public override void OnBuffApplied(BuffManager buffmanager, SO_Buff buffAsset)
    {
        base.OnBuffApplied(buffmanager, buffAsset);
        playerBuffManager = buffmanager as PlayerBuffManager;
        networkPlayer = playerBuffManager.networkPlayer;
    }
    protected override void TickDamage()
    {
        base.TickDamage();
        // networkPlayer comes from BuffManager.Start, which reads Network_Player from the same
        // object. It stays null if there is none, and then both effects are skipped.
        if (networkPlayer != null && networkPlayer.IsLocalPlayer)
        {
            ScreenEffectManager screenEffect = playerBuffManager.screenEffectManager;
            switch (buffAsset.BuffType)
            {
                case BuffType.Poison:
                    screenEffect.screenImage_Poison.Enable(playerBuffManager, screenEffect.screenEffect_Poison);
                    break;
            }
        }
        
        if (networkPlayer != null)
            FMODUnity.RuntimeManager.PlayOneShotSafe(buffAsset.eventRef_sound, networkPlayer.transform.position, "damage");
    }
}
