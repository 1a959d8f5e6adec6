/*
 * A network message that carries a text object's new string together with the base's type,
 * behaviour and object index. One constructor reads the text and the index from a
 * TextWriterObject; the other takes both directly.
 */
using System;
using UnityEngine;

[Serializable]
public class Message_OnEditText : Message_NetworkBehaviour_ID
{
    public string newText;

    public Message_OnEditText(Messages p_type, MonoBehaviour_Network p_behavior, TextWriterObject p_textWriter) : base(p_type, p_behavior, p_textWriter.ObjectIndex)
    {
        newText = p_textWriter.GetText();
    }
    public Message_OnEditText(Messages p_type, MonoBehaviour_Network p_behavior, string p_text, uint p_objectIndex) : base(p_type, p_behavior, p_objectIndex)
    {
        this.newText = p_text;
    }
}
