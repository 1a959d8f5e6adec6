/// <summary>
/// Uses the animal sync unchanged, giving dolphins their own component type.
/// </summary>
public class AI_NetworkBehaviour_Dolphin : AI_NetworkBehaviour_Animal
{
}
