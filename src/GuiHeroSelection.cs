/*
 * Lets the player pick up to two heroes from a row of toggles and shows them in two big image
 * slots, each with the hero's level from the save. Awake gives each toggle a HeroName in enum
 * order, skipping None, and wires it to HeroValueChanged. Start turns on the toggles for the two
 * saved heroes. imageIndex marks the slot the next pick fills; once both slots are full, the
 * remaining toggles stop being interactable. The play button saves the choice and loads the level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

#pragma warning disable 0649//Warning CS0649 for serialization helpers because warning doesn't detect unity inspector serialization

public class GuiHeroSelection : MonoBehaviour
{
    public NewMenuScript newMenuScript;

    [Header("Hero Toggles & References")]
    public ToggleSelectionArray heroToggles = new ToggleSelectionArray();

    [Header("Selected Hero Images")]
    [SerializeField]
    private Image[] selectedBigImage = new Image[2];

    [SerializeField]
    private HeroName[] selectedImageHero = new HeroName[2];

    [SerializeField]
    private Text[] heroLevelTextBigImage = new Text[2];

    /// <summary>
    /// Slot for the next pick. It is only ever set to 0 or 1.
    /// </summary>
    [Range(0, 1)] private short imageIndex;

    [SerializeField]
    private Sprite[] bigSprites;
    [SerializeField]
    private Sprite noSprite;

    private HeroName[] currentHeroes;

    /// <summary>
    /// Rebuilt on play with one entry per slot, None included, and handed to the game session.
    /// </summary>
    public List<HeroName> selectedHeroes = new List<HeroName>(5);

    [HideInInspector]
    public List<Toggle> selected = new List<Toggle>();
    private PointerEventData onPointerClickFakeEvent;

    [Header("Audio Clips")]
    public AudioClip scarletSelectedSound;
    public AudioClip ragnarSelectedSound;
    [HideInInspector]
    public int selection;

    private void Awake()
    {
        selectedImageHero[0] = HeroName.None;
        selectedImageHero[1] = HeroName.None;

        List<HeroName> listOfNames = new List<HeroName>();
        listOfNames.AddRange((HeroName[])Enum.GetValues(typeof(HeroName)));
        listOfNames.Remove(HeroName.None);

        for (int i = 0; i < this.heroToggles.heroTogglesInfo.Length; i++)
        {
            // A per-iteration copy, so each listener captures its own index rather than the loop
            // variable's final value.
            int toggleIndex = i;

            // listOfNames[i] throws if there are more toggles than non-None HeroName values.
            this.heroToggles.heroTogglesInfo[i].hero = listOfNames[i];
            this.heroToggles.heroTogglesInfo[i].name = listOfNames[i].ToString();
            this.heroToggles.heroTogglesInfo[i].number = i;

            this.heroToggles.heroTogglesInfo[i].toggle.onValueChanged.AddListener(delegate (bool condition) { HeroValueChanged(condition, toggleIndex); });
        }

        this.onPointerClickFakeEvent = new PointerEventData(EventSystem.current);
    }

    private void Update()
    {
        // Refreshes the level text every frame, so a level change in the save shows without
        // picking the hero again.
        if (this.selectedImageHero[0] != HeroName.None)
            this.SetBigTextLevelForSelection(0, this.selectedImageHero[0]);
        if (this.selectedImageHero[1] != HeroName.None)
            this.SetBigTextLevelForSelection(1, this.selectedImageHero[1]);
    }

    private void Start()
    {
        for (int i = 0; i < this.heroToggles.heroTogglesInfo.Length; i++)
        {
            // Setting isOn raises onValueChanged, so each saved hero goes through HeroValueChanged
            // as if clicked.
            if (this.heroToggles.heroTogglesInfo[i].hero == mySave.save.heroNameOne)
                this.heroToggles.heroTogglesInfo[i].toggle.isOn = true;
        }
        for (int i = 0; i < this.heroToggles.heroTogglesInfo.Length; i++)
        {
            if (this.heroToggles.heroTogglesInfo[i].hero == mySave.save.heroNameTwo)
                this.heroToggles.heroTogglesInfo[i].toggle.isOn = true;
        }
    }

    private void SetBigTextLevelForSelection(int textIndex, HeroName hero)
    {
        // Heroes not listed leave the text unchanged.
        switch (hero)
        {
            case HeroName.Scarlett:
                this.heroLevelTextBigImage[textIndex].text = mySave.save.ScarlettLevel.ToString();
                break;
            case HeroName.Ragnar:
                this.heroLevelTextBigImage[textIndex].text = mySave.save.RagnarLevel.ToString();
                break;
            case HeroName.Alari:
                this.heroLevelTextBigImage[textIndex].text = mySave.save.AlariLevel.ToString();
                break;
            case HeroName.XTerminate:
                this.heroLevelTextBigImage[textIndex].text = mySave.save.XterminateLevel.ToString();
                break;
            case HeroName.Larry:
                this.heroLevelTextBigImage[textIndex].text = mySave.save.LarryLevel.ToString();
                break;
        }
    }

    /// <summary>
    /// Used for Checking which hero has been selected
    /// </summary>
    public void HeroValueChanged(bool condition, int i)
    {
        // If the hero already sits in a slot, that slot is used; otherwise the current imageIndex
        // is kept.
        this.imageIndex = this.CheckHeroAlreadyActive(this.heroToggles.heroTogglesInfo[i].hero);

        if (!this.heroToggles.heroTogglesInfo[i].toggle.isOn)
        {
            this.SetSpriteInactive(this.imageIndex, this.selectedBigImage[this.imageIndex], this.bigSprites[this.imageIndex], this.heroToggles.heroTogglesInfo[i].hero);
        }
        if (condition)
        {
            this.SetSpriteActive(this.imageIndex, (short)i, this.selectedBigImage[this.imageIndex], this.bigSprites[this.imageIndex], this.heroToggles.heroTogglesInfo[i].hero, this.heroToggles.heroTogglesInfo[i].toggle);
        }
    }
    /// <summary>
    /// Sets Sprite Active and enables proper toggles
    /// </summary>
    private void SetSpriteActive(short i, short heroNumber, Image bigImages, Sprite sprites, HeroName hero, Toggle toggle)
    {
        // Example: with both slots empty and imageIndex 0, picking toggle 2 puts its hero in slot
        // 0, shows bigSprites[2] and moves imageIndex to 1. A further pick then fills slot 1 and
        // moves it back to 0. A pick into an occupied slot is refused by switching its toggle back
        // off.
        if (this.selectedImageHero[this.imageIndex] == HeroName.None)
        {
            this.SetBigTextLevelForSelection(this.imageIndex, hero);
            this.selectedImageHero[this.imageIndex] = hero;

            this.selectedBigImage[this.imageIndex].sprite = this.bigSprites[heroNumber];
            if (i == 0)
                this.imageIndex = 1;
            else if (i == 1)
                this.imageIndex = 0;
        }
        else
        {
            toggle.isOn = false;
        }

        // Called after every pick, but it only locks toggles once both slots are full.
        this.CheckToSetToggles(condition: false);
    }

    private int GetHeroIndex(HeroName hero)
    {
        int i = 0;
        // Returns the array length when no toggle holds the hero, which matches no index in the
        // loop below.
        for (i = 0; i < this.heroToggles.heroTogglesInfo.Length; i++)
        {
            if (hero == this.heroToggles.heroTogglesInfo[i].hero)
                break;
        }
        return i;
    }

    private void CheckToSetToggles(bool condition)
    {
        if (this.selectedImageHero[0] != HeroName.None && this.selectedImageHero[1] != HeroName.None)
        {
            int heroAIndex = this.GetHeroIndex(this.selectedImageHero[0]);
            int heroBIndex = this.GetHeroIndex(this.selectedImageHero[1]);

            for (int i = 0; i < this.heroToggles.heroTogglesInfo.Length; i++)
            {
                // The two chosen toggles stay interactable so they can be turned off.
                if (i != heroAIndex && i != heroBIndex)
                    this.heroToggles.heroTogglesInfo[i].toggle.interactable = condition;
            }
        }

        
    }

    /// <summary>
    /// Sets Sprite Inactive and disables proper toggles
    /// </summary>
    private void SetSpriteInactive(short i, Image bigImages, Sprite sprites, HeroName hero)
    {
        if (this.selectedImageHero[this.imageIndex] == hero)
        {
            // Unlocks before the slot is cleared, because CheckToSetToggles acts only while both
            // slots are full.
            this.CheckToSetToggles(condition: true);
            this.heroLevelTextBigImage[this.imageIndex].text = "";
            this.selectedImageHero[this.imageIndex] = HeroName.None;
            this.selectedBigImage[this.imageIndex].sprite = this.noSprite;
            // When slot 1 is freed and slot 0 is empty, the next pick goes to slot 0.
            if (i == 1 && this.selectedImageHero[0] == HeroName.None)
                this.imageIndex = 0;
        }
    }

    /// <summary>
    /// Used to find out if the Hero is already active or not
    /// </summary>
    private short CheckHeroAlreadyActive(HeroName hero)
    {
        if (this.selectedImageHero[0] == hero)
            return 0;
        else if (this.selectedImageHero[1] == hero)
            return 1;
        // Not in either slot, so the current target slot is kept.
        return imageIndex;
    }

    public void OnGuiPlayButtonClicked()
    {
        this.selectedHeroes.Clear();

        int count = 0;
        for (int i = 0; i < this.selectedImageHero.Length; i++)
        {
            if (this.selectedImageHero[i] != HeroName.None)
                count++;

            this.selectedHeroes.Add(this.selectedImageHero[i]);
        }
        // With no hero chosen, the click does nothing.
        if (count > 0)
        {
            // Example: if only slot 1 holds a hero, it moves to slot 0, so the save gets that hero
            // as heroNameOne and None as heroNameTwo.
            if (this.selectedImageHero[0] == HeroName.None && this.selectedImageHero[1] != HeroName.None)
            {
                this.selectedImageHero[0] = this.selectedImageHero[1];
                this.selectedImageHero[1] = HeroName.None;

                this.selectedHeroes[0] = this.selectedHeroes[1];
                this.selectedHeroes[1] = HeroName.None;
            }

            mySave.save.heroNameOne = this.selectedImageHero[0];
            mySave.save.heroNameTwo = this.selectedImageHero[1];

            // The session receives this same list object, so a later Clear here also empties the
            // session's list.
            GameGlobals.GameSession.selectedHeroes = this.selectedHeroes;
            mySave.save.Save();

            this.newMenuScript.LoadLevel();
        }
    }


}

/// <summary>
/// Serializable so the toggles can be assigned in the Inspector; the hidden fields are filled in
/// Awake.
/// </summary>
[Serializable]
public class ToggleSelectionArray
{
    [SerializeField]
    public HeroToggleInfo[] heroTogglesInfo = new HeroToggleInfo[5];

    [Serializable]
    public struct HeroToggleInfo
    {
        [HideInInspector]
        public string name;

        [HideInInspector]
        public HeroName hero;

        [HideInInspector]
        public int number;

        public Toggle toggle;
        
    }
}
