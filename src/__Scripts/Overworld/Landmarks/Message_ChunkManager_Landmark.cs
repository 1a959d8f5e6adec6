using System;
using UnityEngine;

[Serializable]
public class Message_ChunkManager_Landmark : Message_NetworkBehaviour_ID
{
    public uint uniqueLandmarkIndex;
    public SerializableVector3 position;
    public float yRotation;
    public RGD_Landmark rgdLandmark;

    public Message_ChunkManager_Landmark(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, Landmark landmark) : base(type, behaviour, networkID_ObjectIndex)
    {
        uniqueLandmarkIndex = landmark.uniqueLandmarkIndex;
        position = new SerializableVector3(landmark.transform.position);
        yRotation = landmark.transform.eulerAngles.y;
    }
}
