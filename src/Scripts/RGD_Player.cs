/*
 * Saves a player's position, facing, hunger, thirst, health, oxygen, death state and inventory,
 * and applies them back to a Network_Player. Position is stored in two ways. Position itself is
 * local to the raft pivot when the player is on the raft and in world space otherwise. RaftOffset
 * is the world offset from the raft, and the world shift counter at save time is stored with it.
 * Before entries are read, SetDefaults puts positive infinity in both vectors and -1 in every
 * stat. RestorePlayer treats those values as unsaved: it keeps the player's current stat, or falls
 * back to a bed or the raft centre.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

#region RGD_Player
[Serializable]
public class RGD_Player : SerializableBehaviour
{

    public SerializableVector3 Position;
    public SerializableVector3 RaftOffset;
    public float rotY;
    public float bonusHunger;
    public float bonusHungerTarget;
    public float hunger;
    public float hungerTarget;
    public float thirst;
    public float thirstTarget;
    public float bonusThirst;
    public float bonusThirstTarget;
    public float health;
    public float oxygen;
    public bool dead;
    public RGD_PlayerInventory rgdInventory;
    public bool parentedToRaft;
    public int shiftCount;
    public RGD_Player(Network_Player player)
    {
        // Being parented to the raft decides which frame Position is saved in.
        this.parentedToRaft = player.PersonController.HasRaftAsParent;
        if (this.parentedToRaft)
        {
            this.Position = new SerializableVector3(player.transform.localPosition);
        }
        else
        {
            this.Position = new SerializableVector3(player.transform.position);
        }

        // Only the yaw is kept; restore sets pitch and roll to zero.
        this.rotY = player.transform.localEulerAngles.y;

        // Hunger and thirst each have a normal and a bonus part, and each part is saved with its
        // own value and its target's value.
        this.hunger = player.Stats.stat_hunger.Normal.NormalValue;
        this.hungerTarget = player.Stats.stat_hunger.Normal.statTarget.NormalValue;
        this.bonusHunger = player.Stats.stat_hunger.Bonus.NormalValue;
        this.bonusHungerTarget = player.Stats.stat_hunger.Bonus.statTarget.NormalValue;

        this.thirst = player.Stats.stat_thirst.Normal.NormalValue;
        this.thirstTarget = player.Stats.stat_thirst.Normal.statTarget.NormalValue;
        this.bonusThirst = player.Stats.stat_thirst.Bonus.NormalValue;
        this.bonusThirstTarget = player.Stats.stat_thirst.Bonus.statTarget.NormalValue;

        this.health = player.Stats.stat_health.NormalValue;

        this.oxygen = player.Stats.stat_oxygen.NormalValue;

        this.dead = player.PlayerScript.IsDead;

        // A player with no inventory saves null, and RestorePlayer then skips the inventory.
        if (player.Inventory != null)
        {
            this.rgdInventory = new RGD_PlayerInventory(player.Inventory);
        }

        // The shift count lets restore tell whether the world has been shifted since the save,
        // which would make a saved world position point to the wrong place.
        this.shiftCount = ComponentManager<Network_Host>.Value.worldShiftManager.shiftCounter;

        // This is a world-space offset. For example, a player at (10, 2, 5) with the raft at (8,
        // 0, 5) stores (2, 2, 0).
        this.RaftOffset = new SerializableVector3(player.transform.position - ComponentManager<Raft>.Value.transform.position);
    }

    public void RestorePlayer(Network_Player player)
    {
        // The bed is found by tag and is null when none exists; it is only used when a position
        // was not saved.
        GameObject respawnBed = GameObject.FindWithTag("RespawnPointBed");
        if (this.parentedToRaft)
        {
            // Parenting to lockedPivot first puts the saved local Position back into the frame it
            // was taken in.
            player.transform.SetParent(GameManager.Singleton.lockedPivot);
            // Positive infinity is the SetDefaults value, meaning the save had no Position entry.
            if (this.Position.Value.Equals(Vector3.positiveInfinity))
            {
                if (respawnBed != null)
                {
                    player.transform.position = respawnBed.transform.position;
                }
                else
                {
                    player.transform.localPosition = new Vector3(0, 1.5f, 0); //Just spawn in the middle of the raft
                }
            }
            else
            {
                player.transform.localPosition = this.Position.Value;
            }
        }
        else
        {
            player.transform.SetParent(null);
            WorldShiftManager worldShiftManager = ComponentManager<Network_Host>.Value.worldShiftManager;

            // When the saved shift count differs from the received one, the saved world
            // coordinates are treated as stale. The counter is synced, and the player is placed
            // relative to the raft using RaftOffset.
            if (this.shiftCount != worldShiftManager.recievedShiftCount)
            {
                worldShiftManager.shiftCounter = worldShiftManager.recievedShiftCount;

                if (this.RaftOffset.Value.Equals(Vector3.positiveInfinity))
                {
                    if (respawnBed != null)
                    {
                        player.transform.position = respawnBed.transform.position;
                    }
                    else
                    {
                        player.transform.SetParent(GameManager.Singleton.lockedPivot);
                        player.transform.localPosition = new Vector3(0, 1.5f, 0); //Just spawn in the middle of the raft
                    }
                }
                else
                {
                    // For example, with the raft now at (100, 0, 50) and RaftOffset (2, 2, 0), the
                    // player lands at (102, 2, 50).
                    player.transform.position = ComponentManager<Raft>.Value.transform.position + this.RaftOffset.Value;
                }
            }
            else
            {
                // The shift counts match, so the saved world Position is used as is.
                player.transform.position = this.Position.Value;
            }
        }

        player.transform.localEulerAngles = new Vector3(0, this.rotY, 0);


        // Only the local player gets SetToValidSpawnPoint, and it is called after the parent,
        // position and yaw are set.
        if (player.IsLocalPlayer)
        {
            player.SetToValidSpawnPoint();
        }

        // -1 marks a stat entry missing from the save, so each stat is written only when it was
        // saved; otherwise the player's current value stays.
        if (this.bonusHunger != -1)
        {
            player.Stats.stat_hunger.Bonus.NormalValue = this.bonusHunger;
        }

        if (this.bonusHungerTarget != -1)
        {
            player.Stats.stat_hunger.Bonus.statTarget.NormalValue = this.bonusHungerTarget;
        }

        if (this.hunger != -1)
        {
            player.Stats.stat_hunger.Normal.NormalValue = this.hunger;
        }

        if (this.hungerTarget != -1)
        {
            player.Stats.stat_hunger.Normal.statTarget.NormalValue = this.hungerTarget;
        }

        if (this.bonusThirst != -1)
        {
            player.Stats.stat_thirst.Bonus.NormalValue = this.bonusThirst;
        }

        if (this.bonusThirstTarget != -1)
        {
            player.Stats.stat_thirst.Bonus.statTarget.NormalValue = this.bonusThirstTarget;
        }

        if (this.thirst != -1)
        {
            player.Stats.stat_thirst.Normal.NormalValue = this.thirst;
        }

        if (this.thirstTarget != -1)
        {
            player.Stats.stat_thirst.Normal.statTarget.NormalValue = this.thirstTarget;
        }

        if (this.health != -1)
        {
            player.Stats.stat_health.NormalValue = this.health;
        }

        if (this.oxygen != -1)
        {
            player.Stats.stat_oxygen.NormalValue = this.oxygen;
        }

        if (this.rgdInventory != null)
        {
            this.rgdInventory.RestoreInventory(player.Inventory);
        }

        // A dead player is killed through a coroutine started on the player, after every other
        // value has been applied.
        if (this.dead)
        {
            player.StartCoroutine(player.PlayerScript.KillLater(2, true, true));
        }
    }

    #region ISerializable
    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);

        info.AddValue("Position", this.Position);
        info.AddValue("RotY", this.rotY);
        info.AddValue("ParentedToRaft", this.parentedToRaft);
        info.AddValue("Hunger", this.hunger);
        info.AddValue("HungerTarget", this.hungerTarget);
        info.AddValue("BonusHunger", this.bonusHunger);
        info.AddValue("BonusHungerTarget", this.bonusHungerTarget);
        info.AddValue("BonusThirst", this.bonusThirst);
        info.AddValue("BonusThirstTarget", this.bonusThirstTarget);
        info.AddValue("Thirst", this.thirst);
        info.AddValue("ThirstTarget", this.thirstTarget);
        info.AddValue("Health", this.health);
        info.AddValue("Oxygen", this.oxygen);
        info.AddValue("Dead", this.dead);
        info.AddValue("Inventory", this.rgdInventory);
        info.AddValue("ShiftCount", this.shiftCount);
        info.AddValue("RaftOffset", this.RaftOffset);
    }

    /// <summary>
    /// Entries are cast directly, so each must hold exactly the stored type; for example,
    /// ShiftCount must be a boxed int and Position a SerializableVector3.
    /// </summary>
    public RGD_Player(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry current = enumerator.Current;
            string name = current.Name;

            if (name != null)
            {
                if (name == "Position")
                {
                    this.Position = (SerializableVector3)current.Value;
                }
                else if (name == "RotY")
                {
                    this.rotY = (float)current.Value;
                }
                else if (name == "ParentedToRaft")
                {
                    this.parentedToRaft = (bool)current.Value;
                }
                else if (name == "Hunger")
                {
                    this.hunger = (float)current.Value;
                }
                else if (name == "HungerTarget")
                {
                    this.hungerTarget = (float)current.Value;
                }
                else if (name == "BonusHunger")
                {
                    this.bonusHunger = (float)current.Value;
                }
                else if (name == "BonusHungerTarget")
                {
                    this.bonusHungerTarget = (float)current.Value;
                }
                else if (name == "Thirst")
                {
                    this.thirst = (float)current.Value;
                }
                else if (name == "ThirstTarget")
                {
                    this.thirstTarget = (float)current.Value;
                }
                else if (name == "BonusThirst")
                {
                    this.bonusThirst = (float)current.Value;
                }
                else if (name == "BonusThirstTarget")
                {
                    this.bonusThirstTarget = (float)current.Value;
                }
                else if (name == "Health")
                {
                    this.health = (float)current.Value;
                }
                else if (name == "Oxygen")
                {
                    this.oxygen = (float)current.Value;
                }
                else if (name == "Dead")
                {
                    this.dead = (bool)current.Value;
                }
                else if (name == "Inventory")
                {
                    this.rgdInventory = (RGD_PlayerInventory)current.Value;
                }
                else if (name == "ShiftCount")
                {
                    this.shiftCount = (int)current.Value;
                }
                else if (name == "RaftOffset")
                {
                    this.RaftOffset = (SerializableVector3)current.Value;
                }
            }
        }
    }

    /// <summary>
    /// These markers stay for anything an older save lacks: infinite positions send restore to the
    /// fallbacks, and -1 stats are skipped.
    /// </summary>
    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        this.Position = new SerializableVector3(Vector3.positiveInfinity);
        this.RaftOffset = new SerializableVector3(Vector3.positiveInfinity);
        this.rotY = 0f;
        this.parentedToRaft = false;
        this.hunger = -1;
        this.hungerTarget = -1;
        this.bonusHunger = -1;
        this.bonusHungerTarget = -1;
        this.thirst = -1;
        this.thirstTarget = -1;
        this.bonusThirst = -1;
        this.bonusThirstTarget = -1;
        this.health = -1;
        this.oxygen = -1;
        this.dead = false;
        this.rgdInventory = null;
        // A shift count of -1 will differ from any received count, so a save without ShiftCount is
        // placed through RaftOffset or the fallbacks.
        this.shiftCount = -1;
    }
    #endregion
}
#endregion
