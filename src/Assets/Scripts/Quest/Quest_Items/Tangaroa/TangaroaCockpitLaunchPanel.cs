/*
 * Adds a component whose Start method does no work.
 */
using UnityEngine;

public class TangaroaCockpitLaunchPanel : MonoBehaviour
{
    void Start()
    {
        
    }
}
