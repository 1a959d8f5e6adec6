using UnityEngine;

public class CarryingComponent : MonoBehaviour
{
    private Carry carriedObject;

    public Carry CarriedObject { get { return carriedObject; } set { carriedObject = value; } }
}
