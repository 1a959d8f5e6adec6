/*
 * Switches once-only damage areas on and off following an Intervaller's activate and deactivate
 * events. Each switch clears every area's tracked players and remembered hits, so the next active
 * period can damage everyone again.
 */
using UnityEngine;

public class DamageArea_OnOff : MonoBehaviour
{
    public DamageArea_DamageOnce[] areas;

    public Intervaller intervaller;

    public bool useWaterTimer = true;

    void Awake()
    {
        // Without an intervaller nothing is subscribed, and the areas are never toggled.
        if (intervaller == null)
        {
            Debug.Log("Intervaller Is Null, assign it", gameObject);
            return;
        }
        intervaller.OnIntervalActivate += Activate;
        intervaller.OnIntervalDeactivate += Disable;
    }

    void Activate()
    {
        SetAreasActive(true);
    }

    void Disable()
    {
        SetAreasActive(false);
    }

    void SetAreasActive(bool value)
    {
        foreach (DamageArea_DamageOnce area in areas)
        {
            area.SetAreaActive(value);
            area.ClearEntitiesFromArea();
            area.ClearAffectedEnemiesFromArea();
        }
    }
}
