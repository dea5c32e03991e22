/*
 * A menu button for one difficulty of the level currently chosen in NewMenuScript. OnEnable loads
 * the save, finds the star images and locks everything. It then reads campaign progress; if this
 * difficulty is unlocked and the level is within saved progress, the button selects itself and
 * shows its earned stars. The static activeDifficulty holds the single selected button shared by
 * all instances. Selecting writes the matching LevelDifficulty into GameGlobals.GameSession, and
 * clicking a locked button makes it flicker.
 */
using System;
using Assets.Scripts.Localization.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;

public class DifficultyDisplayButton : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance, so selecting one button can reset the sprite of the one selected
    /// before it.
    /// </summary>
    public static DifficultyDisplayButton activeDifficulty;
    public DifficultEnum myDifficulty;
    [Header("Sprites")]
    public Sprite locked;
    public Sprite unlocked;
    public Sprite selected;
    [Header("Star Sprites Active BG")]
    public Sprite starCompleteActive;
    public Sprite starIncompleteActive;
    [Header("Star Sprite InActive BG")]
    public Sprite starLocked;
    [Header("Star elements")]
    const short size = 3;
    /// <summary>
    /// Three star Images, set in the inspector or taken from child Images in OnEnable.
    /// </summary>
    public Image[] stars = new Image[size];
    public Image thisDifficultyImage;
    Button button;
    bool flicker;
    float flickerDuration = 1f;
    bool difficultyUnlocked;
    public bool DifficultyUnlocked { get { return difficultyUnlocked; } }
    [SerializeField] NewMenuScript newMenu;
    // Use this for initialization
    void OnEnable()
    {
        mySave.save.Load();
        if (mySave.save.currentInt == 0)
        {
            mySave.save.currentInt = 1;
        }
        thisDifficultyImage = GetComponent<Image>();
        button = GetComponent<Button>();
        button.onClick.AddListener(SetSelectedDifficulty);

        if (stars[0] == null || stars[1] == null || stars[2] == null)
        {
            Array.Clear(stars, 0, stars.Length);
            // GetComponentsInChildren returns this object's own Image first, so copying from index
            // 1 takes the next three. Example: [self, starA, starB, starC] gives stars = starA,
            // starB, starC. ConstrainedCopy throws if fewer than four Images are found.
            Array.ConstrainedCopy(GetComponentsInChildren<Image>(), 1, stars, 0, stars.Length);
        }

        //Set all to stars locked:
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].sprite = starLocked;
        }


        // State is reset to locked on every enable, so a button re-enabled for another level does
        // not keep an old unlock.
        flicker = false;
        difficultyUnlocked = false;
        thisDifficultyImage.sprite = locked;

        DifficultyUnlockedCheck();

        if(difficultyUnlocked == true)
        {
            CalculateStars();
        }
        
    }

    public void CalculateStars()
    {
        var currentLevelData = GameGlobals.PlayerProfile.uniqueGameData.campaignProgress.GetLevelProgressForLevel((uint)newMenu.currentLevel);
        
        switch (myDifficulty)
        {
            case DifficultEnum.Easy:
                // Expects a count of 0 to 3, because SetWonStars writes stars[0] up to
                // stars[count-1].
                SetWonStars((int)currentLevelData.difficultyOneStarCount);
                break;
            case DifficultEnum.Med:
                SetWonStars((int)currentLevelData.difficultyTwoStarCount);
                break;
            case DifficultEnum.Hard:
                SetWonStars((int)currentLevelData.difficultyThreeStarCount);
                break;
            case DifficultEnum.Tutorial:
                Debug.Log("Star Calculation for Tutorial not implemented!");
                break;
            case DifficultEnum.None:
                Debug.Log("Star Calculation for none not implemented!");
                break;
            default:
                break;
        }
    }

    void DifficultyUnlockedCheck()
    {
        var currentLevelData = GameGlobals.PlayerProfile.uniqueGameData.campaignProgress.GetLevelProgressForLevel((uint)newMenu.currentLevel);
        
        
        
        // Each check needs both the saved unlock flag and a matching myDifficulty, so only this
        // button's own flag counts. Tutorial and None never unlock.
        if(currentLevelData.difficultyThreeUnlocked == true && myDifficulty == DifficultEnum.Hard)
        {
            SetDifficultyStatus(DifficultEnum.Hard);
            return;
        }

        if(currentLevelData.difficultyTwoUnlocked == true && myDifficulty == DifficultEnum.Med)
        {
            SetDifficultyStatus(DifficultEnum.Med);
            return;
        }

        if(currentLevelData.difficultyOneUnlocked == true && myDifficulty == DifficultEnum.Easy)
        {
            SetDifficultyStatus(DifficultEnum.Easy);
            return;
        }

    }

    private void Update()
    {
        // The flicker only plays while the menu's level is not beyond the saved progress level.
        if (newMenu.currentLevel > mySave.save.currentLevel) { return; }

        //For Flickering:
        if(flicker == true)
        {
            // PingPong(Time.time * 5, 0.5) rises from 0 to 0.5 and back every 0.2 seconds, so the
            // colour swings between white and mid grey, never full black.
            thisDifficultyImage.color = Color.Lerp(Color.white, Color.black, Mathf.PingPong(Time.time * 5, 0.5f));
            flickerDuration -= Time.deltaTime;
            if(flickerDuration < 0)
            {
                thisDifficultyImage.color = Color.white;
                flicker = false;
            }
        }
    }

    void SetWonStars(int starNumber)
    {
        // Example: starNumber 2 turns stars 0 and 1 complete, and star 2 keeps the incomplete
        // sprite set earlier.
        for (int i = 0; i < starNumber; i++)
        {
            stars[i].sprite = starCompleteActive;
        }
    }

    void SetDifficultyStatus(DifficultEnum difficulty)
    {
        if(myDifficulty == difficulty)
        {
            // Callers always pass myDifficulty, so in practice this level check decides the
            // unlock: only levels up to the saved current level can be played.
            if(newMenu.currentLevel <= mySave.save.currentLevel)
            {
                difficultyUnlocked = true;
                // Every unlocked button selects itself during OnEnable, so the one enabled last
                // ends up as activeDifficulty.
                SetSelectedDifficulty();
            }
            
        }

        if(difficultyUnlocked == true)
        {
            //Set all to stars incomplete:
            for (int i = 0; i < stars.Length; i++)
            {
                // Unlocked stars start as incomplete; CalculateStars then overwrites the earned
                // ones.
                stars[i].sprite = starIncompleteActive;
            }
        }
        else
        {
            //Set all to stars locked:
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].sprite = starLocked;
            }
        }
        

    }

    public void SetSelectedDifficulty()
    {
        if(difficultyUnlocked == true)
        {
            // The previously selected button goes back to the plain unlocked sprite before this
            // one takes the selected sprite.
            if(activeDifficulty != null) { activeDifficulty.thisDifficultyImage.sprite = unlocked; }
            
            activeDifficulty = this;
            activeDifficulty.thisDifficultyImage.sprite = selected;

            ApplyDifficulty();
        }
        else
        {
            // A locked click only starts a half-second flicker; Update counts flickerDuration down
            // and restores white.
            flickerDuration = 0.5f;
            flicker = true;
        }
        
    }

    void ApplyDifficulty()
    {
        // Starts at One, so Tutorial and None also store difficulty One.
        var difficultyEnum = PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.One;
        switch (myDifficulty)
        {
            case DifficultEnum.Easy:
                difficultyEnum = PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.One;
                break;
            case DifficultEnum.Med:
                difficultyEnum = PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.Two;
                break;
            case DifficultEnum.Hard:
                difficultyEnum = PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.Three;
                break;
            case DifficultEnum.Tutorial:
                break;
            case DifficultEnum.None:
                break;
            default:
                break;
        }
        GameGlobals.GameSession.selectedLevelDifficulty = difficultyEnum;
    }
}
