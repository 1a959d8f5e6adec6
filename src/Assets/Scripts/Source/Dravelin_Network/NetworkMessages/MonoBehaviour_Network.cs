/*
 * Tracks, with two counters, whether a networked component has changes waiting to be sent, plus a
 * killed flag.
 */
using Steamworks;

public class MonoBehaviour_Network : MonoBehaviour_ID_Network
{
    private uint behaviourIndex;
    private uint currentSendIndex = 0;
    private uint lastSentIndex = 0;
    private bool dead = false;

    public uint BehaviourIndex { get { return behaviourIndex; } set { behaviourIndex = value; } }

    /// <summary>
    /// Repeated calls leave the same value: with lastSentIndex 3, each SetDirty sets
    /// currentSendIndex to 4, and Clean then makes both 4.
    /// </summary>
    public void SetDirty()
    {
        currentSendIndex = lastSentIndex + 1;
    }

    public bool IsDirty { get { return currentSendIndex != lastSentIndex; } }

    public override void Clean()
    {
        base.Clean();

        lastSentIndex = currentSendIndex;
    }

    public void Kill()
    {
        dead = true;
    }

    public void Revive()
    {
        dead = false;
        Clean();
    }

    public bool IsKilled { get { return dead; } }

    public virtual void Serialize_Update() { }
}
