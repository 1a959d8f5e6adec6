/*
 * Carry for domestic animals that offers renaming through a name tag writer while the animal is
 * carried. Drop input is ignored while the name is being edited.
 */
using Steamworks;
using UnityEngine;

public class Domestic_Carry : Carry
{
    public TrophyTextwriter nameTagWriter;

    protected override void HandleBeingCarried()
    {
        base.HandleBeingCarried();
        if (nameTagWriter != null)
        {
            nameTagWriter.DisplayRenamePrompt(true, "RenameAnimal", 1, false, "Game/RenamePet");
            nameTagWriter.CheckForInteractInput("RenameAnimal");
        }
    }

    protected override void HandleCarryInput()
    {
        if (nameTagWriter != null && nameTagWriter.GetIsBeingEdited())
        {
            return;
        }

        base.HandleCarryInput();
    }
}
