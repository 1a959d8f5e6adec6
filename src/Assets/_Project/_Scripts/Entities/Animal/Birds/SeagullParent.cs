using UnityEngine;

public class SeagullParent : MonoBehaviour
{
    [SerializeField] private Interval_Float pointRadius = new Interval_Float(20f, 8f);
    [SerializeField] private Interval_Float pointHeight = new Interval_Float(20f, 12f);
    [SerializeField] private float rotationSpeed = 10f;

    private void Awake()
    {
        ComponentManager<SeagullParent>.Value = this;
    }

    private void Update()
    {
        transform.Rotate(Vector3.up, rotationSpeed * Time.deltaTime);
    }

    public Transform AddSeagullPoint()
    {
        Transform point = new GameObject("SeagullPoint").transform;
        point.SetParent(transform);
        point.localPosition = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f) * Vector3.forward * pointRadius.GetRandomValue() + Vector3.up * pointHeight.GetRandomValue();
        return point;
    }
}
