/*
 * Runs a barracks tower whose three soldiers are handled by a BarracksUnitManager, and passes
 * upgrades, stun state and rally commands to it. The player moves the rally point by touch.
 * ClickedRally arms the rally, and a touch that begins while it is armed starts a drag. Moved or
 * stationary touches slide objectRallypoint over the path collider within effectiveRange, and the
 * touch end either places the rally or drops it. A placed rally starts a one-second cooldown
 * coroutine that disarms the flag. A separate counter turns scavenged parts into ready droids, and
 * selectIndex picks entries from the three sound arrays.
 */
using System.Collections;   
using UnityEngine;

public class Barracks : TowerBase
{
    [Header("Barracks")]
    public GameObject objectRallyFlag;
    public BarracksUnitManager barracksUnitManager;
    public GameObject objectRallypoint;
    private bool rallypointIsActive;
    private bool mouseSettingRally;
    private bool rallyHasBeenPlaced;
    private bool readyToPlaceRally;
    private GameObject objectSurface;
    private CameraMovement m_cameraMovement;
    private Camera m_camera;

    [Header("BarrackSounds")]
    public AudioClip[] barrackSelect;
    public AudioClip[] barrackReposition;
    public AudioClip[] barrackSpawn;
    /// <summary>
    /// Index into barrackSelect, barrackReposition and barrackSpawn. It rises by one per basic
    /// upgrade, by one for a level-4 branch B and by two for branch A, and returns to 0 on sale, so
    /// each array needs an entry for every value it can reach.
    /// </summary>
    public int selectIndex;

    private const int partsPrNewDroid = 20;
    private const int maxReadyDroids = 3;
    public float respawnTime = 10f;
    public int scavagePrCollection = 1;
    private int partsScavanged;
    private int droidsReady;
    public float myRange;
    private bool m_unitsStunned = false;
    private Coroutine currentRallyPlacementCoolDownCoroutine;

    public int range_upgrade_state;
    public int respawn_upgrade_state;

    /// <summary>
    /// Adds scavagePrCollection parts only while fewer than three droids wait. Reaching 20 parts
    /// makes one droid and resets the count to 0, dropping any surplus: at 3 parts per call the
    /// seventh call reaches 21, yields a droid and leaves 0 parts.
    /// </summary>
    public void CollectScavangedParts() {
        if(this.droidsReady < Barracks.maxReadyDroids) {
            this.partsScavanged += this.scavagePrCollection;
            if(this.partsScavanged >= Barracks.partsPrNewDroid) {
                this.droidsReady++;
                this.partsScavanged = 0;
            }
        }
    }

    public bool CheckIfDroidIsReady() {
        if(this.droidsReady > 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Decrements with no floor of its own; CheckIfDroidIsReady is what tells callers whether a
    /// droid is there to take.
    /// </summary>
    public void UseReadyDroid() {
        this.droidsReady--;
    }

    #region TowerSkills

    /// <summary>
    /// selectIndex is raised before the sound plays, so the spawn clip for the new level is the one
    /// chosen; soldiers respawn after the base upgrade has run.
    /// </summary>
    public override void DoBasicUpgrade() {
        this.selectIndex += 1;
        GameGlobals.AudioManager.PlaySoundOnce(barrackSpawn[selectIndex]);
        base.DoBasicUpgrade();
        barracksUnitManager.RespawnAndUpgrade();
    }

    /// <summary>
    /// Only a real branch counts: it respawns the soldiers and advances the sound index. Branch A
    /// also registers all three soldiers with a droid manager from EventManager; through the
    /// as-casts, any soldier that is not a DroidUnit arrives there as null.
    /// </summary>
    public override void DoLvl4Upgrade(Lvl4Type lvl4){
        base.DoLvl4Upgrade(lvl4);
        if(lvl4 != Lvl4Type.None)
        {
            this.barracksUnitManager.RespawnAndUpgrade();
            this.selectIndex += 1;
            if(lvl4 == Lvl4Type.A)
            {
                this.selectIndex += 1;
                var droidManager = (EventManager.instance.AddDroidManager());
                droidManager.AddDroid(barracksUnitManager.objectSoldier1 as DroidUnit);
                droidManager.AddDroid(barracksUnitManager.objectSoldier2 as DroidUnit);
                droidManager.AddDroid(barracksUnitManager.objectSoldier3 as DroidUnit);
            }
        }
    }

    public override void UpgradeTowerSkill(TowerSkillNumber skillNumber){
        base.UpgradeTowerSkill(skillNumber);
        this.barracksUnitManager.UpgradeLvl4Skill(skillNumber);
        this.DeactivateInterface();
    }
    #endregion

    #region Awake, OnDisable, start, SetReady, SellTower, InitialiseSoldiers, Enable/Disable

    /// <summary>
    /// Type is set before base.Awake runs; the surface found by its tag is the collider that rally
    /// touches are raycast against.
    /// </summary>
    protected override void Awake()
    {
        this.objectSurface = GameObject.FindGameObjectWithTag("path_collider");
        this.barracksUnitManager = this.GetComponent<BarracksUnitManager>();
        this.Type = TowerType.Barracks;
        base.Awake();
    }

    /// <summary>
    /// Clears the scavenging counters, restores one part per collection, disarms all rally flags
    /// and cancels a pending cooldown, so a tower enabled again has no rally in progress and no
    /// stored droids.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        this.partsScavanged = 0;
        this.droidsReady = 0;
        this.scavagePrCollection = 1;
        this.rallypointIsActive = false;
        this.mouseSettingRally = false;
        this.rallyHasBeenPlaced = false;
        this.readyToPlaceRally = false;
        this.m_unitsStunned = false;

        if(this.currentRallyPlacementCoolDownCoroutine != null)
        {
            this.StopCoroutine(this.currentRallyPlacementCoolDownCoroutine);
            this.currentRallyPlacementCoolDownCoroutine = null;
        }
    }

    new void Start() {
        this.myRange = this.stats.range;

        GameGlobals.AudioManager.PlaySoundOnce(barrackSpawn[0]);
        this.m_cameraMovement = GameGlobals.MainCamera.GetComponent<CameraMovement>();
        this.m_camera = GameGlobals.MainCamera;
    }

    /// <summary>
    /// Upgrades are applied before the manager's SetReady, so the manager is handed a tower whose
    /// values already include them.
    /// </summary>
    override public void SetReady(TowerPlacement _towerSpot, float _interfaceX, float _interfaceY, bool _descriptionBoxRight){
        base.SetReady(_towerSpot, _interfaceX, _interfaceY, _descriptionBoxRight);
        this.ApplyUpgrades();
        this.barracksUnitManager.SetReady(this);
    }

    public override void SellTower()
    {
        this.barracksUnitManager.DestroyUnits();
        this.selectIndex = 0;
        base.SellTower();
    }

    public void InitialiseSoldiers(){
        if(this.barracksUnitManager != null){
            barracksUnitManager.RespawnAndUpgrade();
        }
    }


    private void ApplyUpgrades() {
        var towerUpgradeTypes = UpgradeFunctions.GetUpgradeTypesPrGroup(UpgradeGroupType.Barracks);
        foreach (var towerUpgradeType in towerUpgradeTypes) {
            UpgradeFunctions.ApplyTowerUpgrade(towerUpgradeType, this);
        }
    }

    #endregion
    #region display

    // Update is called once per frame
    void Update()
    {
        // Passes the tower's stun to all three soldiers once; the else branch clears it once the
        // tower is no longer stunned.
        if(this.m_towerStuned && !this.m_unitsStunned)
        {
            this.barracksUnitManager.objectSoldier1.m_unitStunned = true;
            this.barracksUnitManager.objectSoldier2.m_unitStunned = true;
            this.barracksUnitManager.objectSoldier3.m_unitStunned = true;
            this.m_unitsStunned = true;
        }
        else if(!this.m_towerStuned && this.m_unitsStunned)
        {
            this.barracksUnitManager.objectSoldier1.m_unitStunned = false;
            this.barracksUnitManager.objectSoldier2.m_unitStunned = false;
            this.barracksUnitManager.objectSoldier3.m_unitStunned = false;
            this.m_unitsStunned = false;
        }

        // While the rally is armed, the range circle is forced visible every frame; it is hidden
        // after a touch ends with a drop.
        if(this.rallypointIsActive) {
            this.visibleRadiusObject.SetActive(true);
        }

        if(m_towerStuned)
        {
            return;
        }

		if(Input.touchCount > 0)
		{
            var touch0 = Input.touches[0];
			if(this.rallypointIsActive)
			{
				// Camera movement is turned back on at the start of each armed frame; a surface
				// hit during a drag or drop turns it off again so the view does not pan.
				m_cameraMovement.m_canCameraMove = true;
				// Only the first touch is read. A drag can start only if no rally has been placed
				// since the last ClickedRally armed it.
				if(touch0.phase == TouchPhase.Began && !this.rallyHasBeenPlaced)
				{
					this.mouseSettingRally = true;
				}
				if(touch0.phase == TouchPhase.Ended && this.mouseSettingRally) {
					this.SetRallyInactive();
					RaycastHit hit;
					if(this.objectSurface.GetComponent<Collider>().Raycast(m_camera.ScreenPointToRay(touch0.position), out hit, 100.0f)){
						m_cameraMovement.m_canCameraMove = false;
						var targetPos = hit.point;
						var myPos = transform.position;
						// Heights are zeroed so the range test compares horizontal distance only.
						targetPos.y = 0f;
						myPos.y = 0f;
						// A drop at or beyond effectiveRange returns without placing, and
						// objectRallypoint stays where the drag last left it.
						if(Vector3.Distance(targetPos, myPos) >= this.effectiveRange) {
							return;
						}
                        this.RallyPlaced();
                    }
					this.visibleRadiusObject.SetActive(false);
				}
			}

            // During a drag the flag follows the finger only inside effectiveRange and otherwise
            // stays at its last valid spot. Example: with range 5 and the finger 6 units away, the
            // flag does not move.
            if(touch0.phase == TouchPhase.Moved || touch0.phase == TouchPhase.Stationary)
            {
                if(this.mouseSettingRally && this.objectSurface.GetComponent<Collider>().Raycast(m_camera.ScreenPointToRay(touch0.position), out RaycastHit hit, 100.0f)){
					m_cameraMovement.m_canCameraMove = false;
                    var targetPos = hit.point;
                    var myPos = transform.position;
					targetPos.y = 0f;
					myPos.y = 0f;
					if(Vector3.Distance(targetPos, myPos) <= this.effectiveRange) {
						this.objectRallypoint.transform.position = targetPos;
					}
                }
            }
        }
    }
    #endregion

    public override void CheckTowerLevelAndUpgrade(){
        this.barracksUnitManager.CheckTowerLevelAndUpgrade(this);
    }

    public override void RemoveTowerUpgrades(){
        barracksUnitManager.RemoveTowerUpgrades(this);
    }

    public void ClickedRally(){
        GameGlobals.AudioManager.PlaySoundOnce(barrackSelect[selectIndex]);
        if(!this.rallypointIsActive) {
            this.objectRallyFlag.SetActive(true);
            this.rallypointIsActive = true;
            this.rallyHasBeenPlaced = false;
        }
        else {
            this.SetRallyInactive();
        }
    }

    private void SetRallyInactive() {
        this.objectRallyFlag.SetActive(false);
        this.rallypointIsActive = false;
        this.readyToPlaceRally = false;
    }

    /// <summary>
    /// Resets the drag flags and marks the rally placed, so no new drag starts until the rally is
    /// armed again. It stops any earlier cooldown so only one coroutine can disarm the flag.
    /// </summary>
    private void RallyPlaced() {
        GameGlobals.AudioManager.PlaySoundOnce(barrackReposition[selectIndex]);
        this.m_cameraMovement.m_canCameraMove = true;
        this.readyToPlaceRally = false;
        this.mouseSettingRally = false;
        this.rallyHasBeenPlaced = true;
        this.rallypointIsActive = false;
        if(this.currentRallyPlacementCoolDownCoroutine != null)
        {
            this.StopCoroutine(this.currentRallyPlacementCoolDownCoroutine);
        }
        this.currentRallyPlacementCoolDownCoroutine = this.StartCoroutine(this.RallyPlacementCoolDown());
        this.barracksUnitManager.RallyPointPlaced();
    }

    /// <summary>
    /// After one second, measured by WaitForSecondsTimeManager, the flag is hidden and the handle
    /// cleared, so OnDisable and RallyPlaced only stop a coroutine that is still running.
    /// </summary>
    private IEnumerator RallyPlacementCoolDown()
    {
        yield return new WaitForSecondsTimeManager(1f);
        this.SetRallyInactive();
        this.currentRallyPlacementCoolDownCoroutine = null;
    }
    #region Upgrades
    public void UpgradeUnitLife(float amount) {
        this.barracksUnitManager.UpgradeUnitLife(amount);
    }
    public void ReduceRespawnTime(float amount) {
        // Cuts respawnTime by amount percent of its current value: 10 s with 20 gives 8 s, and
        // repeated calls compound.
        this.respawnTime = this.respawnTime - ((this.respawnTime / 100) * amount);
    }
    public void RegnenerationPacks(float amount) {
        this.barracksUnitManager.RegnenerationPacks(amount);
    }
    public void QuickInjection(float amount) {
        this.barracksUnitManager.QuickInjection(amount);
    }
    public void AttackSpeedUpgrade(float amount) {
        this.barracksUnitManager.AttackSpeedUpgrade(amount);
    }
    public void AutomaticScavanger(int amount) {
        this.scavagePrCollection += amount;
    }
    /// <summary>
    /// Grows myRange by 5, 10 or 15 percent for states 1 to 3 and leaves it unchanged for any other
    /// state. Each call compounds on the current value, so 10 at state 2 becomes 11.
    /// </summary>
    public void RangeUpgrade() {
        switch(this.range_upgrade_state) {
            case 1:
                this.myRange = this.myRange + ((this.myRange / 100) * 5);
            break;
            case 2:
                this.myRange = this.myRange + ((this.myRange / 100) * 10);
            break;
            case 3:
                this.myRange = this.myRange + ((this.myRange / 100) * 15);
            break;
        }
    }
    /// <summary>
    /// Shortens respawnTime by 20, 30 or 40 percent for states 1 to 3, compounding per call: 10 s
    /// at state 3 becomes 6 s.
    /// </summary>
    public void RespawnUpgrade() {
        switch(this.respawn_upgrade_state) {
            case 1:
                this.respawnTime = this.respawnTime - ((this.respawnTime / 100) * 20);
            break;
            case 2:
                this.respawnTime = this.respawnTime - ((this.respawnTime / 100) * 30);
            break;
            case 3:
                this.respawnTime = this.respawnTime - ((this.respawnTime / 100) * 40);
            break;
        }

    }
    #endregion
}
