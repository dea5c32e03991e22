/*
 * Shows one group of tutorial tips per wave, but only on difficulty One levels. For any other
 * difficulty, Start removes this component. On each frame, Update reads the current wave number.
 * For waves 0 to 7, it activates the tip object at that index and hides the rest. Other wave
 * numbers leave the tips as they are.
 */
using UnityEngine;

public class LevelOne_Tutorial_Manager : MonoBehaviour {

	[SerializeField]
	GameObject[] Tips;
	/// <summary>
	/// Holds the last wave number that Update's switch handled.
	/// </summary>
	private int currentCase;

	void Start () {
		if(GameGlobals.GameSession.selectedLevelDifficulty != PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.One)
		{
			// Only this component is removed, so the tip objects keep whatever active state they
			// already have.
			Destroy(this);
		}
	}

	void Update () {
		switch (GameController.instance.waves.currentWaveNumber)
		{
			case 0:	
				ActivateOneTipGroup(GameController.instance.waves.currentWaveNumber);
				
				currentCase = GameController.instance.waves.currentWaveNumber;

				break;
			case 1:	
				ActivateOneTipGroup(GameController.instance.waves.currentWaveNumber);
				currentCase = GameController.instance.waves.currentWaveNumber;
				break;
			case 2:	
				ActivateOneTipGroup(GameController.instance.waves.currentWaveNumber);
				currentCase = GameController.instance.waves.currentWaveNumber;
				break;
			case 3:	
				ActivateOneTipGroup(GameController.instance.waves.currentWaveNumber);
				currentCase = GameController.instance.waves.currentWaveNumber;
				break;
			case 4:	
				ActivateOneTipGroup(GameController.instance.waves.currentWaveNumber);
				currentCase = GameController.instance.waves.currentWaveNumber;
				break;
			case 5:	
				ActivateOneTipGroup(GameController.instance.waves.currentWaveNumber);
				currentCase = GameController.instance.waves.currentWaveNumber;
				break;
			case 6:	
				ActivateOneTipGroup(GameController.instance.waves.currentWaveNumber);
				currentCase = GameController.instance.waves.currentWaveNumber;
				break;
			case 7:	
				ActivateOneTipGroup(GameController.instance.waves.currentWaveNumber);
				currentCase = GameController.instance.waves.currentWaveNumber;
				break;
			default: 
				break;
		}
	}
	void ActivateOneTipGroup(int i)
	{
		// With five tips and wave 3, tip 3 is shown and tips 0, 1, 2 and 4 are hidden. A wave
		// number past the end of the array hides every tip.
		for (int j = 0; j < Tips.Length; j++) {
			if(j == i)
			{
				Tips[j].SetActive(true);
			}else
				Tips[j].SetActive(false);
		}
	}


	}
