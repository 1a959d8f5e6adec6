using UnityEngine;

public class Plant : MonoBehaviour
{
    public Item_Base item;

    public Cost[] yieldItems;

    [SerializeField]
    private float growTimeSeconds = 300f;

    [SerializeField]
    private float waterDurationSeconds = 120f;

    [SerializeField]
    private Transform model;

    [HideInInspector]
    public PlantationSlot slot;

    private float growTimer;

    private float waterTimer;

    public float GrowTimer
    {
        get { return growTimer; }
        set
        {
            growTimer = Mathf.Clamp(value, 0f, growTimeSeconds);
            UpdateModel();
        }
    }

    public bool IsWatered
    {
        get { return waterTimer > 0f; }
    }

    private void Start()
    {
        UpdateModel();
    }

    private void Update()
    {
        if (!IsWatered || FullyGrown())
        {
            return;
        }
        waterTimer -= Time.deltaTime;
        GrowTimer += Time.deltaTime;
    }

    public bool FullyGrown()
    {
        return growTimer >= growTimeSeconds;
    }

    public void Water()
    {
        waterTimer = waterDurationSeconds;
    }

    private void UpdateModel()
    {
        if (model != null)
        {
            model.localScale = Vector3.one * Mathf.Lerp(0.1f, 1f, growTimer / growTimeSeconds);
        }
    }
}
