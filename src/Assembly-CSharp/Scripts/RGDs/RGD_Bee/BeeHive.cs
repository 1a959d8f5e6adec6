using UnityEngine;

public class BeeHive : MonoBehaviour_ID_Network
{
	[SerializeField]
	private GameObject[] honeyLevels;

	[SerializeField]
	private float timePerHoneyLevel = 300f;

	[HideInInspector]
	public int currentHoneyLevelIndex;

	private float productionTimer;

	private void Update()
	{
		if (currentHoneyLevelIndex >= honeyLevels.Length - 1)
		{
			return;
		}
		productionTimer += Time.deltaTime;
		if (productionTimer >= timePerHoneyLevel)
		{
			productionTimer = 0f;
			currentHoneyLevelIndex++;
			UpdateHoneyLevel(currentHoneyLevelIndex);
		}
	}

	public void UpdateHoneyLevel(int levelIndex)
	{
		for (int i = 0; i < honeyLevels.Length; i++)
		{
			honeyLevels[i].SetActive(i == levelIndex);
		}
	}
}
