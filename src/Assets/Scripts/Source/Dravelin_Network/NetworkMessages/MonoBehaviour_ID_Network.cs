/*
 * Base for networked components that collect outgoing messages: subclasses queue them through
 * AddMessage, MessagesStack exposes the queue, and Clean empties it; the serialize and Deserialize
 * methods are empty hooks for subclasses.
 */
using Steamworks;
using System.Collections.Generic;

public class MonoBehaviour_ID_Network : MonoBehaviour_ID
{
    private List<Message> messages = new List<Message>();

    public virtual void Clean()
    {
        MessagesStack.Clear();
    }

    protected void AddMessage(Message_NetworkBehaviour msg)
    {
        if (msg != null)
            MessagesStack.Add(msg);
    }

    protected void AddMessage(List<Message_NetworkBehaviour> msgs)
    {
        // Lists for which ContainsItems is false are skipped.
        if (msgs.ContainsItems())
            MessagesStack.AddRange(msgs);
    }

    public List<Message> MessagesStack { get { return messages; } }

    public virtual void Serialize_Create() { }

    public virtual void Serialize_CreateFromIDManager(List<Message_NetworkBehaviour> msgs) { }

    public virtual bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        return false;
    }
}
