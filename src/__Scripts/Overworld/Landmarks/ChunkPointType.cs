public enum ChunkPointType
{
    Landmark_Small,
    Landmark_FloatingRaft,
    Landmark_RadioTower,
    Landmark_Vasagatan,
    Landmark_Balboa,
    Landmark_CaravanIsland,
    Landmark_Tangaroa
}
