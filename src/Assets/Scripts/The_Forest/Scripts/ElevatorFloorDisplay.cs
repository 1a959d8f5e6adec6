using TMPro;
using UnityEngine;

public class ElevatorFloorDisplay : MonoBehaviour {

    private TextMeshPro display;

    public void SetFloorIndex(int floorIndex) {
        // To not rely on proper floor indexing, like the "Display" object being active,
        // we check if we did not get the display. Less efficient like this
        if (display == null) {
            display = GetComponent<TextMeshPro>();
        }

        // Shows the number exactly as given. Elevator passes display floor numbers here, which can
        // differ from array indices.
        display.text = floorIndex.ToString();
    }
}
