using System;

[Serializable]
public class Message_Zipline_Attach : Message_NetworkBehaviour
{
    public RGD_MeshPath rgdMeshPath;

    public Message_Zipline_Attach(Messages type, MonoBehaviour_Network behaviour, RGD_MeshPath rgdMeshPath) : base(type, behaviour)
    {
        this.rgdMeshPath = rgdMeshPath;
    }
}
