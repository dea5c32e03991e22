/*
 * Runs the hero card upgrade panel for five heroes, numbered 0 to 4. SetCardPic draws one hero's
 * card: current damage and health, the gain one more level would add, owned and needed cards, and
 * a description. Through SetUpgradeButtonCardText it also records that hero and sets the button to
 * its upgrade or not-enough-cards state. UpgradeHeroCard acts on the recorded hero: it rechecks
 * the cards, runs the hero's Fillbar calls, raises that hero's static event, redraws the card,
 * refreshes outfits and shows a popup, and it calls Save in every case. Levels and card counts are
 * read from mySave.save, and level multipliers from CardLevelTransfer.instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardUpgradeButton : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run; other code reaches the panel through it.
    /// </summary>
    public static CardUpgradeButton instance;
    [SerializeField]
    Outfits outfits;
    [SerializeField]
    HeroLocaManager locaManager;
    [SerializeField]
    Text DMGText;
    [SerializeField]
    Text HealthText;
    [SerializeField]
    Text ArmorText;
    [SerializeField]
    Text ATKSpeedText;
    [SerializeField]
    Text UpdateDMGText;
    [SerializeField]
    Text UpdateHealthText;
    [SerializeField]
    Text buttonText;
    [SerializeField]
    Text upgradeText;
    [SerializeField]
    Text cardsNeededText;
    [SerializeField]
    Text notEnoughCardsText;
    [SerializeField]
    Image creditImage;

    /// <summary>
    /// One Fillbar per hero. SetUpgradeButtonCardText reads its UpgradeCosts for the button label,
    /// and UpgradeHeroCard calls it to level the hero.
    /// </summary>
    [SerializeField]
    Fillbar scarlettFillbar;
    [SerializeField]
    Fillbar ragnarFillbar;
    [SerializeField]
    Fillbar alariFillbar;
    [SerializeField]
    Fillbar xterminateFillbar;
    [SerializeField]
    Fillbar larryFillbar;

    /// <summary>
    /// Per-hero base stats in card index order, matching the SetCardPic cases. dmg and health are
    /// level-1 values scaled by the multipliers; armor and atkSpeed are shown unchanged at every
    /// level.
    /// </summary>
    int[] dmg = { 20, 25, 28, 30, 35};
    int[] health = { 220, 280, 180, 260, 260 };
    int[] armor = { 20, 40, 30, 30, 0};
    int[] atkSpeed = { 1, 1, 1, 1, 1 };

    [SerializeField]
    Image CardImage;
    [SerializeField]
    Sprite[] CardSprites;
    [SerializeField]
    Sprite normalSprite;
    [SerializeField]
    Sprite upgradeSprite;
    [SerializeField]
    Image shield;
    [SerializeField]
    Sprite armorSprite;
    [SerializeField]
    Sprite voidSprite;
    [SerializeField]
    Text heroDescription;
    [SerializeField]
    string scarlettDescription;
    [SerializeField]
    string ragnarDescription;
    [SerializeField]
    string alariDescription;
    [SerializeField]
    string xterminateDescription;
    [SerializeField]
    string larryDescription;

    /// <summary>
    /// The events are static, so listeners subscribe on the class without a reference to the panel.
    /// UpgradeHeroCard raises each one only after its hero passes the card check and the Fillbar
    /// calls have run.
    /// </summary>
    public delegate void ScarletClickedAction();
    public static event ScarletClickedAction ScarletUpgraded;

    public delegate void RagnarClickedAction();
    public static event RagnarClickedAction RagnarUpgraded;

    public delegate void AlariClickedAction();
    public static event AlariClickedAction AlariUpgraded;

    public delegate void XterminateClickedAction();
    public static event XterminateClickedAction XterminateUpgraded;

    public delegate void LarryClickedAction();
    public static event LarryClickedAction LarryUpgraded;

    /// <summary>
    /// Hero shown on the card. Only SetUpgradeButtonCardText writes it and UpgradeHeroCard reads
    /// it, so a card must be drawn with SetCardPic before an upgrade click acts on the intended
    /// hero.
    /// </summary>
    private HeroName currentType;

    #region Singleton
    /// <summary>
    /// Keeps the first copy. Any later one destroys its whole GameObject, not just this component,
    /// so anything else on that object goes too.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
    #endregion

    /// <summary>
    /// When no label is wired in the inspector, the Text on the first child is used, so the object
    /// must then have at least one child.
    /// </summary>
    void Start()
    {
        if (buttonText == null)
        {
            buttonText = transform.GetChild(0).GetComponent<Text>();
        }
    }

    /// <summary>
    /// i selects both the sprite and the hero. The sprite is set before the switch, so CardSprites
    /// needs at least i+1 entries, and an index outside 0 to 4 changes only the sprite and leaves
    /// every text as it was.
    /// </summary>
    public void SetCardPic(int i)
    {
        CardImage.sprite = CardSprites[i];
        
        switch (i)
        {
            case 0:
                // Called first so that currentType and the button state match this hero before the
                // stats are written.
                SetUpgradeButtonCardText(HeroName.Scarlett);
                // Current damage comes from the GetDamageStats loop, and the '+' text is the next
                // level minus the current one. With a DamageMultiplier of 1.1 at level 2, 20
                // becomes 22; level 3 gives 24 (24.2 rounded), so the card shows 22 and +2.
                DMGText.text = GetDamageStats(dmg[0], CardLevelTransfer.instance, mySave.save.ScarlettLevel).ToString();
                UpdateDMGText.text = "+" + (GetDamageStats(dmg[0], CardLevelTransfer.instance, mySave.save.ScarlettLevel +1) - GetDamageStats(dmg[0], CardLevelTransfer.instance, mySave.save.ScarlettLevel)).ToString();
                HealthText.text = GetHealthStats(health[0], CardLevelTransfer.instance, mySave.save.ScarlettLevel).ToString();
                UpdateHealthText.text = "+" + (GetHealthStats(health[0], CardLevelTransfer.instance, mySave.save.ScarlettLevel + 1) - GetHealthStats(health[0], CardLevelTransfer.instance, mySave.save.ScarlettLevel)).ToString();
                // Armor and attack speed are not level-scaled, so the table values are shown
                // directly.
                ArmorText.text = armor[0].ToString();
                ATKSpeedText.text = atkSpeed[0].ToString();
                cardsNeededText.text = mySave.save.ScarlettCardsOwned.ToString()+"/"+ mySave.save.ScarlettCardsNeeded.ToString();
                shield.sprite = armorSprite;
                heroDescription.text = scarlettDescription;
                break;
            case 1:
                SetUpgradeButtonCardText(HeroName.Ragnar);
                DMGText.text = GetDamageStats(dmg[1], CardLevelTransfer.instance, mySave.save.RagnarLevel).ToString();
                UpdateDMGText.text = "+" + (GetDamageStats(dmg[1], CardLevelTransfer.instance, mySave.save.RagnarLevel + 1) - GetDamageStats(dmg[1], CardLevelTransfer.instance, mySave.save.RagnarLevel)).ToString();
                HealthText.text = GetHealthStats(health[1], CardLevelTransfer.instance, mySave.save.RagnarLevel).ToString();
                UpdateHealthText.text = "+" + (GetHealthStats(health[1], CardLevelTransfer.instance, mySave.save.RagnarLevel + 1) - GetHealthStats(health[1], CardLevelTransfer.instance, mySave.save.RagnarLevel)).ToString();
                ArmorText.text = armor[1].ToString();
                ATKSpeedText.text = atkSpeed[1].ToString();
                cardsNeededText.text = mySave.save.RagnarCardsOwned.ToString() + "/" + mySave.save.RagnarCardsNeeded.ToString();
                shield.sprite = armorSprite;
                heroDescription.text = ragnarDescription;
                break;
            case 2:
                SetUpgradeButtonCardText(HeroName.Alari);
                DMGText.text = GetDamageStats(dmg[2], CardLevelTransfer.instance, mySave.save.AlariLevel).ToString();
                UpdateDMGText.text = "+" + (GetDamageStats(dmg[2], CardLevelTransfer.instance, mySave.save.AlariLevel + 1) - GetDamageStats(dmg[2], CardLevelTransfer.instance, mySave.save.AlariLevel)).ToString();
                HealthText.text = GetHealthStats(health[2], CardLevelTransfer.instance, mySave.save.AlariLevel).ToString();
                UpdateHealthText.text = "+" + (GetHealthStats(health[2], CardLevelTransfer.instance, mySave.save.AlariLevel + 1) - GetHealthStats(health[2], CardLevelTransfer.instance, mySave.save.AlariLevel)).ToString();
                ArmorText.text = armor[2].ToString();
                ATKSpeedText.text = atkSpeed[2].ToString();
                cardsNeededText.text = mySave.save.AlariCardsOwned.ToString() + "/" + mySave.save.AlariCardsNeeded.ToString();
                // Card 2 is the only case that puts voidSprite in the shield slot; every other
                // case shows armorSprite.
                shield.sprite = voidSprite;
                heroDescription.text = alariDescription;
                break;
            case 3:
                SetUpgradeButtonCardText(HeroName.XTerminate);
                DMGText.text = GetDamageStats(dmg[3], CardLevelTransfer.instance, mySave.save.XterminateLevel).ToString();
                UpdateDMGText.text = "+" + (GetDamageStats(dmg[3], CardLevelTransfer.instance, mySave.save.XterminateLevel + 1) - GetDamageStats(dmg[3], CardLevelTransfer.instance, mySave.save.XterminateLevel)).ToString();
                HealthText.text = GetHealthStats(health[3], CardLevelTransfer.instance, mySave.save.XterminateLevel).ToString();
                UpdateHealthText.text = "+" + (GetHealthStats(health[3], CardLevelTransfer.instance, mySave.save.XterminateLevel + 1) - GetHealthStats(health[3], CardLevelTransfer.instance, mySave.save.XterminateLevel)).ToString();
                ArmorText.text = armor[3].ToString();
                ATKSpeedText.text = atkSpeed[3].ToString();
                cardsNeededText.text = mySave.save.XterminateCardsOwned.ToString() + "/" + mySave.save.XterminateCardsNeeded.ToString();
                shield.sprite = armorSprite;
                heroDescription.text = xterminateDescription;
                break;
            case 4:
                SetUpgradeButtonCardText(HeroName.Larry);
                DMGText.text = GetDamageStats(dmg[4], CardLevelTransfer.instance, mySave.save.LarryLevel).ToString();
                UpdateDMGText.text = "+" + (GetDamageStats(dmg[4], CardLevelTransfer.instance, mySave.save.LarryLevel + 1) - GetDamageStats(dmg[4], CardLevelTransfer.instance, mySave.save.LarryLevel)).ToString();
                HealthText.text = GetHealthStats(health[4], CardLevelTransfer.instance, mySave.save.LarryLevel).ToString();
                UpdateHealthText.text = "+" + (GetHealthStats(health[4], CardLevelTransfer.instance, mySave.save.LarryLevel + 1) - GetHealthStats(health[4], CardLevelTransfer.instance, mySave.save.LarryLevel)).ToString();
                ArmorText.text = armor[4].ToString();
                ATKSpeedText.text = atkSpeed[4].ToString();
                cardsNeededText.text = mySave.save.LarryCardsOwned.ToString() + "/" + mySave.save.LarryCardsNeeded.ToString();
                shield.sprite = armorSprite;
                heroDescription.text = larryDescription;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Acts on currentType, not on a passed hero. The owned &gt;= needed check repeats the one that
    /// enabled the button, so a click with too few cards changes nothing but the counter text, and
    /// the save is still written.
    /// </summary>
    public void UpgradeHeroCard()
    {
        switch (currentType)
        {
            case HeroName.Scarlett:
                if (mySave.save.ScarlettCardsOwned >= mySave.save.ScarlettCardsNeeded)
                {
                    // The SetCardPic redraw after these calls reads levels and card counts back
                    // from mySave.save, so it shows whatever the Fillbar calls left there. Its
                    // SetUpgradeButtonCardText call may switch the button back to the
                    // not-enough-cards state.
                    scarlettFillbar.LevelingUpScarlett();
                    scarlettFillbar.GetCardStats();
                    ScarletUpgraded();
                    SetCardPic(0);
                    outfits.ScarletSkins();
                    // Popup numbers run 1 to 5, one above the card index passed to SetCardPic in
                    // the same case.
                    locaManager.SetPopup(1);
                }
                break;
            case HeroName.Ragnar:
                if (mySave.save.RagnarCardsOwned >= mySave.save.RagnarCardsNeeded)
                {
                    ragnarFillbar.LevelingUpRagnar();
                    ragnarFillbar.GetCardStats();
                    RagnarUpgraded();
                    SetCardPic(1);
                    outfits.RagnarSkins();
                    locaManager.SetPopup(2);
                }
                break;
            case HeroName.Alari:
                if (mySave.save.AlariCardsOwned >= mySave.save.AlariCardsNeeded)
                {
                    alariFillbar.LevelingUpAlari();
                    alariFillbar.GetCardStats();
                    AlariUpgraded();
                    SetCardPic(2);
                    outfits.AlariSkins();
                    locaManager.SetPopup(3);
                }
                break;
            case HeroName.XTerminate:
                if (mySave.save.XterminateCardsOwned >= mySave.save.XterminateCardsNeeded)
                {
                    xterminateFillbar.LevelingUpXterminate();
                    xterminateFillbar.GetCardStats();
                    XterminateUpgraded();
                    SetCardPic(3);
                    outfits.XterminateSkins();
                    locaManager.SetPopup(4);
                }
                break;
            case HeroName.Larry:
                if (mySave.save.LarryCardsOwned >= mySave.save.LarryCardsNeeded)
                {
                    larryFillbar.LevelingUpLarry();
                    larryFillbar.GetCardStats();
                    LarryUpgraded();
                    SetCardPic(4);
                    outfits.LarrySkins();
                    locaManager.SetPopup(5);
                }
                break;
        }
        // Runs whether or not an upgrade happened; after an upgrade it repeats the counter that
        // SetCardPic already wrote.
        SetCardText(currentType);
        mySave.save.Save();
    }

    /// <summary>
    /// Records the hero, then compares owned against needed cards, where equal counts are enough.
    /// Enough shows the button image, credit icon, labels and '+' gain texts, enables the Button
    /// component so it takes clicks, and gives the stat backgrounds upgradeSprite. Too few hides
    /// all of these, disables clicks, shows the not-enough-cards text and restores normalSprite.
    /// </summary>
    public void SetUpgradeButtonCardText(HeroName type)
    {
        currentType = type;
        if (GetHeroCardsOwned(currentType) >= GetHeroCardsNeeded(currentType))
        {
            GetComponent<Image>().enabled = true;
            GetComponent<Button>().enabled = true;
            notEnoughCardsText.enabled = false;
            creditImage.enabled = true;
            upgradeText.enabled = true;
            buttonText.enabled = true;
            // The background sprite is set on the parent of DMGText and HealthText, so each must
            // sit under an object that has an Image.
            DMGText.transform.parent.GetComponent<Image>().sprite = upgradeSprite;
            HealthText.transform.parent.GetComponent<Image>().sprite = upgradeSprite;
            UpdateDMGText.gameObject.SetActive(true);
            UpdateHealthText.gameObject.SetActive(true);
            switch (type)
            {
                case HeroName.Scarlett:
                    // The label shows UpgradeCosts at index level minus one, so the level must be
                    // at least 1 and no more than the array length; level 1 shows UpgradeCosts[0].
                    buttonText.text = scarlettFillbar.UpgradeCosts[mySave.save.ScarlettLevel-1].ToString();
                    break;
                case HeroName.Ragnar:
                    buttonText.text = ragnarFillbar.UpgradeCosts[mySave.save.RagnarLevel-1].ToString();
                    break;
                case HeroName.Alari:
                    buttonText.text = alariFillbar.UpgradeCosts[mySave.save.AlariLevel-1].ToString();
                    break;
                case HeroName.XTerminate:
                    buttonText.text = xterminateFillbar.UpgradeCosts[mySave.save.XterminateLevel-1].ToString();
                    break;
                case HeroName.Larry:
                    buttonText.text = larryFillbar.UpgradeCosts[mySave.save.LarryLevel-1].ToString();
                    break;
                default:
                    break;
            }
        }
        else
        {
            GetComponent<Image>().enabled = false;
            GetComponent<Button>().enabled = false;
            notEnoughCardsText.enabled = true;
            creditImage.enabled = false;
            upgradeText.enabled = false;
            buttonText.enabled = false;
            DMGText.transform.parent.GetComponent<Image>().sprite = normalSprite;
            HealthText.transform.parent.GetComponent<Image>().sprite = normalSprite;
            UpdateDMGText.gameObject.SetActive(false);
            UpdateHealthText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rewrites only the owned/needed counter, e.g. 3 owned of 10 gives "3/10". Stats and button
    /// state stay as they are, and a hero outside the switch leaves the text unchanged.
    /// </summary>
    public void SetCardText(HeroName name)
    {
        switch (name)
        {
            case HeroName.Scarlett:
                
                cardsNeededText.text = mySave.save.ScarlettCardsOwned.ToString()+ "/"+ mySave.save.ScarlettCardsNeeded.ToString();
                break;
            case HeroName.Ragnar:
               
                cardsNeededText.text = mySave.save.RagnarCardsOwned.ToString() + "/" + mySave.save.RagnarCardsNeeded.ToString();
                break;
            case HeroName.Alari:
               
                cardsNeededText.text = mySave.save.AlariCardsOwned.ToString() + "/" + mySave.save.AlariCardsNeeded.ToString();
                break;
            case HeroName.XTerminate:
               
                cardsNeededText.text = mySave.save.XterminateCardsOwned.ToString() + "/" + mySave.save.XterminateCardsNeeded.ToString();
                break;
            case HeroName.Larry:
                cardsNeededText.text = mySave.save.LarryCardsOwned.ToString() + "/" + mySave.save.LarryCardsNeeded.ToString();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Gives 0 for a hero outside the switch, as GetHeroCardsNeeded does. With both at 0,
    /// SetUpgradeButtonCardText sees 0 &gt;= 0 and shows the upgrade state while leaving the cost
    /// label as it was.
    /// </summary>
    int GetHeroCardsOwned(HeroName name)
    {
        int cards=0;
        switch (name)
        {
            case HeroName.Scarlett:
                cards = mySave.save.ScarlettCardsOwned;
                break;
            case HeroName.Ragnar:
                cards = mySave.save.RagnarCardsOwned;
                break;
            case HeroName.Alari:
                cards = mySave.save.AlariCardsOwned;
                break;
            case HeroName.XTerminate:
                cards = mySave.save.XterminateCardsOwned;
                break;
            case HeroName.Larry:
                cards = mySave.save.LarryCardsOwned;
                break;
            default:
                break;
        }
        return cards;
    }

    int GetHeroCardsNeeded(HeroName name)
    {
        int needed = 0;
        switch (name)
        {
            case HeroName.Scarlett:
                needed = mySave.save.ScarlettCardsNeeded;
                break;
            case HeroName.Ragnar:
                needed = mySave.save.RagnarCardsNeeded;
                break;
            case HeroName.Alari:
                needed = mySave.save.AlariCardsNeeded;
                break;
            case HeroName.XTerminate:
                needed = mySave.save.XterminateCardsNeeded;
                break;
            case HeroName.Larry:
                needed = mySave.save.LarryCardsNeeded;
                break;
            default:
                break;
        }
        return needed;
    }

    /// <summary>
    /// Applies DamageMultiplier level minus one times and rounds after every step, so rounding
    /// compounds. Base 28 at 1.2 gives 34 at level 2 (33.6) and 41 at level 3 (40.8), while a
    /// single rounding of 28 × 1.44 would give 40. Level 1 or below returns the base unchanged, and
    /// CLT is only read inside the loop.
    /// </summary>
    public int GetDamageStats(int damage, CardLevelTransfer CLT, int level)
    {
        for(int i=1; i<level; i++)
        {
            damage = Mathf.RoundToInt(damage * CLT.DamageMultiplier);
        }

        return damage;
    }

    /// <summary>
    /// Same stepwise rounding, using HealthMultiplier: base 220 at 1.1 gives 242 at level 2 and 266
    /// at level 3 (266.2 rounded).
    /// </summary>
    public int GetHealthStats(int health, CardLevelTransfer CLT, int level)
    {
        for (int i = 1; i < level; i++)
        {
            health = Mathf.RoundToInt(health * CLT.HealthMultiplier);
        }

        return health;
    }
}
