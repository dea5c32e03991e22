/*
 * Runs the menu of one selected tower. It wires a click button to each icon, fills in upgrade,
 * branch, skill and sell prices, picks level-4 and skill sprites by tower type, and shows or locks
 * branches according to the current difficulty. SetReady has to run first, because it binds the
 * tower, rebuilds activeIconList and resets the menu to the basic panel. Clicks come back through
 * ClickedIcon in two steps: the first click on an icon selects it, which highlights it, previews
 * the upgrade and shows a tooltip, and a second click on the same icon sends the request to the
 * tower. While an icon stays selected, Update checks every frame whether the player can afford it
 * and swaps the highlight and price sprites to match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Localization.SimpleLocalization;

/// <summary>
/// Most inspector references are used without a null check, so these must all be assigned:
/// sellCostText, barracksRally, towerDescriptionBox, the point images, and the level-4 and skill
/// UpgradeIcon entries. Only some objects inside the icons are null-checked.
/// </summary>
public class TowerInterface : MonoBehaviour {

    /// <summary>
    /// Interface    
    /// </summary>

    private bool tooExpensive;
    private bool enoughMoneyUpdate;
    /// <summary>
    /// The icon that is highlighted now. Its active object is compared with activeIconList entries
    /// to tell a second click from a first one. DeselectIcon clears active, so the next click
    /// selects again.
    /// </summary>
    private UpgradeIcon selectedIcon;
    /// <summary>
    /// Kind of the last icon selected other than Sell. Update uses it to run the money check again
    /// each frame, and selecting Sell leaves it unchanged.
    /// </summary>
    public SelectedTowerIcon selectedIconType;
    private SelectedTowerIcon activeIcon;

    private UpgradeIcon[] tooExpensiveIcons = new UpgradeIcon[6];

    /// <summary>
    /// Maps each button kind to its UpgradeIcon. Locked shares upgradeIcon, and Upgrade4ALocked and
    /// Upgrade4BLocked share lvl4A and lvl4B, so a kind and its locked variant count as the same
    /// selection. The map is filled with Add, so it must be emptied before it is filled again.
    /// </summary>
    private Dictionary<SelectedTowerIcon, UpgradeIcon> activeIconList = new Dictionary<SelectedTowerIcon, UpgradeIcon>();

    [Header("Interfaces")]
    public GameObject towerInterfaceBasic;

    /// <summary>
    /// Upgrade icon settings    
    /// </summary>

    [Header("Basic Upgrade")]
    public UpgradeIcon upgradeIcon;
    public Text upgradeCostText;
    public Text sellCostText;

    /// <summary>
    /// Upgrade level 4 A or B
    /// </summary>

    [Header("Lvl4 interface")]
    public GameObject lvl4Interface;

    /// <summary>
    /// Skill interface
    /// </summary>

    public GameObject lvl4SkillInterface;

    [Header("Lvl4 A upgrade")]
    public UpgradeIcon lvl4A;

    [Header("Lvl4 B upgrade")]
    public UpgradeIcon lvl4B;

    /// <summary>
    /// Skills    
    /// </summary>

    [Header("Lvl4 skills")]
    public UpgradeIcon skill1;
    public UpgradeIcon skill2;
    public UpgradeIcon skill3;
    /// <summary>
    /// Public, but SetupSkillIcons replaces it with a new array holding skill1, skill2 and skill3
    /// in that order. SetupUpgradeCost indexes it by skill number, so index i must match the
    /// TowerSkillNumber value i.
    /// </summary>
    public UpgradeIcon[] skills;

    public Sprite maxedIcon;

    /// <summary>
    /// Skill-point markers, three for branch A and three for branch B. SkillPointImageColor lights
    /// them one at a time, and DisableSkillPointImageColor sets all six back to inactiveColor.
    /// </summary>
    public Image point1A;
    public Image point2A;
    public Image point3A;

    public Image point1B;
    public Image point2B;
    public Image point3B;

    public Color activeColor;
    public Color inactiveColor;

    /// <summary>
    /// Sell icon
    /// </summary>

    [Header("Sell Icon")]
    public UpgradeIcon sellIcon;

    /// <summary>
    /// Sell sprites (with or without money)
    /// </summary>

    [Header("Sell Sprites")]
    public Sprite noMoneySpriteIcon;
    public Sprite moneySpriteIcon;
    public Sprite noMoneyPriceSpriteIcon;
    public Sprite moneyPriceSpriteIcon;

    /// <summary>
    /// Upgrade level 4
    /// </summary>

    [Header("Guntower icons")]
    public Sprite gunTowerLvl4AIcon;
    public Sprite gunTowerLvl4BIcon;
    public List<Sprite> gunTowerASkillIcons;
    public List<Sprite> gunTowerBSkillIcons;

    [Header("Rockettower icons")]
    public Sprite rocketTowerLvl4AIcon;
    public Sprite rocketTowerLvl4BIcon;
    public List<Sprite> rocketTowerASkillIcons;
    public List<Sprite> rocketTowerBSkillIcons;

    [Header("Technomancer icons")]
    public Sprite technomancerLvl4AIcon;
    public Sprite technomancerLvl4BIcon;
    public List<Sprite> technomancerASkillIcons;
    public List<Sprite> technomancerBSkillIcons;

    [Header("Barracks icons")]
    public Sprite barracksLvl4AIcon;
    public Sprite barracksLvl4BIcon;
    public List<Sprite> barracksASkillIcons;
    public List<Sprite> barracksBSkillIcons;

    public GameObject barracksRally;

    [Header("Other")]
    public GameObject towerDescriptionBox;
    public Text descriptionText;
    public Text towerAttackText;

    public GameObject vfxTowerSell;

    [HideInInspector]
    public TowerBase relatedTower;

    private bool descriptionBoxRight;

    /// <summary>
    /// The box's local x as first read, or null until SetupDescriptionBox first runs. Keeping the
    /// first value means each call mirrors from the same base and never negates an x that is
    /// already negated.
    /// </summary>
    private float? descriptionBoxBaseX;

    /// <summary>
    /// Sets the level-4 A and B sprites for the tower's type, then applies the difficulty's branch
    /// rules. If the type matches none of the four cases, the sprites and lock states stay as they
    /// were.
    /// </summary>
    private void SetupSpecificTowerInterface()
    {
        if (relatedTower.Type == TowerType.GunTower)
        {
            lvl4A.icon.GetComponent<SpriteRenderer>().sprite = gunTowerLvl4AIcon;
            lvl4B.icon.GetComponent<SpriteRenderer>().sprite = gunTowerLvl4BIcon;
            TowerLevel4TypeDefinition(TowerType.GunTower);
            return;
        }

        if (relatedTower.Type == TowerType.RocketTower)
        {
            lvl4A.icon.GetComponent<SpriteRenderer>().sprite = rocketTowerLvl4AIcon;
            lvl4B.icon.GetComponent<SpriteRenderer>().sprite = rocketTowerLvl4BIcon;
            TowerLevel4TypeDefinition(TowerType.RocketTower);
            return;
        }

        if (relatedTower.Type == TowerType.Technomancer)
        {
            lvl4A.icon.GetComponent<SpriteRenderer>().sprite = technomancerLvl4AIcon;
            lvl4B.icon.GetComponent<SpriteRenderer>().sprite = technomancerLvl4BIcon;
            TowerLevel4TypeDefinition(TowerType.Technomancer);
            return;
        }

        if (relatedTower.Type == TowerType.Barracks)
        {
            lvl4A.icon.GetComponent<SpriteRenderer>().sprite = barracksLvl4AIcon;
            lvl4B.icon.GetComponent<SpriteRenderer>().sprite = barracksLvl4BIcon;
            TowerLevel4TypeDefinition(TowerType.Barracks);
            return;
        }
    }

    /// <summary>
    /// Check if the upgrade is A or B, then deactivate the other one
    /// </summary>
    private void TowerLevel4TypeDefinition(TowerType _type)
    {
        // Reads which level-4 branches the current difficulty allows for this tower type, using
        // the type's integer value as the index. A shows A and locks B, B does the reverse, AB
        // shows both, and None locks both. Each case switches lvl4Interface on, but SetReady then
        // switches to the basic panel, which turns it off again.
        switch (GameGlobals.levelSession.LevelSettings.m_difficult[(int)GameGlobals.levelSession.LevelSettings.m_currentDifficult].m_towerSettings[(int)_type].TowerSpec)
        {
            case Lvl4Type.A:
                lvl4Interface.SetActive(true);
                lvl4A.baseObject.SetActive(true);
                lvl4A.locked.SetActive(false);
                lvl4B.baseObject.SetActive(false);
                lvl4B.locked.SetActive(true);
                break;

            case Lvl4Type.B:
                lvl4Interface.SetActive(true);
                lvl4B.baseObject.SetActive(true);
                lvl4B.locked.SetActive(false);
                lvl4A.baseObject.SetActive(false);
                lvl4A.locked.SetActive(true);
                break;

            case Lvl4Type.AB:
                lvl4Interface.SetActive(true);
                lvl4A.baseObject.SetActive(true);
                lvl4A.locked.SetActive(false);
                lvl4B.baseObject.SetActive(true);
                lvl4B.locked.SetActive(false);
                break;

            case Lvl4Type.None:
                lvl4Interface.SetActive(true);
                lvl4A.baseObject.SetActive(false);
                lvl4A.locked.SetActive(true);
                lvl4B.baseObject.SetActive(false);
                lvl4B.locked.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Set object and activate the tower interface
    /// </summary>
    public void SetReady(TowerBase tower, bool descriptionBoxRight)
    {
        relatedTower = tower;

        // AddTowerIconsToActiveList uses Dictionary.Add, which throws on a key that is already
        // present. The map must therefore be emptied when the menu is reused for another tower.
        activeIconList.Clear();
        // SetupTowerIcons makes the upgrade icon visible and hides its locked object. Any locking
        // applied after it, as MaxTowerLevelReached does, is what stays on screen.
        SetupTowerIcons();
        SetupSpecificTowerInterface();

        // Shows only the basic panel, which also hides the lvl4Interface that
        // SetupSpecificTowerInterface just switched on.
        SwitchInterface(InterfaceLvl.Basic);
        relatedTower.CheckIfMaxLvl();

        this.descriptionBoxRight = descriptionBoxRight;

        // Places the box on the side given by descriptionBoxRight.
        SetupDescriptionBox();

        SetupUpgradeCost();
        SetupSellCost();
    }

    /// <summary>
    /// Fills the price labels that fit the tower's level. Below 3 it sets the single upgrade price;
    /// at exactly 3 it sets the two branch prices; above 3 it sets one price per skill. For
    /// example, a level 4 tower whose branch has two skills writes skills[0] and skills[1] only.
    /// </summary>
    public void SetupUpgradeCost()
    {
        if (relatedTower.lvl < 3)
        {
            if (upgradeCostText != null)
            {
                upgradeCostText.text = GlobalFunctions.Calc.GetTowerPrice(relatedTower.Type, relatedTower.lvl, relatedTower.lvl4Type).ToString();
            }
        }

        if (relatedTower.lvl == 3)
        {
            if (lvl4A.upgradeCost != null)
            {
                lvl4A.upgradeCost.text = GlobalFunctions.Calc.GetTowerPrice(relatedTower.Type, relatedTower.lvl, Lvl4Type.A).ToString();
            }

            if (lvl4B.upgradeCost != null)
            {
                lvl4B.upgradeCost.text = GlobalFunctions.Calc.GetTowerPrice(relatedTower.Type, relatedTower.lvl, Lvl4Type.B).ToString();
            }
        }

        if (relatedTower.lvl > 3)
        {
            // The skill count must not exceed skills.Length, or the loop indexes past the end of
            // the array.
            int numberOfSkillsToUpgrade = relatedTower.GetNumberOfSkills(relatedTower.lvl4Type);

            for (int i = 0; i < numberOfSkillsToUpgrade; i++)
            {
                // Index i is cast to TowerSkillNumber, so skills[0] gets the price of the enum
                // value 0, and so on.
                skills[i].upgradeCost.text = relatedTower.GetSkillPrice((TowerSkillNumber)i).ToString();
            }
        }
    }

    public void SetupSellCost()
    {
        // GetSellPrice derives the sell price from the tower's currentTowerValue. ClickedIcon
        // calls this after every forwarded click, so the label follows upgrades.
        sellCostText.text = GlobalFunctions.Calc.GetSellPrice(relatedTower.currentTowerValue).ToString();
    }

    private void SetupDescriptionBox()
    {
        // Places the box at its original local x, or mirrors it across the menu's origin by
        // negating that x when descriptionBoxRight is set, for example 120 becomes -120.
        if (!descriptionBoxBaseX.HasValue)
        {
            descriptionBoxBaseX = towerDescriptionBox.transform.localPosition.x;
        }
        Vector3 towerMenuPosition = towerDescriptionBox.transform.localPosition;
        towerMenuPosition.x = descriptionBoxRight ? descriptionBoxBaseX.Value * -1 : descriptionBoxBaseX.Value;
        towerDescriptionBox.transform.localPosition = towerMenuPosition;
    }

    /// <summary>
    /// Puts a TowerInterfaceButton on each basic-panel object, reusing one that is already there,
    /// and tells it which icon kind to report, so clicks come back through ClickedIcon. Calling
    /// GetComponent before AddComponent keeps a reused menu from getting a second button on the
    /// same object.
    /// </summary>
    private void SetupTowerIcons()
    {
        //------------------
        // Sell Icon Setup
        //------------------
        if (sellIcon.baseObject != null)
        {
            TowerInterfaceButton button = sellIcon.baseObject.GetComponent<TowerInterfaceButton>();
            if (button == null)
            {
                button = sellIcon.baseObject.AddComponent<TowerInterfaceButton>();
            }

            button.SetReady(this, SelectedTowerIcon.Sell);
        }


        //------------------
        // Upgrade Icon Setup
        //------------------
        if (upgradeIcon.baseObject != null)
        {
            TowerInterfaceButton button = upgradeIcon.baseObject.GetComponent<TowerInterfaceButton>();
            if (button == null)
            {
                button = upgradeIcon.baseObject.AddComponent<TowerInterfaceButton>();
            }
            button.SetReady(this, SelectedTowerIcon.Upgrade);
            // Clears the visibility left by a previous tower: the upgrade icon shows and its
            // locked object hides until a max-level lock is applied again.
            upgradeIcon.baseObject.SetActive(true);
        }

        if (upgradeIcon.locked != null)
        {
            TowerInterfaceButton button = upgradeIcon.locked.GetComponent<TowerInterfaceButton>();
            if (button == null)
            {
                button = upgradeIcon.locked.AddComponent<TowerInterfaceButton>();
            }
            button.SetReady(this, SelectedTowerIcon.Locked);
            upgradeIcon.locked.SetActive(false);
        }

        // The rally button is only shown for barracks, which fits BarracksRallyClicked reading the
        // tower's Barracks component.
        if (relatedTower.Type == TowerType.Barracks)
        {
            BarrackRallyButton button = barracksRally.GetComponent<BarrackRallyButton>();
            if (button == null)
            {
                button = barracksRally.AddComponent<BarrackRallyButton>();
            }

            button.SetReady(this);
            barracksRally.SetActive(true);
        }
        else
        {
            barracksRally.SetActive(false);
        }

        // All icon kinds are registered here, including level-4 and skill icons whose buttons are
        // only wired when their panels open.
        AddTowerIconsToActiveList();
    }

    /// <summary>
    /// Wires the four level-4 objects, A, B and their locked versions, to the icon kinds they
    /// report. SwitchInterface runs this each time the level-4 panel opens.
    /// </summary>
    private void SetupLvl4Icons()
    {
        //------------------
        // Level 4 A
        //------------------
        if (lvl4A.baseObject != null)
        {
            TowerInterfaceButton button = lvl4A.baseObject.GetComponent<TowerInterfaceButton>();
            if (button == null)
            {
                button = lvl4A.baseObject.AddComponent<TowerInterfaceButton>();
            }

            button.SetReady(this, SelectedTowerIcon.Upgrade4A);
        }

        //------------------
        // Level 4 B
        //------------------
        if (lvl4B.baseObject != null)
        {
            TowerInterfaceButton button = lvl4B.baseObject.GetComponent<TowerInterfaceButton>();
            if (button == null)
            {
                button = lvl4B.baseObject.AddComponent<TowerInterfaceButton>();
            }

            button.SetReady(this, SelectedTowerIcon.Upgrade4B);
        }


        //------------------
        // Lvl4 A/B
        //------------------
        if (lvl4A.locked != null)
        {
            TowerInterfaceButton button = lvl4A.locked.GetComponent<TowerInterfaceButton>();
            if (button == null)
            {
                button = lvl4A.locked.AddComponent<TowerInterfaceButton>();
            }
            button.SetReady(this, SelectedTowerIcon.Upgrade4ALocked);
        }
        if (lvl4B.locked != null)
        {
            TowerInterfaceButton button = lvl4B.locked.GetComponent<TowerInterfaceButton>();
            if (button == null)
            {
                button = lvl4B.locked.AddComponent<TowerInterfaceButton>();
            }
            button.SetReady(this, SelectedTowerIcon.Upgrade4BLocked);
        }
    }

    /// <summary>
    /// Changes the skill's main icon sprite. SetUpgradeValidation's maxed case changes the
    /// highlight and the price background instead.
    /// </summary>
    public void MaxSkillLevel(UpgradeIcon skill)
    {
        skill.icon.GetComponent<SpriteRenderer>().sprite = maxedIcon;
    }

    /// <summary>
    /// Takes entries 0 and 1 of the skill sprite list for the tower type and branch, so each list
    /// needs at least two sprites. The skill3 sprite is not set here, and a branch other than A or
    /// B leaves all sprites unchanged. The method then wires the three skill buttons, rebuilds
    /// skills and switches on the first N skill objects, where N is the tower's skill count for its
    /// branch.
    /// </summary>
    private void SetupSkillIcons()
    {
        if (relatedTower.lvl4Type == Lvl4Type.A)
        {
            if (relatedTower.Type == TowerType.GunTower)
            {
                skill1.icon.GetComponent<SpriteRenderer>().sprite = gunTowerASkillIcons[0];
                skill2.icon.GetComponent<SpriteRenderer>().sprite = gunTowerASkillIcons[1];
            }

            if (relatedTower.Type == TowerType.RocketTower)
            {
                skill1.icon.GetComponent<SpriteRenderer>().sprite = rocketTowerASkillIcons[0];
                skill2.icon.GetComponent<SpriteRenderer>().sprite = rocketTowerASkillIcons[1];
            }

            if (relatedTower.Type == TowerType.Technomancer)
            {
                skill1.icon.GetComponent<SpriteRenderer>().sprite = technomancerASkillIcons[0];
                skill2.icon.GetComponent<SpriteRenderer>().sprite = technomancerASkillIcons[1];
            }

            if (relatedTower.Type == TowerType.Barracks)
            {
                skill1.icon.GetComponent<SpriteRenderer>().sprite = barracksASkillIcons[0];
                skill2.icon.GetComponent<SpriteRenderer>().sprite = barracksASkillIcons[1];
            }
        }

        if (relatedTower.lvl4Type == Lvl4Type.B)
        {
            if (relatedTower.Type == TowerType.GunTower)
            {
                skill1.icon.GetComponent<SpriteRenderer>().sprite = gunTowerBSkillIcons[0];
                skill2.icon.GetComponent<SpriteRenderer>().sprite = gunTowerBSkillIcons[1];
            }

            if (relatedTower.Type == TowerType.RocketTower)
            {
                skill1.icon.GetComponent<SpriteRenderer>().sprite = rocketTowerBSkillIcons[0];
                skill2.icon.GetComponent<SpriteRenderer>().sprite = rocketTowerBSkillIcons[1];
            }

            if (relatedTower.Type == TowerType.Technomancer)
            {
                skill1.icon.GetComponent<SpriteRenderer>().sprite = technomancerBSkillIcons[0];
                skill2.icon.GetComponent<SpriteRenderer>().sprite = technomancerBSkillIcons[1];
            }

            if (relatedTower.Type == TowerType.Barracks)
            {
                skill1.icon.GetComponent<SpriteRenderer>().sprite = barracksBSkillIcons[0];
                skill2.icon.GetComponent<SpriteRenderer>().sprite = barracksBSkillIcons[1];
            }
        }

        //------------------
        // Skill 1/2/3
        //------------------
        if (skill1.baseObject != null)
        {
            TowerInterfaceButton button = skill1.baseObject.GetComponent<TowerInterfaceButton>();
            if (button == null)
            {
                button = skill1.baseObject.AddComponent<TowerInterfaceButton>();
            }

            button.SetReady(this, SelectedTowerIcon.Skill1);
        }

        if (skill2.baseObject != null)
        {
            TowerInterfaceButton button = skill2.baseObject.GetComponent<TowerInterfaceButton>();
            if (button == null)
            {
                button = skill2.baseObject.AddComponent<TowerInterfaceButton>();
            }

            button.SetReady(this, SelectedTowerIcon.Skill2);
        }

        if (skill3.baseObject != null)
        {
            TowerInterfaceButton button = skill3.baseObject.GetComponent<TowerInterfaceButton>();
            if (button == null)
            {
                button = skill3.baseObject.AddComponent<TowerInterfaceButton>();
            }

            button.SetReady(this, SelectedTowerIcon.Skill3);
        }

        skills = new UpgradeIcon[3];
        skills[0] = skill1;
        skills[1] = skill2;
        skills[2] = skill3;

        // GetNumberOfSkills must return at most 3 here, the length of the new array.
        int numberOfSkillsToUpgrade = relatedTower.GetNumberOfSkills(relatedTower.lvl4Type);
        for (int i = 0; i < numberOfSkillsToUpgrade; i++)
        {
            skills[i].baseObject.SetActive(true);
        }
    }

    /// <summary>
    /// Each key is added once per SetReady call; see activeIconList for the entries that share an
    /// icon.
    /// </summary>
    private void AddTowerIconsToActiveList()
    {
        activeIconList.Add(SelectedTowerIcon.Upgrade, upgradeIcon);
        activeIconList.Add(SelectedTowerIcon.Sell, sellIcon);
        activeIconList.Add(SelectedTowerIcon.Upgrade4A, lvl4A);
        activeIconList.Add(SelectedTowerIcon.Upgrade4B, lvl4B);
        activeIconList.Add(SelectedTowerIcon.Skill1, skill1);
        activeIconList.Add(SelectedTowerIcon.Skill2, skill2);
        activeIconList.Add(SelectedTowerIcon.Skill3, skill3);

        activeIconList.Add(SelectedTowerIcon.Locked, upgradeIcon);
        activeIconList.Add(SelectedTowerIcon.Upgrade4ALocked, lvl4A);
        activeIconList.Add(SelectedTowerIcon.Upgrade4BLocked, lvl4B);
    }

    /// <summary>
    /// Activates the right interface
    /// </summary>
    public void SwitchInterface(InterfaceLvl newInterfaceLvl)
    {
        // For the three handled values, exactly one panel stays active; any other InterfaceLvl
        // leaves the panels as they are. Opening the level-4 or skill panel also rewires its
        // buttons, and the skill panel picks its sprites again from the tower's current branch.
        switch (newInterfaceLvl)
        {
            case InterfaceLvl.Basic:
                towerInterfaceBasic.SetActive(true);
                lvl4Interface.SetActive(false);
                lvl4SkillInterface.SetActive(false);
                break;

            case InterfaceLvl.Lvl4Interface:
                towerInterfaceBasic.SetActive(false);
                lvl4Interface.SetActive(true);
                lvl4SkillInterface.SetActive(false);
                SetupLvl4Icons();
                break;

            case InterfaceLvl.Lvl4ASkillInterface:
                towerInterfaceBasic.SetActive(false);
                lvl4Interface.SetActive(false);
                lvl4SkillInterface.SetActive(true);
                SetupSkillIcons();
                break;
        }
    }

    /// <summary>
    /// Lights the marker for a zero-based point index: 0 colors point1, 1 colors point2 and 2
    /// colors point3. Any other value is ignored. Markers are never dimmed here;
    /// DisableSkillPointImageColor does that.
    /// </summary>
    public void SkillPointImageColor(int point, Image point1, Image point2, Image point3)
    {
        switch (point)
        {
            case 0:
                point1.color = activeColor;
                break;

            case 1:
                point2.color = activeColor;
                break;          
            
            case 2:
                point3.color = activeColor;
                break;

            default:
                return;
        }
    }

    public void DisableSkillPointImageColor()
    {
        point1A.color = inactiveColor;
        point1B.color = inactiveColor;        
        point2A.color = inactiveColor;
        point2B.color = inactiveColor;        
        point3A.color = inactiveColor;
        point3B.color = inactiveColor;
    }
    
    /// <summary>
    /// The two-click rule. If the clicked icon is not yet selected, CheckIfIconIsActive selects it
    /// and nothing else happens. A click on the icon that is already selected sends the matching
    /// request to the tower. For example, one click on Upgrade previews the next model, and a
    /// second click calls TryToUpgradeBasic.
    /// </summary>
    public void ClickedIcon(SelectedTowerIcon icon)
    {
        if (CheckIfIconIsActive(icon))
        {
            activeIcon = icon;
            switch (icon)
            {
                case SelectedTowerIcon.Sell:
                    // Goes back to the basic panel before the tower is sold.
                    SwitchInterface(InterfaceLvl.Basic);
                    relatedTower.SellTower();
                    break;
                case SelectedTowerIcon.Upgrade:
                    relatedTower.TryToUpgradeBasic();                    
                    break;
                case SelectedTowerIcon.Upgrade4A:
                    relatedTower.TryToUpgradeLvl4(Lvl4Type.A);                    
                    break;
                case SelectedTowerIcon.Upgrade4B:
                    relatedTower.TryToUpgradeLvl4(Lvl4Type.B);                    
                    break;
                case SelectedTowerIcon.Skill1:
                    relatedTower.TryToUpgradeSkill(TowerSkillNumber.Skill1);
                    break;
                case SelectedTowerIcon.Skill2:
                    relatedTower.TryToUpgradeSkill(TowerSkillNumber.Skill2);
                    break;
                case SelectedTowerIcon.Skill3:
                    relatedTower.TryToUpgradeSkill(TowerSkillNumber.Skill3);
                    break;
                case SelectedTowerIcon.Locked:
                    break;
                default:
                    break;
            }

            // Runs after every forwarded click, including Locked, which has no action of its own.
            SetupSellCost();
        }
    }

    private bool CheckIfIconIsActive(SelectedTowerIcon icon)
    {
        // Compares highlight objects, not icon kinds, so Upgrade and Locked, which share
        // upgradeIcon, count as the same selection. activeIconList[icon] throws if SetReady has
        // not registered the icons yet.
        if (selectedIcon.active == activeIconList[icon].active)
        {
            return true;
        }
        else
        {
            SelectIcon(activeIconList[icon], icon);
            return false;
        }
    }

    /// <summary>
    /// Moves the highlight from the old icon to the new one: the old active object hides and its
    /// icon shows, while the new active object shows and its icon hides. Sell then only restores
    /// the tower's current model. Other icons update the preview and price sprites, and every kind
    /// except the three locked ones shows a tooltip.
    /// </summary>
    private void SelectIcon(UpgradeIcon _upgradeIcon, SelectedTowerIcon _icon)
    {
        if (selectedIcon.active != null)
        {
            selectedIcon.active.SetActive(false);
            selectedIcon.icon.SetActive(true);
        }

        _upgradeIcon.active.SetActive(true);
        _upgradeIcon.icon.SetActive(false);
        selectedIcon = _upgradeIcon;

        // SellButtonCheck returns true only for Sell, so Sell skips the upgrade preview and the
        // money check.
        if (!SellButtonCheck(_icon))
        {
            UpgradeButtonCheck(_icon);
        }

        if (_icon != SelectedTowerIcon.Locked && _icon != SelectedTowerIcon.Upgrade4ALocked && _icon != SelectedTowerIcon.Upgrade4BLocked)
        {
            ShowDescriptionBox(_icon);
        }
    }

    private void UpgradeButtonCheck(SelectedTowerIcon _icon)
    {
        // Set before the locked test, so locked kinds also become the type that Update checks
        // again. They have no case in SetUpgradeValidation, so they get the no-money sprites.
        selectedIconType = _icon;
        if (_icon != SelectedTowerIcon.Locked && _icon != SelectedTowerIcon.Upgrade4ALocked && _icon != SelectedTowerIcon.Upgrade4BLocked)
        {
            SetUpgradePreview(_icon);
            SetUpgradeValidation(_icon);
        }
    }

    /// <summary>
    /// Clears any earlier preview first, so moving from one upgrade icon to another never leaves
    /// two previews. It then previews the basic upgrade at the current level, or branch A or B,
    /// with the radius for level lvl + 1. Skill icons end up with the preview cleared and nothing
    /// new shown.
    /// </summary>
    private void SetUpgradePreview(SelectedTowerIcon _icon)
    {
        selectedIconType = _icon;

        relatedTower.DontShowNextModel();
        relatedTower.SetUpdatePreviewRadiusBack();

        if (_icon == SelectedTowerIcon.Upgrade)
        {
            relatedTower.ShowNextModel(relatedTower.lvl);
            relatedTower.UpdatePreviewRadius(relatedTower.lvl + 1, Lvl4Type.None);
        }

        if (_icon == SelectedTowerIcon.Upgrade4A)
        {
            relatedTower.ShowNextModel(Lvl4Type.A);
            relatedTower.UpdatePreviewRadius(relatedTower.lvl + 1, Lvl4Type.A);
        }

        if (_icon == SelectedTowerIcon.Upgrade4B)
        {
            relatedTower.ShowNextModel(Lvl4Type.B);
            relatedTower.UpdatePreviewRadius(relatedTower.lvl + 1, Lvl4Type.B);
        }
    }

    /// <summary>
    /// Runs the money check each frame only while the highlighted icon still belongs to
    /// selectedIconType, so the sprites follow the player's money. After Sell is selected the
    /// highlights differ, and after DeselectIcon active is null, so nothing runs in either case.
    /// </summary>
    private void Update()
    {
        if (activeIconList.ContainsKey(selectedIconType))
        {
            if (selectedIcon.active != null)
            {
                if (selectedIcon.active == activeIconList[selectedIconType].active)
                {
                    SetUpgradeValidation(selectedIconType);
                }
            }
        }
    }

    /// <summary>
    /// Decides whether each icon kind is affordable. For Skill1 and Skill2 it also checks whether
    /// the points have reached maxSkillPoints; Skill3 is never treated as maxed. The sprites go to
    /// selectedIcon, not to the icon for _icon, so they land on whichever icon is highlighted at
    /// that moment.
    /// </summary>
    public void SetUpgradeValidation(SelectedTowerIcon _icon)
    {
        bool enoughMoneyCheck = false;
        bool maxed = false;

        switch (_icon)
        {
            case SelectedTowerIcon.Upgrade:
                enoughMoneyCheck = GlobalFunctions.Calc.EnoughMoneyToUpgrade(relatedTower.Type, relatedTower.lvl);
                tooExpensiveIcons[0] = upgradeIcon;
                break;

            case SelectedTowerIcon.Upgrade4A:
                enoughMoneyCheck = GlobalFunctions.Calc.EnoughMoneyToUpgradeLvl4(relatedTower.Type, Lvl4Type.A);
                tooExpensiveIcons[1] = lvl4A;
                break;

            case SelectedTowerIcon.Upgrade4B:
                enoughMoneyCheck = GlobalFunctions.Calc.EnoughMoneyToUpgradeLvl4(relatedTower.Type, Lvl4Type.B);
                tooExpensiveIcons[2] = lvl4B;
                break;

            case SelectedTowerIcon.Skill1:
                enoughMoneyCheck = relatedTower.EnoughMoneyToUpgradeSkill(TowerSkillNumber.Skill1);
                maxed = relatedTower.currentSkillpoints >= GlobalFunctions.TemplateLoader.maxSkillPoints;
                tooExpensiveIcons[3] = skill1;
                break;

            case SelectedTowerIcon.Skill2:
                enoughMoneyCheck = relatedTower.EnoughMoneyToUpgradeSkill(TowerSkillNumber.Skill2);
                maxed = relatedTower.currentSkillpoints2 >= GlobalFunctions.TemplateLoader.maxSkillPoints;
                tooExpensiveIcons[4] = skill2;
                break;

            case SelectedTowerIcon.Skill3:
                enoughMoneyCheck = relatedTower.EnoughMoneyToUpgradeSkill(TowerSkillNumber.Skill3);
                tooExpensiveIcons[5] = skill3;
                break;
        }

        // When the selected skill's points reach 3 or more, the maxed sprite replaces both the
        // highlight and the price background, whatever the money check returned. Icons with no
        // case above keep enoughMoneyCheck false.
        if (!maxed)
        {
            if (enoughMoneyCheck)
            {
                selectedIcon.active.GetComponent<SpriteRenderer>().sprite = moneySpriteIcon;
                selectedIcon.priceBackground.GetComponent<SpriteRenderer>().sprite = moneyPriceSpriteIcon;
            }
            else
            {
                selectedIcon.active.GetComponent<SpriteRenderer>().sprite = noMoneySpriteIcon;
                selectedIcon.priceBackground.GetComponent<SpriteRenderer>().sprite = noMoneyPriceSpriteIcon;
            }
        }
        else
        {
            selectedIcon.active.GetComponent<SpriteRenderer>().sprite = maxedIcon;
            selectedIcon.priceBackground.GetComponent<SpriteRenderer>().sprite = maxedIcon;
        }
    }

    private bool SellButtonCheck(SelectedTowerIcon _icon)
    {
        if (_icon == SelectedTowerIcon.Sell)
        {
            // Returns the upgrade preview object to the pool and shows the tower's real model
            // again, undoing the model part of SetUpgradePreview.
            if (relatedTower.towerObjectAfterUpdate != null)
            {
                PoolingManager.despawn(relatedTower.towerObjectAfterUpdate, false);
                relatedTower.towerObjectAfterUpdate = null;
            }
            relatedTower.currentTowerObject.SetActive(true);
            return true;
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Starts from the localized SellTower text and an empty attack line, which is what Sell,
    /// having no case, ends up showing. Upgrade reads the template entry at index lvl, and the
    /// level-4 cases read the branch stats; each supplies a tooltip key and a damage range. Skills
    /// get their tooltip from the template loader, using their current points, and hide the attack
    /// row.
    /// </summary>
    private void ShowDescriptionBox(SelectedTowerIcon _icon)
    {
        try
        {
            string _tooltip = LocalizationManager.Localize("SellTower");
            string _attack = "";

            towerDescriptionBox.SetActive(true);
            towerAttackText.transform.parent.gameObject.SetActive(true);
            switch (_icon)
            {
                case SelectedTowerIcon.Upgrade:
                    _tooltip = LocalizationManager.Localize(TemplateHolder.instance.towerTemplateDict[relatedTower.Type].towerLevels[relatedTower.lvl].tooltip);
                    // Joins low and high damage with " - "; for example, 12 and 18 give "12 - 18".
                    _attack = TemplateHolder.instance.towerTemplateDict[relatedTower.Type].towerLevels[relatedTower.lvl].damage.damageLow + " - " + TemplateHolder.instance.towerTemplateDict[relatedTower.Type].towerLevels[relatedTower.lvl].damage.damageHigh;
                    break;
                case SelectedTowerIcon.Upgrade4A:
                    _tooltip = LocalizationManager.Localize(TemplateHolder.instance.towerTemplateDict[relatedTower.Type].lvl4StatsA.tooltip);
                    _attack = TemplateHolder.instance.towerTemplateDict[relatedTower.Type].lvl4StatsA.damage.damageLow + " - " + TemplateHolder.instance.towerTemplateDict[relatedTower.Type].lvl4StatsA.damage.damageHigh;
                    break;
                case SelectedTowerIcon.Upgrade4B:
                    _tooltip = LocalizationManager.Localize(TemplateHolder.instance.towerTemplateDict[relatedTower.Type].lvl4StatsB.tooltip);
                    _attack = TemplateHolder.instance.towerTemplateDict[relatedTower.Type].lvl4StatsB.damage.damageLow + " - " + TemplateHolder.instance.towerTemplateDict[relatedTower.Type].lvl4StatsB.damage.damageHigh;
                    break;
                case SelectedTowerIcon.Skill1:
                    _tooltip = GlobalFunctions.TemplateLoader.GetTowerSkillTooltip(relatedTower.Type, relatedTower.lvl4Type, TowerSkillNumber.Skill1, relatedTower.currentSkillpoints);
                    towerAttackText.transform.parent.gameObject.SetActive(false);
                    break;
                case SelectedTowerIcon.Skill2:
                    _tooltip = GlobalFunctions.TemplateLoader.GetTowerSkillTooltip(relatedTower.Type, relatedTower.lvl4Type, TowerSkillNumber.Skill2, relatedTower.currentSkillpoints2);
                    towerAttackText.transform.parent.gameObject.SetActive(false);
                    break;
                case SelectedTowerIcon.Skill3:
                    // The Skill3 tooltip is always asked for with 0 points.
                    _tooltip = GlobalFunctions.TemplateLoader.GetTowerSkillTooltip(relatedTower.Type, relatedTower.lvl4Type, TowerSkillNumber.Skill3, 0);
                    towerAttackText.transform.parent.gameObject.SetActive(false);
                    break;
                default:
                    break;
            }
            // Turns the tooltip's <br> markers into newlines for the Text component.
            _tooltip = _tooltip.Replace("<br>", "\n");

            towerAttackText.text = _attack;
            descriptionText.text = _tooltip;
        }
        catch
        {
            // Any failure ends up here, such as a tower type missing from the template dictionary
            // or a level index out of range. The box was already switched on, so it stays visible
            // with the text from its last use.
            Debug.LogWarning("--->>> Tooltip missing for " + relatedTower.gameObject, relatedTower.gameObject);
        }
    }

    private void HideDescriptionBox()
    {
        towerDescriptionBox.SetActive(false);
    }

    /// <summary>
    /// Hides the tooltip and the highlight. Clearing selectedIcon.active makes the next ClickedIcon
    /// select instead of act, and stops Update's per-frame check. The upgrade preview is not
    /// cleared here.
    /// </summary>
    public void DeselectIcon()
    {        
        HideDescriptionBox();

        if (selectedIcon.active != null)
        {
            selectedIcon.active.SetActive(false);
            selectedIcon.active = null;
            selectedIcon.icon.SetActive(true);            
        }        
    }

    /// <summary>
    /// Locks upgrading at the tower's current tier. Below 3, the basic upgrade icon is swapped for
    /// its locked object. At 3, the level-4 panel is switched on and both branches are locked.
    /// Above 3, nothing changes.
    /// </summary>
    public void MaxTowerLevelReached()
    {
        if (relatedTower.lvl < 3)
        {
            upgradeIcon.baseObject.SetActive(false);
            upgradeIcon.locked.SetActive(true);
        }
        else if (relatedTower.lvl == 3)
        {
            lvl4Interface.gameObject.SetActive(true);
            lvl4A.baseObject.SetActive(false);
            lvl4B.baseObject.SetActive(false);
            lvl4A.locked.SetActive(true);
            lvl4B.locked.SetActive(true);
        }
    }

    public void BarracksRallyClicked()
    {
        // Uses the tower's Barracks component, which the rally button only offers for barracks,
        // then deselects the tower through its TowerBase.
        relatedTower.GetComponent<Barracks>().ClickedRally();
        relatedTower.GetComponent<TowerBase>().Deselect();
    }

    public void DeactivateInterface()
    {
        // Removes any preview model and radius before the tower's own interface teardown and
        // before the tooltip is hidden.
        relatedTower.DontShowNextModel();
        relatedTower.SetUpdatePreviewRadiusBack();

        relatedTower.DeactivateInterface();
        HideDescriptionBox();
    }
}
