/*
 * Does the same as Equipment_Hat but as an armor piece: hair switches to the configured style
 * while the helmet is shown and to Full while it is hidden.
 */
using UnityEngine;

public class Equipment_Helmet : Equipment_ArmorPiece
{
    [SerializeField] private HairStyle hairStyle;

    public override void SetModelState(bool state)
    {
        base.SetModelState(state);

        if (!state)
        {
            playerNetwork.currentModel.ActivateHairStyle(HairStyle.Full, true);
        }
        else
        {
            playerNetwork.currentModel.ActivateHairStyle(hairStyle, true);
        }
    }
}
