using System;
using UnityEngine;

[Serializable]
public class TileBitmaskConnection
{
    public int bitmaskValue;
    public Mesh[] meshes;
    public Vector3 eulerRotation;
}
