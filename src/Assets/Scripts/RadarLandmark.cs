/*
 * Reacts to the player at a landmark trigger. Entering completes the radio tower quest and, when
 * the game mode tracks achievements, unlocks its achievement. The light object is switched on
 * while the player stays and off when they leave. Each new entry repeats the quest and achievement
 * calls.
 */
using UnityEngine;

public class RadarLandmark : MonoBehaviour
{
    [SerializeField] private GameObject radioTowerLight;

    private void OnTriggerEnter(Collider other)
    {
        if(other.transform.tag == "Player")
        {
            QuestProgressTracker.FinishQuestRPC(QuestType.RadioTowerReached);

            if (GameModeValueManager.GetCurrentGameModeValue().achievementVariables.trackAchievments)
            {
                AchievementHandler.UnlockAchievement(AchievementType.ach_radiotower);
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.transform.tag == "Player" && radioTowerLight != null)
        {
            // Checks activeSelf first so SetActive runs only on a change, not on every physics
            // step.
            if (!radioTowerLight.activeSelf)
            {
                radioTowerLight.SetActive(true);
            }
            
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform.tag == "Player" && radioTowerLight != null)
        {
            if (radioTowerLight.activeSelf)
            {
                radioTowerLight.SetActive(false);
            }
        }
    }
}
