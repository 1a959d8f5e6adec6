using UnityEngine;

public class SO_TileBitmask : ScriptableObject
{
    public TileBitmaskType bitmaskType;
    public TileBitmaskConnection[] connections;

    public TileBitmaskConnection GetBitmaskConnectionFromBitmaskValue(int bitmaskValue)
    {
        return System.Array.Find(connections, connection => connection.bitmaskValue == bitmaskValue);
    }
}
