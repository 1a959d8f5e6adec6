using UnityEngine;

public class TreasurePointDirt : MonoBehaviour
{
    [SerializeField] private float lifetimeAfterRemoval = 60f;

    public void MarkAsRemoved()
    {
        Destroy(gameObject, lifetimeAfterRemoval);
    }
}
