using UnityEngine;

public class InteractableButton_Tank : InteractableButton
{
    [SerializeField]
    private Tank tank;

    protected override void HandleOnIsRayed()
    {
        if (tank.PlayerHandItemIsAcceptedOutput() && tank.HasEnoughFuelComparedToHandItem())
        {
            base.HandleOnIsRayed();
        }
        else
        {
            displayTextManager.HideDisplayTexts();
        }
    }
}
