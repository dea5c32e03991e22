/*
 * Calls CallCard on the LootCard component of the same object, then hides all of its direct
 * children.
 */
using UnityEngine;

public class MainMenuChestRewardGiver : MonoBehaviour
{
	public void GiveReward()
	{
		GetComponent<LootCard>().CallCard();
		foreach (Transform item in base.transform)
		{
			item.gameObject.SetActive(false);
		}
	}
}
