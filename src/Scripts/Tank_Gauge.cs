/*
 * Drives a needle for a Tank's fill level. Awake subscribes to the tank's OnTankAmountChange, and
 * each change sets a target angle from the normalized amount, which LateUpdate eases the needle
 * toward on the configured local axis. On the host, OnGaugeUpdateAction is raised only when the
 * rounded amount differs from the last rounded amount recorded here.
 */
using System;
using UnityEngine;

public class Tank_Gauge : MonoBehaviour
{
    private float fuelGaugeTargetAngle = 122f;
    public Tank connectedTank;
    public Transform fuelGaugeMeter;
    private Vector3 startAngle;
    private float fuelGaugeCurrentAngle;
    [SerializeField]
    private float pointerMaxAngle;
    [SerializeField]
    private float pointerMinAngle = 270f;
    [SerializeField]
    private Axis rotationAxis = Axis.Z;
    [SerializeField]
    private int previouslySentFuelGaugeValue;

    public Action OnGaugeUpdateAction;

    private void OnValidate()
    {
        if (connectedTank == null)
        {
            connectedTank = GetComponentInChildren<Tank>();
        }
    }

    private void Awake()
    {
        // Keeps the needle's other two local angles so only the chosen axis is changed.
        startAngle = fuelGaugeMeter.localEulerAngles;
        fuelGaugeCurrentAngle = pointerMinAngle;
        fuelGaugeTargetAngle = fuelGaugeCurrentAngle;

        // Needs connectedTank set before Awake, either in the inspector or through OnValidate.
        connectedTank.OnTankAmountChange += UpdateFuelGauge;
    }

    private void LateUpdate()
    {
        LerpGauge();
    }

    private void LerpGauge()
    {
        if (fuelGaugeMeter == null)
        {
            return;
        }

        // Each frame moves a Time.deltaTime * 3 fraction of the remaining gap and stops once
        // within 0.1 degrees, without snapping to the exact target.
        if (Mathf.Abs(fuelGaugeCurrentAngle - fuelGaugeTargetAngle) > 0.1f)
        {
            fuelGaugeCurrentAngle = Mathf.Lerp(fuelGaugeCurrentAngle, fuelGaugeTargetAngle, Time.deltaTime * 3);

            switch (rotationAxis)
            {
                case Axis.X:
                    fuelGaugeMeter.localEulerAngles = new Vector3(fuelGaugeCurrentAngle, startAngle.y, startAngle.z);
                    break;
                case Axis.Y:
                    fuelGaugeMeter.localEulerAngles = new Vector3(startAngle.x, fuelGaugeCurrentAngle, startAngle.z);
                    break;
                case Axis.Z:
                    fuelGaugeMeter.localEulerAngles = new Vector3(startAngle.x, startAngle.y, fuelGaugeCurrentAngle);
                    break;
            }
        }
    }

    private void UpdateFuelGauge()
    {
        // NormalizedTankAmount is already clamped to 0..1.
        SetGaugeTargetAngle(connectedTank.NormalizedTankAmount);

        if (IsCurrentGaugeValueDifferentFromPreviousSentValue(connectedTank.CurrentTankAmount))
        {
            // The rounded value is recorded on every peer, but only the host raises the action.
            previouslySentFuelGaugeValue = (int)Math.Round(connectedTank.CurrentTankAmount, 0);
            if (Dravelin_Network.IsHost)
            {
                if (OnGaugeUpdateAction != null)
                {
                    OnGaugeUpdateAction();
                }
            }
        }
    }

    /// <summary>
    /// Math.Round rounds halves to the even number, so 2.5 becomes 2 and 3.5 becomes 4. With 12
    /// recorded, an amount of 12.4 counts as unchanged and 12.6 as changed.
    /// </summary>
    public bool IsCurrentGaugeValueDifferentFromPreviousSentValue(float currentGaugeValue)
    {
        //compare against this value to decide to send tankupdate msg or not (local or host)
        int floorValue = (int)Math.Round(currentGaugeValue, 0);
        if (previouslySentFuelGaugeValue != floorValue)
        {
            return true;
        }

        return false;
    }

    public void SetGaugeTargetAngle(float toValue)
    {
        // Passes the 0..1 range and the minimum and maximum pointer angles to Helper.MapValue to
        // get the needle's target angle.
        fuelGaugeTargetAngle = Helper.MapValue(0, 1, toValue, pointerMinAngle, pointerMaxAngle);
    }
}
