using UnityEngine;

public class JumpOutOfWaterChecker : MonoBehaviour
{
    /// <summary>
    /// Both fields hold the last edge collider seen inside the trigger; edge stays null while none
    /// is near.
    /// </summary>
    public bool isCloseToEdge;
    public LayerMask edgeMask;
    public GameObject edge;

    private void OnTriggerStay(Collider other)
    {
        // The shift binds tighter than &, so this tests the collider's layer bit in the mask; a
        // collider on layer 4 gives 1 << 4 = 16, and the test passes when the mask includes 16.
        if((1 << other.transform.gameObject.layer & edgeMask)!= 0)
        {
            isCloseToEdge = true;
            edge = other.gameObject;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if ((1 << other.transform.gameObject.layer & edgeMask) != 0)
        {
            // Leaving any edge collider clears the flag even if another edge is still inside; the
            // next OnTriggerStay from that other collider sets it again.
            isCloseToEdge = false;
            edge = null;
        }
    }
}
