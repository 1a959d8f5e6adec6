using System.Collections.Generic;

public struct AnimatorStorage
{
    public Dictionary<string, float> floats;
    public Dictionary<string, int> integers;
    public Dictionary<string, bool> bools;
}
