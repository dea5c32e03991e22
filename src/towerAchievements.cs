using UnityEngine;

public class towerAchievements : MonoBehaviour
{
	public int towerCount;

    // Use this for initialization
    void Start()
    {   
    }

    /// <summary>
    /// Every call counts one tower and asks the score manager to check the build achievement.
    /// </summary>
    public void AddTower()
    {
        towerCount++;
		GameGlobals.ScoreManager.SetBuildTwentyFive();
    }

    // Update is called once per frame
    void Update()
    {		
    }
}
