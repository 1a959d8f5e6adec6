using UnityEngine;

public abstract class SO_Buff : ScriptableObject
{
    [SerializeField]
    private int uniqueBuffIndex;
    [SerializeField]
    private BuffType buffType;
    [SerializeField]
    private float duration = 10f;
    [SerializeField]
    private bool canStack;
    [SerializeField]
    private bool resetDurationOnSameBuffType;

    [FMODUnity.EventRef]
    public string eventRef_sound = string.Empty;

    public int UniqueBuffIndex { get { return uniqueBuffIndex; } }
    public BuffType BuffType { get { return buffType; } }
    public bool CanStack { get { return canStack; } }
    public bool ResetDurationOnSameBuffType { get { return resetDurationOnSameBuffType; } }
    public virtual float Duration { get { return duration; } }

    public abstract Buff GetPlayerBuff();

    public abstract Buff GetEnemyBuff();
}
