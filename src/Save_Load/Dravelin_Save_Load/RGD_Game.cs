using System;

[Serializable]
public class RGD_Game
{
    public string worldGuid;
    public GameMode gameMode;
    public bool friendlyFire;
    public float timePlayed;
    public uint objectIndexCounter;
    public int shiftCount;
    public RGD[] behaviours;
    public RGD_Player player;
    public RGD_ResearchTableWorld researchTable;
    public RGD_NoteBook noteBook;
    public string weather;
    public SerializableVector3 raftPosition;
    public float raftRotationY;
    public RGD_RecieverFrequencies recieverFrequencies;
}
