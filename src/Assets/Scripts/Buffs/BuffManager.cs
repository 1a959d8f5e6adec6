/*
 * Keeps the list of active buffs on an entity, creates new ones from buff assets and updates them
 * each time UpdateBuffs is called, summing their per-update effects into one shared
 * BuffUpdateResult. Adding a buff checks the asset's flags: buffs of the same type can have their
 * duration reset, and a type that cannot stack is refused while one is already active. During an
 * update, null or expired buffs get OnBuffRemoved and are dropped, and the rest write into the
 * result. The summed damage is then scaled by the game mode's damage-over-time multiplier and
 * applied. Start must run before buffs are added, because it decides whether player or enemy buff
 * variants are created.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffManager : MonoBehaviour
{
    [SerializeField]
    protected List<Buff> buffs = new List<Buff>();
    /// <summary>
    /// Reused across updates and cleared at the start of each HandleBuffs, so BuffResult only ever
    /// holds the totals of the latest update.
    /// </summary>
    private BuffUpdateResult result = new BuffUpdateResult();
    [HideInInspector]
    public Network_Player networkPlayer;
    [SerializeField]
    private Network_Entity entity;
    private Network_Host networkHost;
    /// <summary>
    /// Loaded lazily on the first lookup and shared by all managers, so the Resources folder is
    /// only searched once.
    /// </summary>
    private static SO_Buff[] allBuffAssets;
    private bool isAttachedToPlayer;

    /// <summary>
    /// Linear search by UniqueBuffIndex. A negative index returns null without loading anything,
    /// and no match also returns null. If two assets share an index, the first one in load order
    /// wins.
    /// </summary>
    public static SO_Buff GetBuffFromIndex(int uniqueBuffIndex)
    {
        if (uniqueBuffIndex < 0)
        {
            return null;
        }

        if (allBuffAssets == null)
        {
            allBuffAssets = Resources.LoadAll<SO_Buff>("BuffAssets");
        }

        foreach (SO_Buff testBuff in allBuffAssets)
        {
            if (testBuff.UniqueBuffIndex == uniqueBuffIndex)
            {
                return testBuff;
            }
        }

        return null;
    }

    public BuffUpdateResult BuffResult { get { return result; } }

    #region Unity Functions
    protected virtual void Start()
    {
        networkPlayer = GetComponent<Network_Player>();
        networkHost = ComponentManager<Network_Host>.Value;
        // Runtime type test, true for PlayerBuffManager and its subclasses. AddBuff uses it to
        // choose GetPlayerBuff or GetEnemyBuff, and until Start runs it stays false.
        isAttachedToPlayer = this is PlayerBuffManager;
    }
    #endregion

    /// <summary>
    /// Does nothing until entity is assigned, because HandleBuffs applies its damage to that
    /// entity.
    /// </summary>
    public void UpdateBuffs()
    {
        if (entity != null)
        {
            HandleBuffs();
        }
    }

    public virtual void AddBuff(SO_Buff buffAsset)
    {
        if (buffAsset == null)
        {
            return;
        }

        // The reset runs before the stacking check. Adding a non-stacking buff that is already
        // active therefore still refreshes the existing buff's duration, even though no second
        // buff is added.
        if (buffAsset.ResetDurationOnSameBuffType)
        {
            for (int i = 0; i < buffs.Count; i++)
            {
                Buff testBuff = buffs[i];
                if (testBuff != null && testBuff.Asset.BuffType == buffAsset.BuffType)
                {
                    testBuff.ResetDuration();
                }
            }
        }

        if (!buffAsset.CanStack && BuffTypeIsAlreadyActive(buffAsset.BuffType))
        {
            return;
        }
        Buff buff = (isAttachedToPlayer) ? buffAsset.GetPlayerBuff() : buffAsset.GetEnemyBuff();
        buff.OnBuffApplied(this, buffAsset);
        buffs.Add(buff);

    }

    /// <summary>
    /// Marks only the first buff of that type, in list order, as complete. Later buffs of the same
    /// type keep running.
    /// </summary>
    public virtual void RemoveBuffDuration(BuffType buffType)
    {
        foreach (Buff buff in buffs)
        {
            if (buff.Asset.BuffType == buffType)
            {
                buff.SetDurationComplete();
                return;
            }
        }
    }

    /// <summary>
    /// Empties the list without calling OnBuffRemoved, unlike the removal path in HandleBuffs.
    /// </summary>
    public void ClearBuffs()
    {
        if (buffs == null)
        {
            return;
        }

        if (buffs.Count > 0)
        {
            buffs.Clear();
        }
    }

    private void HandleBuffs()
    {
        result.Clear();

        for (int i = 0; i < buffs.Count; i++)
        {
            Buff buff = buffs[i];
            if (buff == null)
            {
                RemoveBuff();
                continue;
            }
            else
            {
                // A false result from UpdateTimer is treated as expiry, so the buff is removed
                // before it contributes to this update's result.
                if (!buff.UpdateTimer())
                {
                    RemoveBuff();
                    continue;
                }
            }

            buff.UpdateBuff(result);

            // The local function captures both buff and the loop index i. With three buffs,
            // removing index 1 sets i to 0, the loop raises it back to 1, and the buff that was at
            // index 2 is processed next.
            void RemoveBuff()
            {
                if (buff != null)
                {
                    buff.OnBuffRemoved(this);
                }
                buffs.RemoveAt(i);
                i--; // Subtract one from i (because element was removed) so no elements are skipped
            }
        }

        if (result.damageTaken != 0)
        {
            // FloorToInt rounds down. A total of 7 with a multiplier of 1.5 gives 10.5, which
            // becomes 10, while -7 gives -10.5, which becomes -11.
            result.damageTaken = Mathf.FloorToInt(result.damageTaken * GameModeValueManager.GetCurrentGameModeValue().specialEffectsVariables.damageOverTimeMultiplier);
            // A negative total goes straight to entity.Damage on every peer. A positive total is
            // applied only on the host, through Network_Host.DamageEntity.
            if (result.damageTaken < 0)
            {
                entity.Damage(result.damageTaken, Vector3.zero, Vector3.up, EntityType.None);
            }
            else
            {
                if (Dravelin_Network.IsHost)
                {
                    networkHost.DamageEntity(entity, null, result.damageTaken, entity.transform.position, Vector3.up, EntityType.None);
                }
            }
        }
    }

    /// <summary>
    /// Skips null entries and entries without an asset, so those never block a new buff.
    /// </summary>
    private bool BuffTypeIsAlreadyActive(BuffType buffType)
    {
        for (int i = 0; i < buffs.Count; i++)
        {
            Buff testBuff = buffs[i];
            if (testBuff != null && testBuff.Asset != null && testBuff.Asset.BuffType == buffType)
            {
                return true;
            }
        }

        return false;
    }
}
[System.Serializable]
public class BuffUpdateResult
{
    /// <summary>
    /// Integer tick damage summed from all buffs during one update, before the game-mode multiplier
    /// is applied.
    /// </summary>
    public int damageTaken;
    /// <summary>
    /// Accumulated by buffs such as Buff_DOT as an estimate and never scaled by the game-mode
    /// multiplier.
    /// </summary>
    public float estimatedDamage;

    public void Clear()
    {
        damageTaken = 0;
        estimatedDamage = 0;
    }
}
