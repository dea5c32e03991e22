/*
 * Drives one tower build spot. Clicking an empty spot opens a menu of tower icons, each shown as
 * buyable or locked by the current level and difficulty settings. A first click on an icon selects
 * it and shows its description, prices and a pooled preview model; a second click on the same icon
 * buys and spawns that tower, then closes the menu. Money updates re-run the preview so the icon
 * sprites track affordability. A locked spot ignores icon clicks until an unlock succeeds, and
 * tutorial hooks count purchases and hold the menu open during tips.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Localization.SimpleLocalization;

public class TowerPlacement : MonoBehaviour, IClickable
{
	/// <summary>
	/// ClickedIcon and SelectIcon expect one of the first four values; only those four are keys in
	/// activeIcons.
	/// </summary>
	public enum TowerPlacementIcon
	{
		None, Guntower, Barracks, Rockettower, Technomancer, GuntowerPrice, BarracksPrice, RockettowerPrice, TechnomancerPrice
	}

    #region Variables

	/// <summary>
	/// m_lockedTowerSpot blocks icon clicks and buying. Start shows the unlock interface when it is
	/// set, and AnimationEventCallbackFinishedUnlockTower clears it.
	/// </summary>
	[Header("Settings")]
	// places a lock on top of the object
	public bool m_lockedTowerSpot = false;

	// + int for the price
	[Tooltip("when no animation is set the interface for unlocked is on the fly disabled " +
		"when not you have to setup a animation event pointed to this funktion: AnimationEventCallbackFinishedUnlockTower()")]
	public Animator m_unlockTowerVFX;
    private Animator stickWithHeadAnimator;
    public GameObject m_unlockInterfaceObject;
	/// <summary>
	/// Amount passed to TryUnlockTower when the player unlocks the spot.
	/// </summary>
	public int m_unlockPrice = 200;

	/// <summary>
	/// Awake overwrites this from the spot's world x: it becomes true when x &gt; 0, and
	/// SetupDescriptionBox then mirrors the box.
	/// </summary>
	[Header("Put Description to the right")]
	public bool descriptionBoxRight = false;

	[Header("Sprites")]
    public Sprite noMoneySpriteIcon;
	public Sprite moneySpriteIcon;
	public Sprite noMoneyPriceSpriteIcon;
	public Sprite moneyPriceSpriteIcon;

	#region prefabs

	/// <summary>
	/// The menu root that TurnInterfaceOn and TurnInterfaceOff toggle; its world x and y are also
	/// passed to each bought tower's SetReady.
	/// </summary>
	[Header("Objects")]
	public GameObject towerInterface; 

	/// <summary>
	/// The placeholder on an empty spot. It is hidden while a preview shows or after a purchase,
	/// and shown again when Deselect removes a preview.
	/// </summary>
	public GameObject stickWithHead;
	/// <summary>
	/// The starting position given to a newly bought barracks' rally point.
	/// </summary>
	public GameObject initialRallypoint;

	/// <summary>
	/// Spawned on purchase and looked up by TowerType through towerPrefabDict.
	/// </summary>
	public GameObject prefabBarracks;
	public GameObject prefabGuntower;
	public GameObject prefabRockettower;
	public GameObject prefabTechnomancer;

	/// <summary>
	/// Preview models spawned while an icon is selected, looked up through towerPreviewPrefabDict.
	/// </summary>
	public GameObject prefabBarracksPreView;
	public GameObject prefabGuntowerPreView;
	public GameObject prefabRockettowerPreView;
	public GameObject prefabTechnomancerPreView;

	// interface
	public GameObject barrackIcon;
	/// <summary>
	/// SetupIcons gives each icon a TowerPlacementInterfaceButton. CheckAllowedTowers shows either
	/// the icon or its locked counterpart, never both.
	/// </summary>
	public GameObject guntowerIcon;
	public GameObject rockettowerIcon;
	public GameObject technomancerIcon;

	// locked interface
	public GameObject lockedBarrackIcon;
	public GameObject lockedGuntowerIcon;
	public GameObject lockedRockettowerIcon;
	public GameObject lockedTechnomancerIcon;

	/// <summary>
	/// Highlights shown only for the selected icon. They are grouped with the price highlights
	/// below in activeIcons.
	/// </summary>
	public GameObject activeBarracks;
	public GameObject activeGuntower;
	public GameObject activeRockettower;
	public GameObject activeTechnomancer;

	public GameObject activeBarracksPrice;
	public GameObject activeGuntowerPrice;
	public GameObject activeRockettowerPrice;
	public GameObject activeTechnomancerPrice;

	/// <summary>
	/// The description box is shown on selection and hidden when the interface turns off. Start
	/// mirrors it for spots on the right.
	/// </summary>
	public Text towerDescriptionText;
	public GameObject towerDescriptionBox;


	/// <summary>
	/// Price labels filled from each tower type's level-one template price.
	/// </summary>
	public Text m_gunTowerPrice;
	public Text m_rocketTowerPrice;
	public Text m_technomancerTowerPrice;
	public Text m_barrackTowerPrice;

	// each prefab has to have a towerclass

	public Text m_towerAttack;
	/// <summary>
	/// m_towerAttack shows a damage range or a unit count. For the cooldown label, only its parent
	/// object is touched, and ShowDescriptionBox hides that parent.
	/// </summary>
	public Text m_towerCooldown;

	#endregion


	/// <summary>
	/// The pooled preview instance. It is despawned before each new preview, on purchase and on
	/// Deselect, so each spot keeps at most one.
	/// </summary>
	private GameObject towerPreviewGameobject;

	/// <summary>
	/// None means no icon is highlighted. A click on the icon already stored here buys that tower.
	/// </summary>
	private TowerPlacementIcon selectedIcon = TowerPlacementIcon.None;

	private Dictionary<TowerType, GameObject> towerPrefabDict;
	private Dictionary<TowerType, GameObject> towerPreviewPrefabDict;

	/// <summary>
	/// Maps each of the four tower icons to its highlight at index 0 and its price highlight at
	/// index 1.
	/// </summary>
	private Dictionary<TowerPlacementIcon, GameObject[]> activeIcons;

	/// <summary>
	/// Starts true, so clicking the spot opens the menu only after something sets it false.
	/// BuyTower sets it true again.
	/// </summary>
	public bool hasTower = true;

	/// <summary>
	/// interfaceOn guards TurnInterfaceOn and TurnInterfaceOff so each runs its body once per
	/// change of state.
	/// </summary>
	[HideInInspector]
	public bool interfaceOn = false;
    /// <summary>
    /// Holds the layer index from NameToLayer, not a bit mask; BuyTower assigns it directly as the
    /// spawned tower's layer.
    /// </summary>
    private int clickable2LayerMask;
    #endregion


    /// <summary>
    /// Static, so every spot shares these countdowns. The list is indexed by (int)TowerType, and
    /// the start values match the reset values in TutorialTowerTips.
    /// </summary>
    private static List<int> tutorialTip = new List<int>() { 2, 4, 3, 1 }; // how many times the player will gain a new tip!

    /// <summary>
    /// Set when a tutorial is running and the spot is clicked. While it is set, Deselect does
    /// nothing; a purchase clears it.
    /// </summary>
    private bool tutorialLocked = false;

    // this bool indicates that this tower spot is linked to a tutorial.
    public bool tutorialActivated = false;

	void Awake()
	{
        // Cached once for bought towers. NameToLayer gives -1 when no layer has that name.
        clickable2LayerMask = LayerMask.NameToLayer("clickable2");
		// Lets the attack text run past its width instead of wrapping.
		m_towerAttack.horizontalOverflow = HorizontalWrapMode.Overflow;

		// Spots in the right half of the world (x > 0) mirror their description box; Start applies
		// this through SetupDescriptionBox.
		descriptionBoxRight = this.transform.position.x > 0;
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so a disabled spot ignores money changes. The matching
        // unsubscribe in OnDisable stops the static event from keeping this object referenced.
        GameController.moneyUpdatedBroadcaster += CheckIconStatus;
    }

    private void OnDisable()
    {
        GameController.moneyUpdatedBroadcaster -= CheckIconStatus;
    }

    /// <summary>
    /// Re-runs ShowTowerPreview for the selected tower so its sprites follow the current money.
    /// This also respawns the preview and hides the placeholder. It does nothing when no icon is
    /// selected.
    /// </summary>
    private void CheckIconStatus()
    {
        switch(selectedIcon)
        {
            case TowerPlacementIcon.None:
                break;
            case TowerPlacementIcon.Barracks:
                ShowTowerPreview(TowerType.Barracks);
                break;
            case TowerPlacementIcon.Guntower:
                ShowTowerPreview(TowerType.GunTower);
                break;
            case TowerPlacementIcon.Rockettower:
                ShowTowerPreview(TowerType.RocketTower);
                break;
            case TowerPlacementIcon.Technomancer:
                ShowTowerPreview(TowerType.Technomancer);
                break;
        }

    }

    #region Initialization
    /// <summary>
    /// The lookup tables must exist before any icon click reaches SelectIcon, ShowTowerPreview or
    /// BuyTower.
    /// </summary>
    public void Start()
	{
		#region Setup Dictionaries

		towerPrefabDict = new Dictionary<TowerType,GameObject>();
		towerPrefabDict.Add(TowerType.GunTower,prefabGuntower);
		towerPrefabDict.Add(TowerType.RocketTower,prefabRockettower);
		towerPrefabDict.Add(TowerType.Technomancer,prefabTechnomancer);
		towerPrefabDict.Add(TowerType.Barracks,prefabBarracks);

		towerPreviewPrefabDict = new Dictionary<TowerType,GameObject>();
		towerPreviewPrefabDict.Add(TowerType.GunTower, prefabGuntowerPreView);
		towerPreviewPrefabDict.Add(TowerType.RocketTower, prefabRockettowerPreView);
		towerPreviewPrefabDict.Add(TowerType.Technomancer, prefabTechnomancerPreView);
		towerPreviewPrefabDict.Add(TowerType.Barracks, prefabBarracksPreView);

		activeIcons = new Dictionary<TowerPlacementIcon, GameObject[]> ();
		activeIcons.Add (TowerPlacementIcon.Barracks, new GameObject[] {activeBarracks, activeBarracksPrice });
		activeIcons.Add (TowerPlacementIcon.Guntower, new GameObject[] {activeGuntower,activeGuntowerPrice});
        activeIcons.Add (TowerPlacementIcon.Rockettower, new GameObject[] {activeRockettower, activeRockettowerPrice});
		activeIcons.Add (TowerPlacementIcon.Technomancer, new GameObject[] {activeTechnomancer,activeTechnomancerPrice});

		#endregion

		// Buttons are attached at runtime, each bound to this spot and its own icon value.
		SetupIcons ();
		// Runs once and uses the descriptionBoxRight value set in Awake.
		SetupDescriptionBox ();

        stickWithHeadAnimator = stickWithHead.GetComponent<Animator>();

        // seeks for a tutorial mechanik
        if (TTPManagement.CheckInstanceExist())
        {
            // Any tutorial manager instance marks this spot as linked to a tutorial.
            tutorialActivated = true;
        }

        // The unlock interface is visible exactly when the spot starts locked.
        if (m_lockedTowerSpot)
        {
            m_unlockInterfaceObject.SetActive(true);
        }
        else
        {
            m_unlockInterfaceObject.SetActive(false);
        }
    }

	/// <summary>
	/// Negates the box's local x to flip it to the other side, so x = -3 becomes 3. A second call
	/// would flip it back.
	/// </summary>
	void SetupDescriptionBox()
	{
		if (descriptionBoxRight)
		{
			var pos = towerDescriptionBox.transform.localPosition;
			pos.x *= -1;
			towerDescriptionBox.transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Adds a click listener to each of the four icons, then sets their locked or buyable state.
	/// </summary>
	void SetupIcons()
	{
		var listener = barrackIcon.AddComponent<TowerPlacementInterfaceButton>();
		listener.SetReady(this,TowerPlacementIcon.Barracks);

		listener = guntowerIcon.AddComponent<TowerPlacementInterfaceButton>();
		listener.SetReady(this,TowerPlacementIcon.Guntower);

		listener = rockettowerIcon.AddComponent<TowerPlacementInterfaceButton>();
		listener.SetReady(this,TowerPlacementIcon.Rockettower);

		listener = technomancerIcon.AddComponent<TowerPlacementInterfaceButton>();
		listener.SetReady(this,TowerPlacementIcon.Technomancer);

		CheckAllowedTowers ();
	}

	/// <summary>
	/// Reads the current difficulty's tower settings, indexed by (int)TowerType, and for each type
	/// shows either the buyable icon or its locked one. It also plays the preview click sound on
	/// every call, including the call made from Start.
	/// </summary>
	public void  CheckAllowedTowers()
	{
        GameGlobals.AudioManager.PlaySoundOnce(GameGlobals.AudioManager.audioClips.towerPreviewButtonClicked);

		// barrack is on 3 the highest index
		// pulls the list of towerSettings of the current level to check which tower is allowed to buy on this map
        if (!GameGlobals.levelSession.LevelSettings.m_difficult[(int)GameGlobals.levelSession.LevelSettings.m_currentDifficult].m_towerSettings[(int)TowerType.Barracks].m_towerAllowed)
		{
			barrackIcon.SetActive (false);
			lockedBarrackIcon.SetActive (true);
		} else
		{
			barrackIcon.SetActive (true);
			lockedBarrackIcon.SetActive (false);
		}

		// gunTower is on 0 the lowest index
        if (!GameGlobals.levelSession.LevelSettings.m_difficult[(int)GameGlobals.levelSession.LevelSettings.m_currentDifficult].m_towerSettings[(int)TowerType.GunTower].m_towerAllowed)
        {
			guntowerIcon.SetActive (false);
			lockedGuntowerIcon.SetActive (true);

		} else
		{
			guntowerIcon.SetActive (true);
			lockedGuntowerIcon.SetActive (false);
		}
        // rocket tower is on 1
        if (!GameGlobals.levelSession.LevelSettings.m_difficult[(int)GameGlobals.levelSession.LevelSettings.m_currentDifficult].m_towerSettings[(int)TowerType.RocketTower].m_towerAllowed)
        {
			rockettowerIcon.SetActive (false);
			lockedRockettowerIcon.SetActive (true);
		} else
		{
			rockettowerIcon.SetActive (true);
			lockedRockettowerIcon.SetActive (false);
		}

		// technomancer is on 2
        if (!GameGlobals.levelSession.LevelSettings.m_difficult[(int)GameGlobals.levelSession.LevelSettings.m_currentDifficult].m_towerSettings[(int)TowerType.Technomancer].m_towerAllowed)
        {
			technomancerIcon.SetActive (false);
			lockedTechnomancerIcon.SetActive (true);

		} else
		{
			technomancerIcon.SetActive (true);
			lockedTechnomancerIcon.SetActive (false);
		}
	}

    #endregion

    /// <summary>
    /// Two-click purchase. Clicking Guntower and then Guntower buys a gun tower; clicking Guntower
    /// and then Barracks only moves the selection. The click sound plays in both cases.
    /// </summary>
    public void ClickedIcon(TowerPlacementIcon icon)
	{
		// Locked spots ignore icon clicks; TowerPlacementInterfaceButton checks the same flag.
		if (m_lockedTowerSpot) return;

		if (selectedIcon == icon)
		{
			// buy the tower
			switch (icon)
			{
				case TowerPlacementIcon.Barracks:
                    BuyTower(TowerType.Barracks);
					break;
				case TowerPlacementIcon.Guntower:
					BuyTower(TowerType.GunTower);
					break;
				case TowerPlacementIcon.Rockettower:
					BuyTower(TowerType.RocketTower);
					break;
				case TowerPlacementIcon.Technomancer:
					BuyTower(TowerType.Technomancer);
					break;
			}
		} else
		{
			// The selection must change first, because ShowTowerPreview reads selectedIcon to pick
			// which sprites to swap.
			SelectIcon(icon);

            switch (selectedIcon)
            {
                case TowerPlacementIcon.Barracks:
                    ShowTowerPreview(TowerType.Barracks);
                    break;
                case TowerPlacementIcon.Guntower:
                    ShowTowerPreview(TowerType.GunTower);
                    break;
                case TowerPlacementIcon.Rockettower:
                    ShowTowerPreview(TowerType.RocketTower);
                    break;
                case TowerPlacementIcon.Technomancer:
                    ShowTowerPreview(TowerType.Technomancer);
                    break;
            }
        }

        GameGlobals.AudioManager.PlaySoundOnce(GameGlobals.AudioManager.audioClips.towerPreviewButtonClicked);
    }

	/// <summary>
	/// If TryToBuyTower fails, the method returns with no change, so the selection and preview stay
	/// in place for another try.
	/// </summary>
	private void BuyTower(TowerType type)
	{
		if (!GlobalFunctions.Calc.TryToBuyTower(type))
			return;

        stickWithHead.SetActive(false);
        // Turning the interface off also hides the description and clears the selection
        // highlights.
        TurnInterfaceOff();
        hasTower = true;
        // Counts this purchase toward the tutorial tip for its type.
        TutorialTowerTips(type);

        // Checks if there is a running tutorial
        if (TTPManagement.CheckInstanceExist())
        {
            // Releases the lock set in Clicked so Deselect works again.
            tutorialLocked = false;
            // Pass the tower to the tipmanager
            FindObjectOfType<TipManager>().TowerWasBought(type);
        }

		// The preview is removed before the real tower spawns at the same position.
		if (towerPreviewGameobject != null)
		{
			PoolingManager.despawn (towerPreviewGameobject);
			towerPreviewGameobject = null;
		}

        // The spawned prefab must carry a TowerBase. It is placed at this spot's own position.
        TowerBase tower = PoolingManager.spawn(towerPrefabDict[type], this.gameObject.transform.position, Quaternion.identity).GetComponent<TowerBase>();
        tower.enabled = true;
        tower.gameObject.layer = clickable2LayerMask;
        //find rallypoint

        if (type == TowerType.Barracks)
        {
            // A barracks starts with its rally point at this spot's preset initialRallypoint.
            tower.GetComponent<Barracks>().objectRallypoint.transform.position = initialRallypoint.transform.position;
        }

        // Passes the tower this spot, the menu's world x and y, and the side the description box
        // is on.
        tower.SetReady(this, towerInterface.transform.position.x, towerInterface.transform.position.y, descriptionBoxRight);
    }

    /// <summary>
    /// Per-type countdown. A purchase while the count is above 0 decrements it; a purchase at 0
    /// fires that type's tip menu and resets the count. For example, GunTower starts at 2:
    /// purchases 1 and 2 take it from 2 to 1 to 0, and purchase 3 fires TipMenu1 and resets it to
    /// 2.
    /// </summary>
    private void TutorialTowerTips(TowerType _tower)
    {
        if (tutorialTip[(int)_tower] <= 0)
        {
            switch (_tower)
            {
                case TowerType.GunTower:
                    TutorialBase.instance.EvaluateTips(TutorialStep.TipMenu1);
                    tutorialTip[(int)_tower] = 2;
                    break;
                case TowerType.RocketTower:
                    TutorialBase.instance.EvaluateTips(TutorialStep.TipMenu2);
                    tutorialTip[(int)_tower] = 4;
                    break;
                case TowerType.Technomancer:
                    TutorialBase.instance.EvaluateTips(TutorialStep.TipMenu3);
                    tutorialTip[(int)_tower] = 3;
                    break;
                case TowerType.Barracks:
                    TutorialBase.instance.EvaluateTips(TutorialStep.TipMenu4);
                    tutorialTip[(int)_tower] = 1;
                    break;
            }
        }
        else
        {
            tutorialTip[(int)_tower]--;
        }
    }

    #region unlockTower
    /// <summary>
    /// Charges m_unlockPrice. On success it either plays the Unlock animation, whose animation
    /// event must call AnimationEventCallbackFinishedUnlockTower, or unlocks at once when no
    /// animator is set. On failure nothing changes.
    /// </summary>
    public void UnlockTower()
    {
        // the script tries to substract money if the level price is set to 0 it should always return true.
        if (GlobalFunctions.Calc.TryUnlockTower(m_unlockPrice) )
        {
            // With no braces, the if governs only the Play call, and the else below pairs with it
            // across the comment lines.
            if(m_unlockTowerVFX != null)
            // here can a unlock vfx be played..
            m_unlockTowerVFX.Play("Unlock");
            //afterAnimation AnimationEventCallbackFinishedUnlockTower() unlock this place and deactivate the unlockInterface
            else
            {
                AnimationEventCallbackFinishedUnlockTower();
            }
            
        }
    }

    /// <summary>
    /// Final unlock step: it hides the unlock interface and clears the lock, so icon clicks are
    /// accepted from then on.
    /// </summary>
    public void AnimationEventCallbackFinishedUnlockTower()
    {
        m_unlockInterfaceObject.SetActive(false);
        m_lockedTowerSpot = false;
    }
    #endregion

    /// <summary>
    /// Replaces any existing preview with a new pooled one of this type and sets both sprites of
    /// the selected icon by affordability. selectedIcon must already be one of the four tower icons
    /// for the activeIcons lookup to find it.
    /// </summary>
    public void ShowTowerPreview(TowerType type)
	{
		if (towerPreviewGameobject != null)
		{
			PoolingManager.despawn (towerPreviewGameobject);
			towerPreviewGameobject = null;
		}


		if (GlobalFunctions.Calc.EnoughMoneyToBuy(type))
		{
			activeIcons[selectedIcon][0].GetComponent<SpriteRenderer>().sprite = moneySpriteIcon;
			activeIcons[selectedIcon][1].GetComponent<SpriteRenderer>().sprite = moneyPriceSpriteIcon;
        }
		else
		{
			activeIcons[selectedIcon][0].GetComponent<SpriteRenderer>().sprite = noMoneySpriteIcon;
			activeIcons[selectedIcon][1].GetComponent<SpriteRenderer>().sprite = noMoneyPriceSpriteIcon;
		}

		towerPreviewGameobject = PoolingManager.spawn (towerPreviewPrefabDict[type], this.gameObject.transform.position, Quaternion.identity);
        // Unity's Ignore Raycast layer keeps raycasts from hitting the preview model.
        towerPreviewGameobject.layer = LayerMask.NameToLayer("Ignore Raycast");

        stickWithHead.SetActive(false);
	}

	/// <summary>
	/// Selects the icon for later buying. If the icon was already selected, false is returned (used to indicate that the tower shall be bought).
	/// </summary>
	/// <returns><c>true</c>, if icon was selected, <c>false</c> otherwise.</returns>
	/// <param name="icon">Icon.</param>
	private bool SelectIcon(TowerPlacementIcon icon)
	{
		if(selectedIcon != icon)
		{
			// None has no entry in activeIcons, so there is nothing to hide.
			if (selectedIcon != TowerPlacementIcon.None)
			{
                foreach(var currentObject in activeIcons[selectedIcon])
					currentObject.SetActive(false);
			}

			selectedIcon = icon;

			foreach (var currentObject in activeIcons[selectedIcon])
				currentObject.SetActive(true);

			// The description is built from selectedIcon, so it must come after the assignment.
			ShowDescriptionBox();

			return false;
		} 
		return true;
    }

    /// <summary>
    /// The shown price is the level-one template price for that tower type.
    /// </summary>
    private string GetTowerPrice(TowerType _towerType)
    {
        var towerTemplate = TemplateHolder.instance.towerTemplateDict[_towerType];

        return towerTemplate.level1Stats.price.ToString();
    }

	/// <summary>
	/// All four price labels are refilled on every call, whichever icon is selected.
	/// </summary>
	private void RefreshTowerPrices()
	{
		m_gunTowerPrice.text = GetTowerPrice(TowerType.GunTower);
		m_rocketTowerPrice.text = GetTowerPrice(TowerType.RocketTower);
		m_technomancerTowerPrice.text = GetTowerPrice(TowerType.Technomancer);
		m_barrackTowerPrice.text = GetTowerPrice(TowerType.Barracks);
	}

	private void ShowDescriptionBox()
	{
		towerDescriptionText.text = GetTowerDescr();

		towerDescriptionBox.SetActive(true);

		RefreshTowerPrices();

		m_towerAttack.text = GetTowerATK();
		// The cooldown row's parent is always hidden when the box is shown.
		m_towerCooldown.transform.parent.gameObject.SetActive(false);


	}

	/// <summary>
	/// Looks up the level-one tooltip key of the selected tower, localizes it and turns each
	/// &lt;br&gt; into a newline. None or a price value gives an empty string.
	/// </summary>
	private string GetTowerDescr()
	{
		string tmpDescription = "";
		switch (selectedIcon)
		{
			case TowerPlacementIcon.Guntower:
			tmpDescription = LocalizationManager.Localize(TemplateHolder.instance.towerTemplateDict[TowerType.GunTower].level1Stats.tooltip);
                break;
			case TowerPlacementIcon.Barracks:
			tmpDescription = LocalizationManager.Localize(TemplateHolder.instance.towerTemplateDict[TowerType.Barracks].level1Stats.tooltip); 
			break;
			case TowerPlacementIcon.Technomancer:
			tmpDescription = LocalizationManager.Localize(TemplateHolder.instance.towerTemplateDict[TowerType.Technomancer].level1Stats.tooltip);  
			break;
			case TowerPlacementIcon.Rockettower:
			tmpDescription = LocalizationManager.Localize(TemplateHolder.instance.towerTemplateDict[TowerType.RocketTower].level1Stats.tooltip); 
			break;
			default:
			tmpDescription = ""; 
			break;
		}
        tmpDescription = tmpDescription.Replace("<br>", "\n");

        return tmpDescription;
    }

	/// <summary>
	/// Gives the selected tower's level-one attackFrequency as text, or an empty string when no
	/// tower icon is selected.
	/// </summary>
	private string GetTowerCD()
	{
		string tmpDescription = "";
		switch (selectedIcon)
		{
			case TowerPlacementIcon.Guntower:
			tmpDescription = TemplateHolder.instance.towerTemplateDict[TowerType.GunTower].level1Stats.attackFrequency.ToString();
			break;
			case TowerPlacementIcon.Barracks:
			tmpDescription = TemplateHolder.instance.towerTemplateDict[TowerType.Barracks].level1Stats.attackFrequency.ToString(); 
			break;
			case TowerPlacementIcon.Technomancer:
			tmpDescription = TemplateHolder.instance.towerTemplateDict[TowerType.Technomancer].level1Stats.attackFrequency.ToString();  
			break;
			case TowerPlacementIcon.Rockettower:
			tmpDescription = TemplateHolder.instance.towerTemplateDict[TowerType.RocketTower].level1Stats.attackFrequency.ToString(); 
			break;
		}
		return tmpDescription;
	}

	/// <summary>
	/// Damage towers give "low - high", so 5 and 8 give "5 - 8"; barracks give their unit count.
	/// The result is wrapped in bold, colored rich-text tags.
	/// </summary>
	private string GetTowerATK()
	{
		string tmpDescription = "";
        switch (selectedIcon)
		{
			case TowerPlacementIcon.Guntower:
			tmpDescription = TemplateHolder.instance.towerTemplateDict[TowerType.GunTower].level1Stats.damage.damageLow + " - " + TemplateHolder.instance.towerTemplateDict[TowerType.GunTower].level1Stats.damage.damageHigh;
			break;
			case TowerPlacementIcon.Barracks:
            tmpDescription = TemplateHolder.instance.towerTemplateDict[TowerType.Barracks].level1Stats.barracks.numberOfUnits.ToString();
                break;
			case TowerPlacementIcon.Technomancer:
			tmpDescription = TemplateHolder.instance.towerTemplateDict[TowerType.Technomancer].level1Stats.damage.damageLow  +  " - " + TemplateHolder.instance.towerTemplateDict[TowerType.Technomancer].level1Stats.damage.damageHigh.ToString(); 
			break;
			case TowerPlacementIcon.Rockettower:
			tmpDescription = TemplateHolder.instance.towerTemplateDict[TowerType.RocketTower].level1Stats.damage.damageLow.ToString() + " - " + TemplateHolder.instance.towerTemplateDict[TowerType.RocketTower].level1Stats.damage.damageHigh.ToString(); 
			break;
		}

		return ("<color=#FFC300FF><b>"+tmpDescription+"</b></color>");
	}

	private void HideDescriptionBox()
	{
		towerDescriptionBox.SetActive(false);
	}

	#region iClickable

	/// <summary>
	/// Both tutorial steps are evaluated on every click of the spot, even when it holds a tower.
	/// The menu opens only when hasTower is false.
	/// </summary>
	public void Clicked ()
    {
        //evaluate tutorial
        TutorialBase.instance.EvaluateTutorial(TutorialStep.Ingame_BuildTowerHere);
        TutorialBase.instance.EvaluateTutorial(TutorialStep.Ingame_CallWaveHere);
        if (!hasTower)
        {
            // Allowed towers and prices are read again each time the menu opens.
            CheckAllowedTowers();

            RefreshTowerPrices();
            TurnInterfaceOn();

            if (TTPManagement.CheckInstanceExist())
            {
                FindObjectOfType<TipManager>().TowerPlacementClicked();
                // Holds the menu open against Deselect until a tower is bought.
                tutorialLocked = true;
            }
        }
    }

	/// <summary>
	/// Closes the menu and removes any preview. The placeholder comes back only if a preview
	/// existed.
	/// </summary>
	public void Deselect ()
	{
        if (tutorialLocked)
            return;
        TurnInterfaceOff();

        if (towerPreviewGameobject != null)
        {
            PoolingManager.despawn(towerPreviewGameobject);
            towerPreviewGameobject = null;
            stickWithHead.SetActive(true);
        }
	}
    #endregion 
    /// <summary>
    /// Activates the menu and starts its fade when a CanvasFader is present. Calls made while the
    /// menu is already open do nothing.
    /// </summary>
    public void TurnInterfaceOn()
	{
		if (!interfaceOn)
		{
            towerInterface.SetActive(true);
            if (towerInterface.GetComponent<CanvasFader>() != null)
            {
                towerInterface.GetComponent<CanvasFader>().TurnOn();
            }

            interfaceOn = true;
		}
	}

	/// <summary>
	/// Fades out through CanvasFader when one is present, or deactivates the menu directly
	/// otherwise. It then hides the description and clears the selection. It does nothing if the
	/// menu is already off.
	/// </summary>
	public void TurnInterfaceOff()
	{
		if (interfaceOn)
		{
            // one part is Fade the second is Deactivate the interface
            if (towerInterface.GetComponent<CanvasFader>() != null)
            {
                towerInterface.GetComponent<CanvasFader>().TurnOff();
            }
            else
            {
                towerInterface.SetActive(false);
            }
			interfaceOn = false;
            HideDescriptionBox();

            if (selectedIcon != TowerPlacementIcon.None)
            {
                foreach (var currentObject in activeIcons[selectedIcon])
                    currentObject.SetActive(false);

                selectedIcon = TowerPlacementIcon.None;
            }
        }
    }

    /// <summary>
    /// Click listener that SetupIcons adds to each icon; SetReady must run before any click.
    /// Deselecting any icon deselects the whole spot.
    /// </summary>
    public class TowerPlacementInterfaceButton : MonoBehaviour, IClickable
    {
        TowerPlacement relatedTowerPlacement;
        TowerPlacementIcon icon;

        public void Clicked()
        {
            // The same lock check as in ClickedIcon.
            if (!relatedTowerPlacement.m_lockedTowerSpot)
                relatedTowerPlacement.ClickedIcon(icon);
        }

        public void Deselect()
        {
            relatedTowerPlacement.Deselect();
        }

        public void SetReady(TowerPlacement towerPlacement, TowerPlacementIcon icon)
        {
            this.relatedTowerPlacement = towerPlacement;
            this.icon = icon;
        }

    }
}
