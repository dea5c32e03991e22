/*
 * Runs one level's match state: energy, lives, kill count, wave label, pausing, and the win and
 * loss screens. Enemies report through CollectBounty and destroyLife, which can raise killCount
 * and call CheckIfWon; that either opens the next wave or starts the delayed win sequence. Winning
 * freezes animators and particle systems, computes stars and credits, saves progress and animates
 * the won-screen counters, while losing pauses and shows the lost menu. Pausing stores the
 * TimeManager game speed so resuming restores it. Purchased upgrades are read once at start and
 * adjust starting energy, bounty energy and credits.
 */
using System.Collections;
using Colorful;
using SmartLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Manages the current game
/// </summary>
public class GameController : MonoBehaviour
{
    #region VARIABLES

    /// <summary>
    /// Set in Awake, so other objects can reach the controller from their Start onward.
    /// </summary>
    public static GameController instance;

    public Glitch m_cameraGlitchEffectMainCamera;

    public float m_cameraGlitchEffectDuration = 2f;
    /// <summary>
    /// Once lives fall to this value or lower, every further life loss triggers the glitch effect
    /// and a vibration.
    /// </summary>
    public int m_cameraGlitchEffectMinimumLive = 2;

    /// <summary>
    /// Counts enemies killed and enemies that cost a life, so the win check can reach the wave
    /// total either way.
    /// </summary>
    public int killCount;
    public int energy;
    public int life = 10;

    public bool won;

    public Button reinforcementButton;
    public Button menuButton;
    public Button speedUpButton;
    public Button heroSpecialSkillLvl1;
    public Button heroSpecialSkillLvl2;
    public Button heroSpecialSkillLvl3;

    public Text energyText;
    public Text livesText;
    public Text waveText;

    public GameObject inGameMenu;
    public GameObject reportMenu;
    public GameObject gameWonMenuOne;
    public GameObject gameWonMenuTwo;
    public Text kills;
    public int killsInt;

    public GameObject energyTreatPrefab;

    public Text enegieLeft;
    public int enegieLeftInt;


    public Text creditsAccumulated;
    public int creditsAccumulatedInt;

    public Text totalCredits;
    public int totalCreditsInt;

    public GameObject gameLostMenu;

    [HideInInspector]
    public Waves waves;

    public float nextWaveButtonTime = 8f;

    public float gameSpeed = 1f;

    public float gameWonValueDisplayDuration = 3f;

    public bool gameOver;

    bool ingameButtonsActive = false;
    public bool IngameButtonsActive { get { return ingameButtonsActive; } }

    public int starsInt = 13;

    readonly ImperialCreditsManager creditManager = new ImperialCreditsManager();
    readonly StarsManager starsManager = new StarsManager();
    public Sprite blue;
    public Sprite gold;

    /// <summary>
    /// One slot per WonState, indexed by the enum's integer value, so those values must stay below
    /// 5.
    /// </summary>
    readonly Coroutine[] wonStateValueIncrementerCoroutines = new Coroutine[5];

    Image im;

    #endregion

    #region Setup

    public delegate void BroadCaster();
    public static event BroadCaster moneyUpdatedBroadcaster;

    public float m_speedUpValue = 2f;

    void Awake()
    {
        instance = this;
    }

    private void OnDisable()
    {
        // Resets the global time scale so a zero scale written by Update does not outlast this
        // controller.
        Time.timeScale = 1.0f;
    }
    void Start()
    {
        Initialise();
    }

    private void Initialise()
    {
		GameGlobals.GameSession.wasLastPlayedLevelWon = false;

        waves = Waves.instance;

        // Starting energy is the starting credit of the currently selected difficulty.
        energy = GameGlobals.levelSession.LevelSettings.m_difficult[(int)GameGlobals.levelSession.LevelSettings.m_currentDifficult].startingCredit;

        // A restart earned by watching the lost menu's ad starts with the bonus energy it offered.
        if (mySave.save.restart)
        {
            // With a bonusPercentage of 1.5 and 100 starting energy, the bonus is CeilToInt(100 *
            // 0.5) = 50, giving 150.
            energy += Mathf.CeilToInt(energy * (gameLostMenu.GetComponentInChildren<LostMenu>(true).bonusPercentage - 1));
            mySave.save.restart = false;
            mySave.save.Save();
        }

        SetUIText();
        ActivateIngameButtons();


        Time.timeScale = 1.0f;

        // Runs after the restart bonus, so a percentage upgrade on energy is applied to the
        // already boosted amount.
        CheckUpgrades();

    }

    void SetUIText()
    {
        energyText.text = energy.ToString();
        livesText.text = life.ToString();
        waveText.text = GetWavesText(true);
    }

    /// <summary>
    /// Before the first wave it shows "0 / N"; afterwards currentWaveNumber + 1, e.g. wave number 0
    /// of 5 shows "1 / 5".
    /// </summary>
    string GetWavesText(bool onInit = false)
    {
       return  onInit? 
            "0 / " + waves.GetMasterWavesCount().ToString() : 
            (waves.currentWaveNumber + 1).ToString() +" / " + waves.GetMasterWavesCount().ToString();
    }

    public GameObject ScoreManager;

    // Button Managers
    public void Button_SpeedUp()
    {

        im = speedUpButton.GetComponent<Image>();
        // Toggles between normal and boosted speed: a scale from 0.3 to 1 becomes m_speedUpValue
        // with the blue sprite, a scale of 2 or more returns to 1 with the gold sprite, and a
        // paused scale of 0 matches neither branch.
        if (Singleton<TimeManager>.instance.GetSet_ScaleTimeGame <= 1
            && Singleton<TimeManager>.instance.GetSet_ScaleTimeGame >= 0.3f)
        {
            Singleton<TimeManager>.instance.GetSet_ScaleTimeGame = m_speedUpValue;


            im.sprite = blue;
        }
        else if (Singleton<TimeManager>.instance.GetSet_ScaleTimeGame >= 2
            && Singleton<TimeManager>.instance.GetSet_ScaleTimeGame >= 0.3f)
        {
            Singleton<TimeManager>.instance.GetSet_ScaleTimeGame = 1;
            im.sprite = gold;
        }
    }

    #endregion

    #region Game Updated Items

    void Update()
    {
        // Until the level ends, Time.timeScale is rewritten every frame from isPaused, so play
        // speed changes go through TimeManager rather than Time.timeScale.
        if (!won && !gameOver)
        {
            if (isPaused)
            {
                Time.timeScale = 0f;
            }
            else
            {
                Time.timeScale = 1.0f;
            }
        }
    }

    public void NewWave()
    {
        waveText.text = GetWavesText();
    }

    public void destroyLife(int desctructionAmount)
    {
        // Lives can go below zero here; checkLife clamps them to 0.
        life -= desctructionAmount;

        // With the default threshold of 2, dropping from 3 to 2 lives starts the glitch and every
        // later hit repeats it.
        if (life <= m_cameraGlitchEffectMinimumLive)
        {
            StartCoroutine(GlitchEffect());
            Handheld.Vibrate();
        }

        // checkLife may call Lost and set gameOver, in which case the leaked enemy is not counted
        // towards winning.
        checkLife();

        if (!gameOver)
        {
            killCount += 1;

            CheckIfWon();
        }
    }

    IEnumerator GlitchEffect()
    {
        m_cameraGlitchEffectMainCamera.enabled = true;
        yield return new WaitForSecondsTimeManager(m_cameraGlitchEffectDuration);
        m_cameraGlitchEffectMainCamera.enabled = false;
    }

    void checkLife()
    {
        if (life <= 0)
        {
            life = 0;
            Lost();
        }

        livesText.text = life.ToString();
    }

    public int GetLives()
    {
        return life;
    }

    public int myEnergy;

    private bool hasEnergyThieves = false;
    private float energyThievesAmount = 0.0f;
    public void CollectBounty(int energyAmount, int creditAmount, bool countTheKill)
    {
        // The bonus is a percentage of the bounty: 25 energy with a 20 upgrade adds 0.25 * 20 = 5,
        // giving 30; dividing by 100f keeps small bounties from rounding to zero before
        // multiplying.
        if (hasEnergyThieves)
        {
            energyAmount += Mathf.RoundToInt((energyAmount / 100f) * energyThievesAmount);
        }

        energy += energyAmount;
        // myEnergy sums only bounty energy, not starting energy or wave rewards.
        myEnergy += energyAmount;

        UpdateEnergyText();

        // Bounties that are not kills add energy without touching credits or the win check.
        if (countTheKill)
        {
            creditManager.AddICreditsForKill(creditAmount);
            killCount += 1;
            CheckIfWon();
        }
    }

    public void UpdateInterfaceButtons()
    {
        // The event is null when nothing has subscribed, so it is checked before raising.
        if (moneyUpdatedBroadcaster != null)
            moneyUpdatedBroadcaster();
    }


    public void UpdateEnergyText()
    {
        energyText.text = energy.ToString();
        UpdateInterfaceButtons();
    }

    public void UpdateLivesText()
    {
        livesText.text = life.ToString();
    }

    // Checks if player has killed all enemies
    public void CheckIfWon()
    {
        if (killCount >= waves.GetTotalNumberOfEnemies())
        {
            Won();
        }
        // Most linear campaign levels contain a single wave.
        // Lets support winning on the wave anyway.
        else if (killCount == waves.GetEnemiesToWinWave())
        {
            waves.StartNextWaveButton();
        }
    }

    public void Won()
    {
        StartCoroutine(Wait(2f));
    }

    IEnumerator Wait(float time)
    {
        // Scaled time, so a paused or sped-up game changes how long this delay takes.
        yield return new WaitForSeconds(time);

        // Kills after the last one call Won again; only the first call to get here wins the level.
        if (won)
            yield break;

        // The found arrays are kept in onPauseFound fields because the saved enable states are
        // matched to them by index.
        onPauseFoundAnimators = FindObjectsOfType(typeof(Animator)) as Animator[];
        SetAnimatorsEnabled(onPauseFoundAnimators, false);
        
        onPauseFoundParticleSystems = FindObjectsOfType(typeof(ParticleSystem)) as ParticleSystem[];
        SetParticleSystemsEnabled(onPauseFoundParticleSystems, false);

        won = true;


        // currentLevel advances only when currentInt has reached it, e.g. currentInt 4 and
        // currentLevel 4 gives 5, while currentInt 2 leaves it at 4.
        if (mySave.save.currentInt >= mySave.save.currentLevel)
        {
            mySave.save.currentLevel++;
        }

        // Stars are computed first because the star credit bonus and the saved star count both
        // depend on them.
        starsManager.CalculateStars();

        creditManager.AddICreditsForNewStars(starsManager.GetNewStarsEarned());
        // Totals are computed after the star bonus is added, so the accumulated credits saved next
        // include it.
        creditManager.CalculateTotalEarnedICredits();

        

        mySave.save.ApplyDictionary(GameGlobals.levelSession.LevelSettings.levelId, starsManager.TotalStarCountEarned, GameGlobals.levelSession.LevelSettings.m_currentDifficult);
        SaveNewStandardCurrencyEarned(creditManager.GetICreditsAccumulated());
    
        SaveLevelProgress(starsManager.TotalStarCountEarned);

        SetupWinningOverlay();

        if (Singleton<TTPManagement>.CheckInstanceExist())
        {
            FindObjectOfType<TutorialManager>().ButtonListener();
        }

        GameGlobals.GameSession.wasLastPlayedLevelWon = true;
    }

    private GameController.OnDisabledEnableStates[] onDisabledAnimatorEnableStates;
    private GameController.OnDisabledEnableStates[] onDisabledParticleSystemEnableStates;

    /// <summary>
    /// Disabling records each animator's prior state in an array parallel to the input; enabling
    /// re-enables only those recorded as enabled, so it must receive the same array in the same
    /// order.
    /// </summary>
    private void SetAnimatorsEnabled(Animator[] animators, bool enable)
	{
		if (animators == null)
			return;

        // Nothing to restore if no disabling pass has recorded states.
        if (enable && onDisabledAnimatorEnableStates == null)
            return;

		int length = animators.Length;

		if (!enable)
		{
            onDisabledAnimatorEnableStates = new OnDisabledEnableStates[length];

            for (int i = 0; i < length; ++i)
			{
				// Inactive objects are marked Ignore so the restore pass leaves them alone.
				if (!animators[i].gameObject.activeInHierarchy || animators[i].gameObject.layer == 32)
                {
                    onDisabledAnimatorEnableStates[i] = OnDisabledEnableStates.Ignore;
                    continue;
				}

				bool previousEnabledState = animators[i].enabled;
                onDisabledAnimatorEnableStates[i] = previousEnabledState ? OnDisabledEnableStates.Enabled : OnDisabledEnableStates.Disabled;
				// Already disabled animators are recorded as Disabled and stay disabled on
				// restore.
				if(previousEnabledState) animators[i].enabled = false;
			}

			return;
		}

		for (int i = 0; i < length; ++i)
		{
            if (onDisabledAnimatorEnableStates[i] == OnDisabledEnableStates.Ignore)
                continue;

            if (onDisabledAnimatorEnableStates[i] == OnDisabledEnableStates.Enabled)
                animators[i].enabled = true;
		}
	}

    /// <summary>
    /// Same record-and-restore scheme as SetAnimatorsEnabled, using isPlaying as the prior state
    /// and pausing instead of disabling.
    /// </summary>
    private void SetParticleSystemsEnabled(ParticleSystem[] particleSystems, bool enable)
    {
        if (particleSystems == null)
            return;

        if (enable && onDisabledParticleSystemEnableStates == null)
            return;

        int length = particleSystems.Length;

        if (!enable)
        {
            onDisabledParticleSystemEnableStates = new OnDisabledEnableStates[length];

            for (int i = 0; i < length; ++i)
            {
                if (!particleSystems[i].gameObject.activeInHierarchy || particleSystems[i].gameObject.layer == 32)
                {
                    onDisabledParticleSystemEnableStates[i] = OnDisabledEnableStates.Ignore;
                    continue;
                }

                bool previousEnabledState = particleSystems[i].isPlaying;
                onDisabledParticleSystemEnableStates[i] = previousEnabledState ? OnDisabledEnableStates.Enabled : OnDisabledEnableStates.Disabled;
                // The false argument pauses only this system, not its children; children found
                // separately get their own entry.
                if (previousEnabledState)
                    particleSystems[i].Pause(false);
            }

            return;
        }

        for (int i = 0; i < length; ++i)
        {
            // The Unity null check skips systems destroyed since they were paused.
            if (onDisabledParticleSystemEnableStates[i] == OnDisabledEnableStates.Ignore || particleSystems[i] == null)
                continue;

            if (onDisabledParticleSystemEnableStates[i] == OnDisabledEnableStates.Enabled)
                particleSystems[i].Play(false);
        }
    }

    private enum OnDisabledEnableStates : byte
    {
        Ignore,
        Enabled,
        Disabled
    }

    public void KeepBounty()
    {
        // Same credit steps as the win path but without the star bonus, adding the accumulated
        // credits to the profile currency.
        creditManager.CalculateTotalEarnedICredits();

        GameController.SaveNewStandardCurrencyEarned(creditManager.GetICreditsAccumulated());
    }

    private void SetupWinningOverlay()
    {
        GetComponent<WinReward>().SetReward();
        gameWonMenuOne.SetActive(true);

        // Each won-screen counter counts up to what this level earned for it.
        foreach (WonState state in System.Enum.GetValues(typeof(WonState)))
        {
            // Each counter coroutine is stored so the slot reflects whether that counter is still
            // running.
            wonStateValueIncrementerCoroutines[(int)state] = StartCoroutine(WonStateValueIncrementer(creditManager.GetICreditsEarned(state), state));
        }

        // Blocks opening the in-game menu while the won overlay is showing.
        menuButton.interactable = false;
    }

    private IEnumerator WonStateValueIncrementer(int destinationValue, WonState myState)
    {
        // Real time is used so the counters run at the same pace whatever the game time scale is.
        var endTime = Time.realtimeSinceStartup + gameWonValueDisplayDuration;
        var interpolateTime = 0.0f;

        while (System.Math.Abs(interpolateTime - 1) > 0.001f)
        {
            // interpolateTime rises from 0 at start to 1 after gameWonValueDisplayDuration
            // seconds; with a duration of 3 and 1.5 s elapsed it is 0.5, so a target of 40 shows
            // 20.
            interpolateTime = 1 - ((endTime - Time.realtimeSinceStartup) / gameWonValueDisplayDuration);
            UpdateWonStateValue(myState, Mathf.CeilToInt(Mathf.Lerp(0, destinationValue, interpolateTime)));
            yield return null;
        }

        // Clearing the slot marks this state's counter as finished.
        wonStateValueIncrementerCoroutines[(int)myState] = null;
    }

    void UpdateWonStateValue (WonState _state, int _value)
	{
		switch (_state)
		{
			case WonState.kills:
				killsInt = _value;
				kills.text = _value.ToString();
				break;

			case WonState.energieLeft:
				enegieLeftInt = _value;
				enegieLeft.text = _value.ToString();
				break;

			case WonState.creditsAccumulated:
				creditsAccumulatedInt = _value;
				creditsAccumulated.text = _value.ToString();
				break;

			case WonState.creditsTotal:
				totalCreditsInt = _value;
				totalCredits.text = _value.ToString();
				break;

			// Stars have no text label; only the value is stored.
			case WonState.stars:
                starsInt = _value;
				break;

			default:
				throw new System.ComponentModel.InvalidEnumArgumentException();
		}
	}

    private static void SaveLevelProgress(int starCountEarned)
    {
        // Convert.ToUInt32 throws on a negative id or star count.
        GameGlobals.PlayerProfile.uniqueGameData.campaignProgress.SetLevelProgress(System.Convert.ToUInt32(GameGlobals.levelSession.LevelSettings.levelId),
            GameGlobals.levelSession.LevelSettings.m_currentDifficult.ToLevelDifficulty(), System.Convert.ToUInt32(starCountEarned));
    }

    public static void SaveNewStandardCurrencyEarned(int standardCurrencyEarned)
    {
        // A negative amount makes Convert.ToUInt32 throw, so only non-negative earnings can be
        // added.
        GameGlobals.PlayerProfile.uniqueGameData.StandardCurrency += System.Convert.ToUInt32(standardCurrencyEarned);
    }

    public void GetWaveReward(int amount)
    {
        // Wave rewards bypass the bounty upgrade bonus and do not count as kills.
        energy += amount;

        UpdateEnergyText();
    }

    void Lost()
    {
        // Paused before gameOver is set; after that Update no longer writes Time.timeScale.
        PauseGame();

        gameOver = true;

        gameLostMenu.SetActive(true);

        m_cameraGlitchEffectMainCamera.enabled = false;
    }
    #endregion

    #region Inputs

    // Restart the Game
    public void restart()
    {
        // Resets the game speed before reloading so the reloaded level does not start paused or
        // sped up.
        Singleton<TimeManager>.instance.GetSet_ScaleTimeGame = 1F;
        isPaused = false;
        
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    // Back to Menu
    public void GoToCampaignMenu()
    {
        Singleton<TimeManager>.instance.GetSet_ScaleTimeGame = 1F;
        isPaused = false;

        // Loads build index 0 with the game speed reset as for restart.
        LoadingManager.LoadScene(0);
    }
    #endregion

    #region New InGameMenus

    [HideInInspector] public bool isPaused = false;
    float prePauseScaleTimeGame;

    Animator[] onPauseFoundAnimators;
    ParticleSystem[] onPauseFoundParticleSystems;

    public bool menuOn;

    /// <summary>
    /// Repeated calls are ignored so the stored pre-pause speed is not overwritten with 0.
    /// </summary>
    public void PauseGame()
    {
        if (isPaused)
            return;

        isPaused = true;

        // Stored so ResumeGame can bring back a sped-up game rather than normal speed.
        prePauseScaleTimeGame = Singleton<TimeManager>.instance.GetSet_ScaleTimeGame;
        Singleton<TimeManager>.instance.GetSet_ScaleTimeGame = 0f;

        DeActivateIngameButtons();
    }

    public void ResumeGame()
    {
        if (!isPaused)
            return;

        isPaused = false;

        Singleton<TimeManager>.instance.GetSet_ScaleTimeGame = prePauseScaleTimeGame;

        ActivateIngameButtons();
    }

    // Volume Manager
    public void SetAudioVolume(Slider slider)
    {
        AudioListener.volume = slider.value;
    }

    public void ActivateMenu()
    {
        inGameMenu.SetActive(true);
        PauseGame();
        // The input handler's flag is kept in step with the menu being open.
        Singleton<InputHandler>.instance.menuOn = true;
    }

    public void DeActivateMenu()
    {
        ResumeGame();
        inGameMenu.SetActive(false);
        Singleton<InputHandler>.instance.menuOn = false;
    }

    public void ActivateReportForm()
    {
        reportMenu.SetActive(true);
        PauseGame();
        Singleton<InputHandler>.instance.reportOn = true;
    }

    public void DeActivateReportForm()
    {
        ResumeGame();
        reportMenu.SetActive(false);
        Singleton<InputHandler>.instance.reportOn = false;
    }



    //Ingame Button in and out
    void DeActivateIngameButtons()
    {
        reinforcementButton.interactable = false;
        speedUpButton.interactable = false;
        ingameButtonsActive = false;

        // Wave buttons belong to the level settings, so they are switched with the in-game
        // buttons.
        GameGlobals.levelSession.LevelSettings.SetWaveButtonsInteractable(false);
    }

    void ActivateIngameButtons()
    {
        reinforcementButton.interactable = true;
        speedUpButton.interactable = true;
        ingameButtonsActive = true;

        GameGlobals.levelSession.LevelSettings.SetWaveButtonsInteractable(true);
    }


    #endregion

    #region UpgradeFunctions

    void CheckUpgrades()
    {
        // Check for GP upgrades
        CheckForEnergyHoarders();
        CheckForEnergyThieves();
        CheckForBountyHunters();
    }

    private void CheckForEnergyHoarders()
    {
        if(UpgradeFunctions.CheckIfBought(UpgradeType.GPUp_EnergyHoarders) == true)
        {
            var amount = UpgradeFunctions.GetUpgradeFloatAmount(UpgradeType.GPUp_EnergyHoarders);
            // The upgrade adds a percentage of current energy, e.g. 150 energy and an amount of 10
            // adds 15, giving 165.
            energy += Mathf.RoundToInt((energy/100f)*amount);
            UpdateEnergyText();
        }
    }

    private void CheckForEnergyThieves()
    {
        if(UpgradeFunctions.CheckIfBought(UpgradeType.GPUp_EnergyThieves))
        {
            hasEnergyThieves = true;
            // Only stored here; CollectBounty applies it to each bounty.
            energyThievesAmount = UpgradeFunctions.GetUpgradeFloatAmount(UpgradeType.GPUp_EnergyThieves);
        }
    }

    private void CheckForBountyHunters()
    {
        if(UpgradeFunctions.CheckIfBought(UpgradeType.GPUp_BountyHunters))
        {
            creditManager.ActivateBountyHuntersUpgrade();
        }
    }

    #endregion
}
