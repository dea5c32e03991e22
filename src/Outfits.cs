/*
 * Runs a hero outfit screen. A hero method (ScarletSkins, RagnarSkins, AlariSkins, XterminateSkins
 * or LarrySkins) loads that hero's saved level, skill icons, name, profile picture and outfit
 * sprite array into shared UI fields, and sets exactly one of five boolean flags to mark the shown
 * hero. The arrow methods then step currentIndex through heroOutfit with wrap-around and show the
 * sprite on Runway. CheckIfChosen compares the index with that hero's PlayerPrefs value and flips
 * the confirm button between an enabled "Confirm" and a disabled "Active" state.
 * OnSubmitButtonClicked stores the index in both the static MainOutfitSelection.skinIndex
 * dictionary and PlayerPrefs; while enabled, the component also refreshes the level text on
 * CardUpgradeButton upgrade events.
 */
using UnityEngine;
using UnityEngine.UI;

public class Outfits : MonoBehaviour
{
    /// <summary>
    /// Shared level label for whichever hero is shown; if it is not assigned in the inspector,
    /// Start and OnEnable look it up by the object name "HeroLevelText".
    /// </summary>
    public Text levelText;
    string levelString;
    public Text HeathText;
    public Text DamageText;
    public Text FlagText;
    public Text SpeedText;
    /// <summary>
    /// The array the arrow methods walk through; each hero method points it at that hero's own
    /// outfit array, and NoneSkins sets it to null.
    /// </summary>
    public Sprite[] heroOutfit;
    public Image profilepic;

    // profile sprites
    public Sprite scarlettSprite;
    public Sprite ragnarSprite;
    public Sprite alariSprite;
    public Sprite xterminateSprite;
    public Sprite larrySprite;

    // skill sprites and backgrounds
    public Image skillImage;
    public Image skillImage2;
    public Image skillBG;
    public Image skillBG2;
    /// <summary>
    /// The three skill backgrounds: normal once a skill is unlocked, locked below its level
    /// threshold, and upgradable at the level just before unlock when the hero owns enough cards.
    /// </summary>
    [SerializeField]
    private Sprite skillBGUpgradable;
    [SerializeField]
    private Sprite skillBGNormal;
    [SerializeField]
    private Sprite skillBGLocked;

    // sprites of skill 1
    public Sprite scarlettSkill;
    public Sprite ragnarSkill;
    public Sprite alariSkill;
    public Sprite xterminateSkill;
    public Sprite larrySkill;

    // sprites of skill 2
    public Sprite scarlettSkill2;
    public Sprite ragnarSkill2;
    public Sprite alariSkill2;
    public Sprite xterminateSkill2;
    public Sprite larrySkill2;

    public Sprite scarlettSkillLocked;
    public Sprite ragnarSkillLocked;
    public Sprite alariSkillLocked;
    public Sprite xterminateSkillLocked;
    public Sprite larrySkillLocked;
    public Sprite scarlettSkill2Locked;
    public Sprite ragnarSkill2Locked;
    public Sprite alariSkill2Locked;
    public Sprite xterminateSkill2Locked;
    public Sprite larrySkill2Locked;

    // sprites of skill 3
    public Image SkillImage3;
    public Sprite ScarlettSkill3;
    public Sprite RagnarSkill3;
    public Sprite AlariSkill3;
    public Sprite XterminateSkill3;
    public Sprite LarrySkill3;

    public Text heroName;
    public string scarlettName;
    public string ragnarName;
    public string alariName;
    public string xterminateName;
    public string larryName;

    private string scarlettIntro1 = "* Ranged Shooter!!!!";
    private string scarlettIntro2 = "* Medium Damage";
    private string scarlettIntro3 = "* Targets Ground & Air Units";

    private string ragnarIntro1 = "* Melee Fighter";
    private string ragnarIntro2 = "* Medium Damage";
    private string ragnarIntro3 = "* Targets Ground Units";

    private string alariIntro1 = "* Ranged Caster";
    private string alariIntro2 = "* Medium Void Damage";
    private string alariIntro3 = "* Targets Ground & Air Units";

    public string scarlettSkilldes = "Combat Aura: Increases Tower Range, Damage & Attack Speed.";
    public string ragnarSkilldes = "Ancestors of Lo'karr: Ragnar taps into the void and summons his mighty ancestors.";
    public string alariSkilldes = "Ice Mist: Slows all enemies by 50% for 8 seconds.";

    public Text skillDes;

    public Sprite[] scarletOutfits;
    public Sprite[] ragnarOutfits;
    public Sprite[] alariOutfits;
    public Sprite[] xterminateOutfits;
    public Sprite[] larryOutfits;

    /// <summary>
    /// Hero selection flags; each hero method sets its own flag true and the other four false.
    /// CheckIfChosen and OnSubmitButtonClicked branch on them and do nothing while all five are
    /// false.
    /// </summary>
    public bool alari;
    public bool ragnar;
    public bool scarlet;
    public bool xterminate;
    public bool larry;

    public Button right;
    public Button left;

    public Image Runway;

    /// <summary>
    /// Position in heroOutfit; the hero methods do not reset it, so it keeps its value when a
    /// different hero is shown.
    /// </summary>
    public int currentIndex;
    public MainOutfitSelection[] availableSkins;

    public GameObject heroSkinPics_Scarlett;
    public GameObject heroSkinPics_Ragnar;
    public GameObject heroSkinPics_Alari;
    public GameObject heroSkinPics_Xterminate;
    public GameObject heroSkinPics_Larry;


    public Button confirm;
    public Sprite yellow;
    public Sprite green;
    public Text buttonText;
    public Image[] heroImages;

    /// <summary>
    /// Seeds the static skinIndex dictionary with index 0 for each of the five heroes. The
    /// ContainsKey guards matter because the dictionary outlives this object, and a second Add for
    /// the same key would throw once Start runs again.
    /// </summary>
    void Start()
    {
        if (levelText == null)
        {
            levelText = GameObject.Find("HeroLevelText").GetComponent<Text>();
        }

        if (!MainOutfitSelection.skinIndex.ContainsKey(HeroName.Scarlett))
        {
            MainOutfitSelection.skinIndex.Add(HeroName.Scarlett, 0);
        }

        if (!MainOutfitSelection.skinIndex.ContainsKey(HeroName.Ragnar))
        {
            MainOutfitSelection.skinIndex.Add(HeroName.Ragnar, 0);
        }

        if (!MainOutfitSelection.skinIndex.ContainsKey(HeroName.Alari))
        {
            MainOutfitSelection.skinIndex.Add(HeroName.Alari, 0);
        }

        if (!MainOutfitSelection.skinIndex.ContainsKey(HeroName.XTerminate))
        {
            MainOutfitSelection.skinIndex.Add(HeroName.XTerminate, 0);
        }

        if (!MainOutfitSelection.skinIndex.ContainsKey(HeroName.Larry))
        {
            MainOutfitSelection.skinIndex.Add(HeroName.Larry, 0);
        }
    }

    /// <summary>
    /// Unity calls OnEnable before Start, so the levelText lookup is repeated here so the field is
    /// set before any upgrade event can reach the handlers below.
    /// </summary>
    private void OnEnable()
    {
        if (levelText == null)
        {
            levelText = GameObject.Find("HeroLevelText").GetComponent<Text>();
        }

        CardUpgradeButton.ScarletUpgraded += UpdateScarletText;
        CardUpgradeButton.RagnarUpgraded += UpdateRagnarText;
        CardUpgradeButton.AlariUpgraded += UpdateAlariText;
        CardUpgradeButton.XterminateUpgraded += UpdateXterminateText;
        CardUpgradeButton.LarryUpgraded += UpdateLarryText;
    }

    /// <summary>
    /// Removes the same five handlers added in OnEnable so the static events stop calling into a
    /// disabled or destroyed component.
    /// </summary>
    private void OnDisable()
    {
        CardUpgradeButton.ScarletUpgraded -= UpdateScarletText;
        CardUpgradeButton.RagnarUpgraded -= UpdateRagnarText;
        CardUpgradeButton.AlariUpgraded -= UpdateAlariText;
        CardUpgradeButton.XterminateUpgraded -= UpdateXterminateText;
        CardUpgradeButton.LarryUpgraded -= UpdateLarryText;
    }

    /// <summary>
    /// Each upgrade handler writes its own hero's level into the shared label, whichever hero is
    /// currently shown.
    /// </summary>
    private void UpdateScarletText()
    {
        levelText.text = mySave.save.ScarlettLevel.ToString();
    }

    private void UpdateRagnarText()
    {
        levelText.text = mySave.save.RagnarLevel.ToString();
    }

    private void UpdateAlariText()
    {
        levelText.text = mySave.save.AlariLevel.ToString();
    }

    private void UpdateXterminateText()
    {
        levelText.text = mySave.save.XterminateLevel.ToString();
    }

    private void UpdateLarryText()
    {
        levelText.text = mySave.save.LarryLevel.ToString();
    }

    //makes list of scarletsprites avilable when button is selected
    public void ScarletSkins()
    {
        levelText.text = mySave.save.ScarlettLevel.ToString();
        heroName.text = scarlettName;

        // ability 1
        if (mySave.save.ScarlettLevel >= 3)
        {
            skillImage.sprite = scarlettSkill;
            skillBG.sprite = skillBGNormal;
        }
        else
        {
            skillImage.sprite = scarlettSkillLocked;
            skillBG.sprite = skillBGLocked;
        }

        // ability 2
        if (mySave.save.ScarlettLevel >= 6)
        {
            skillImage2.sprite = scarlettSkill2;
            skillBG2.sprite = skillBGNormal;
        }
        else
        {
            skillImage2.sprite = scarlettSkill2Locked;
            skillBG2.sprite = skillBGLocked;
        }

        if (mySave.save.ScarlettLevel == 2)
        {
            if (mySave.save.ScarlettCardsOwned >= mySave.save.ScarlettCardsNeeded)
            {
                skillBG.sprite = skillBGUpgradable;
            }
        }
        if (mySave.save.ScarlettLevel == 5)
        {
            if (mySave.save.ScarlettCardsOwned >= mySave.save.ScarlettCardsNeeded)
            {
                skillBG2.sprite = skillBGUpgradable;
            }
        }

        // Skill 3 has no level gate; its sprite is set at every level.
        SkillImage3.sprite = ScarlettSkill3;
        profilepic.sprite = scarlettSprite;
        // heroOutfit is swapped to Scarlett's array here, but Runway is not redrawn until an arrow
        // method runs.
        heroOutfit = scarletOutfits;
        skillDes.text = scarlettSkilldes;
        // Only Scarlett's skin picture object is switched on; no other hero's object is switched
        // off here.
        heroSkinPics_Scarlett.SetActive(true);
        CardUpgradeButton.instance.SetUpgradeButtonCardText(HeroName.Scarlett);
        // The flags must be set before CheckIfChosen, which reads them to choose which PlayerPrefs
        // key to compare against.
        scarlet = true;
        ragnar = false;
        alari = false;
        xterminate = false;
        larry = false;
        CheckIfChosen();
    }

    // makes list of ragnarsprites avilable when button is selected
    public void RagnarSkins()
    {
        levelText.text = mySave.save.RagnarLevel.ToString();

        if (mySave.save.RagnarLevel >= 3)
        {
            skillImage.sprite = ragnarSkill;
            skillBG.sprite = skillBGNormal;
        }
        else
        {
            skillImage.sprite = ragnarSkillLocked;
            skillBG.sprite = skillBGLocked;
        }

        if (mySave.save.RagnarLevel >= 6)
        {
            skillImage2.sprite = ragnarSkill2;
            skillBG2.sprite = skillBGNormal;
        }
        else
        {
            skillImage2.sprite = ragnarSkill2Locked;
            skillBG2.sprite = skillBGLocked;
        }

        if (mySave.save.RagnarLevel == 2)
        {
            if (mySave.save.RagnarCardsOwned >= mySave.save.RagnarCardsNeeded)
            {
                skillBG.sprite = skillBGUpgradable;
            }
        }
        if (mySave.save.RagnarLevel == 5)
        {
            if (mySave.save.RagnarCardsOwned >= mySave.save.RagnarCardsNeeded)
            {
                skillBG2.sprite = skillBGUpgradable;
            }
        }

        SkillImage3.sprite = RagnarSkill3;
        heroName.text = ragnarName;
        profilepic.sprite = ragnarSprite;
        heroOutfit = ragnarOutfits;
        skillDes.text = ragnarSkilldes;
        heroSkinPics_Ragnar.SetActive(true);
        CardUpgradeButton.instance.SetUpgradeButtonCardText(HeroName.Ragnar);
        scarlet = false;
        ragnar = true;
        alari = false;
        xterminate = false;
        larry = false;
        CheckIfChosen();
    }

    // makes list of alarisprites avilable when button is selected
    public void AlariSkins()
    {
        levelText.text = mySave.save.AlariLevel.ToString();

        if (mySave.save.AlariLevel >= 3)
        {
            skillImage.sprite = alariSkill;
            skillBG.sprite = skillBGNormal;
        }
        else
        {
            skillImage.sprite = alariSkillLocked;
            skillBG.sprite = skillBGLocked;
        }

        if (mySave.save.AlariLevel >= 6)
        {
            skillImage2.sprite = alariSkill2;
            skillBG2.sprite = skillBGNormal;
        }
        else
        {
            skillImage2.sprite = alariSkill2Locked;
            skillBG2.sprite = skillBGLocked;
        }

        if (mySave.save.AlariLevel == 2)
        {
            if (mySave.save.AlariCardsOwned >= mySave.save.AlariCardsNeeded)
            {
                skillBG.sprite = skillBGUpgradable;
            }
        }
        if (mySave.save.AlariLevel == 5)
        {
            if (mySave.save.AlariCardsOwned >= mySave.save.AlariCardsNeeded)
            {
                skillBG2.sprite = skillBGUpgradable;
            }
        }

        SkillImage3.sprite = AlariSkill3;
        heroName.text = alariName;
        profilepic.sprite = alariSprite;
        heroOutfit = alariOutfits;
        skillDes.text = alariSkilldes;
        heroSkinPics_Alari.SetActive(true);
        CardUpgradeButton.instance.SetUpgradeButtonCardText(HeroName.Alari);
        scarlet = false;
        ragnar = false;
        alari = true;
        xterminate = false;
        larry = false;
        CheckIfChosen();
    }

    // makes list of xterminateSprites avilable when button is selected
    public void XterminateSkins()
    {
        levelText.text = mySave.save.XterminateLevel.ToString();

        if (mySave.save.XterminateLevel >= 3)
        {
            skillImage.sprite = xterminateSkill;
            skillBG.sprite = skillBGNormal;
        }
        else
        {
            skillImage.sprite = xterminateSkillLocked;
            skillBG.sprite = skillBGLocked;
        }

        if (mySave.save.XterminateLevel >= 6)
        {
            skillImage2.sprite = xterminateSkill2;
            skillBG2.sprite = skillBGNormal;
        }
        else
        {
            skillImage2.sprite = xterminateSkill2Locked;
            skillBG2.sprite = skillBGLocked;
        }

        if (mySave.save.XterminateLevel == 2)
        {
            if (mySave.save.XterminateCardsOwned >= mySave.save.XterminateCardsNeeded)
            {
                skillBG.sprite = skillBGUpgradable;
            }
        }
        if (mySave.save.XterminateLevel == 5)
        {
            if (mySave.save.XterminateCardsOwned >= mySave.save.XterminateCardsNeeded)
            {
                skillBG2.sprite = skillBGUpgradable;
            }
        }

        SkillImage3.sprite = XterminateSkill3;
        heroName.text = xterminateName;
        profilepic.sprite = xterminateSprite;
        heroOutfit = xterminateOutfits;
        heroSkinPics_Xterminate.SetActive(true);
        CardUpgradeButton.instance.SetUpgradeButtonCardText(HeroName.XTerminate);
        scarlet = false;
        ragnar = false;
        alari = false;
        xterminate = true;
        larry = false;
        CheckIfChosen();
    }

    //makes list of LarrySprites avilable when button is selected
    public void LarrySkins()
    {
        levelText.text = mySave.save.LarryLevel.ToString();

        if (mySave.save.LarryLevel >= 3)
        {
            skillImage.sprite = larrySkill;
            skillBG.sprite = skillBGNormal;
        }
        else
        {
            skillImage.sprite = larrySkillLocked;
            skillBG.sprite = skillBGLocked;
        }

        if (mySave.save.LarryLevel >= 6)
        {
            skillImage2.sprite = larrySkill2;
            skillBG2.sprite = skillBGNormal;
        }
        else
        {
            skillImage2.sprite = larrySkill2Locked;
            skillBG2.sprite = skillBGLocked;
        }

        if (mySave.save.LarryLevel == 2)
        {
            if (mySave.save.LarryCardsOwned >= mySave.save.LarryCardsNeeded)
            {
                skillBG.sprite = skillBGUpgradable;
            }
        }
        if (mySave.save.LarryLevel == 5)
        {
            if (mySave.save.LarryCardsOwned >= mySave.save.LarryCardsNeeded)
            {
                skillBG2.sprite = skillBGUpgradable;
            }
        }

        SkillImage3.sprite = LarrySkill3;
        heroName.text = larryName;
        profilepic.sprite = larrySprite;
        heroOutfit = larryOutfits;
        heroSkinPics_Larry.SetActive(true);
        CardUpgradeButton.instance.SetUpgradeButtonCardText(HeroName.Larry);
        scarlet = false;
        ragnar = false;
        alari = false;
        xterminate = false;
        larry = true;
        CheckIfChosen();
    }

    /// <summary>
    /// Clears the outfit list and the runway image but leaves the hero flags and currentIndex as
    /// they are. A hero method has to run again before the arrow methods, which read
    /// heroOutfit.Length.
    /// </summary>
    public void NoneSkins()
    {
        heroOutfit = null;
        Runway.sprite = null;
    }

    /// <summary>
    /// Selecting a skin commits it at once. CheckIfChosen runs after the save, so the stored index
    /// now equals currentIndex and the button switches to the yellow "Active" state. Runway is not
    /// changed here.
    /// </summary>
    public void ClickedOnSkin(int MYcurrentIndex)
    {
        currentIndex = MYcurrentIndex;
        OnSubmitButtonClicked();
        CheckIfChosen();
    }

    //when right arrow is clicked, the next sprite visible or not.
    public void OnButtonRightDown()
    {
        if (currentIndex < heroOutfit.Length - 1)
        {
            currentIndex++;
            CheckIfChosen();
            Runway.sprite = heroOutfit[currentIndex];
        }
        else
        {
            currentIndex = 0;
            CheckIfChosen();
            Runway.sprite = heroOutfit[currentIndex];
        }

    }

    //when left arrow is clicked, the previous sprite visible or not.
    public void OnButtonLeftDown()
    {
        // Index 0 wraps to the last element, for example 3 when there are 4 outfits. An index
        // above Length also jumps to the last element, while an index equal to Length decrements
        // to Length - 1.
        if (currentIndex != 0 && currentIndex <= heroOutfit.Length)
        {
            currentIndex--;
            CheckIfChosen();
            Runway.sprite = heroOutfit[currentIndex];
        }
        else
        {
            currentIndex = heroOutfit.Length - 1;
            CheckIfChosen();
            Runway.sprite = heroOutfit[currentIndex];
        }
    }

    /// <summary>
    /// State for an outfit that differs from the saved one: a green, clickable "Confirm" button.
    /// </summary>
    public void ButtonGreen()
    {
        confirm.image.sprite = green;
        buttonText.text = "Confirm";
        confirm.interactable = true;
    }

    /// <summary>
    /// State for the outfit already saved for this hero: a yellow "Active" label with the button
    /// disabled, so it cannot be re-submitted.
    /// </summary>
    public void ButtonYellow()
    {
        confirm.image.sprite = yellow;
        buttonText.text = "Active";
        confirm.interactable = false;
    }
    /// <summary>
    /// Compares currentIndex with the hero's saved index in PlayerPrefs. GetInt returns 0 for a
    /// missing key, so for a hero never saved, index 0 counts as active, which matches the 0 that
    /// Start puts in skinIndex. The blocks are independent ifs, so they rely on the hero methods
    /// keeping at most one flag true. With no flag set, the button is left unchanged.
    /// </summary>
    public void CheckIfChosen()
    {

        if (scarlet)
        {
            if (currentIndex == PlayerPrefs.GetInt("scarletStringIndex"))
            {
                ButtonYellow();
            }
            else
            {
                ButtonGreen();
            }
        }
        if (ragnar)
        {
            if (currentIndex == PlayerPrefs.GetInt("ragnarStringIndex"))
            {
                ButtonYellow();
            }
            else
            {
                ButtonGreen();
            }
        }
        if (alari)
        {
            if (currentIndex == PlayerPrefs.GetInt("alariStringIndex"))
            {
                ButtonYellow();
            }
            else
            {
                ButtonGreen();
            }
        }
        if (xterminate)
        {
            if (currentIndex == PlayerPrefs.GetInt("xterminateStringIndex"))
            {
                ButtonYellow();
            }
            else
            {
                ButtonGreen();
            }
        }
        if (larry)
        {
            if (currentIndex == PlayerPrefs.GetInt("larryStringIndex"))
            {
                ButtonYellow();
            }
            else
            {
                ButtonGreen();
            }
        }

    }

    /// <summary>
    /// Writes the index to the runtime dictionary and to PlayerPrefs for the flagged hero. These
    /// keys must match the ones CheckIfChosen reads, or the Active state will not follow the saved
    /// choice.
    /// </summary>
    public void OnSubmitButtonClicked()
    {
        if (scarlet)
        {
            // The indexer assignment adds the key if it is missing, so this line works even if
            // Start has not yet run.
            MainOutfitSelection.skinIndex[HeroName.Scarlett] = currentIndex;
            PlayerPrefs.SetInt("scarletStringIndex", currentIndex);
        }

        if (ragnar)
        {
            MainOutfitSelection.skinIndex[HeroName.Ragnar] = currentIndex;
            PlayerPrefs.SetInt("ragnarStringIndex", currentIndex);
        }

        if (alari)
        {
            MainOutfitSelection.skinIndex[HeroName.Alari] = currentIndex;
            PlayerPrefs.SetInt("alariStringIndex", currentIndex);
        }

        if (xterminate)
        {
            MainOutfitSelection.skinIndex[HeroName.XTerminate] = currentIndex;
            PlayerPrefs.SetInt("xterminateStringIndex", currentIndex);
        }

        if (larry)
        {
            MainOutfitSelection.skinIndex[HeroName.Larry] = currentIndex;
            PlayerPrefs.SetInt("larryStringIndex", currentIndex);
        }

    }

}
