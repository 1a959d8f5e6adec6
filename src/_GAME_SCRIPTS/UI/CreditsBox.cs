/// <summary>
/// Credits dialog that relies entirely on MenuBox's inherited open and close behaviour.
/// </summary>
public class CreditsBox : MenuBox
{

}
