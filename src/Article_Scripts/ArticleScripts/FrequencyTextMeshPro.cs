/*
 * Fills a world-space TextMeshPro label at start with the text of the receiver frequency entry
 * that matches the configured chunk point type.
 */
using TMPro;
using UnityEngine;

public class FrequencyTextMeshPro : MonoBehaviour {

    [SerializeField] private TextMeshPro frequencyText = null;
    [SerializeField] private ChunkPointType frequencyType = ChunkPointType.Landmark_RadioTower;

    private void Start() {
        foreach (RecieverFrequency receiverFrequency in RecieverFrequency.AllFrequencies) {
            if(receiverFrequency.chunkPointType == frequencyType) {
                // There is no break, so if several entries match, the last one's text stays. If
                // nothing matches, the label keeps its previous text.
                frequencyText.text = receiverFrequency.ToString();
            }
        }
    }
}
