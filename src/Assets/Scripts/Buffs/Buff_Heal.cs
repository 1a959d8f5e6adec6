/// <summary> Heal Over Time buff </summary>
public class Buff_Heal : Buff_DOT
{
    /// <summary>
    /// Adds no behaviour; all ticking comes from Buff_DOT.
    /// </summary>
    public override void UpdateBuff(BuffUpdateResult result)
    {
        base.UpdateBuff(result);
    }
}
