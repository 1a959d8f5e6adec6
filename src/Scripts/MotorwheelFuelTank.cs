/*
 * Tank subclass that, in the editor, fills in its Tank_Gauge from child objects when it is unset;
 * amount changes keep the base behavior.
 */
using UnityEngine;

public class MotorwheelFuelTank : Tank
{
    public Tank_Gauge tankGauge;

    private void OnValidate()
    {
        if (tankGauge == null)
        {
            tankGauge = GetComponentInChildren<Tank_Gauge>();
        }
    }

    protected override void LocalTankAmountChange()
    {
        base.LocalTankAmountChange();
    }
}
