/*
 * Scene component that sets itself up as GameGlobals.levelSession and frames one level play. In
 * Awake it snapshots all four heroes' progress, copies the selected level id and difficulty from
 * the game session into LevelSettings and the profile, and spawns the selected heroes. Start then
 * saves the profile. When the object is destroyed and the level was not won, the snapshot is
 * copied back before saving, so progress changed during a lost level is discarded. The two flags
 * make the start and end handling run once each, and the global reference is cleared at the end.
 */
using System;
using UnityEngine;

public sealed class LevelSession : MonoBehaviour
{
    [Header("Scene References")]
    [SerializeField] private LevelSettings levelSettings;
    [Header("References")]
    [SerializeField] private GameController gameController;
    [SerializeField] private GuiActiveItemEffects guiActiveItemEffects;
    [SerializeField] private GameObject scarlettPrefab;
    [SerializeField] private GameObject ragnarPrefab;
    [SerializeField] private GameObject alariPrefab;
    [SerializeField] private GameObject XterminatePrefab;
    [SerializeField] private GameObject LarryPrefab;

    public GameController GameController { get; private set; }
    public GlobalLevelEffects GlobalLevelEffects { get; private set; }
    public ItemBehaviours ItemBehaviours { get; private set; }
    public LevelSettings LevelSettings { get; private set; }

    /// <summary>
    /// One entry per hero, indexed by casting 0 to 3 to the Hero enum.
    /// </summary>
    private PlayerProfileData.UniqueGameData.HeroesProgress.HeroProgress[] heroProgressBackups;
    private bool onLevelStartCalled;
    private bool onLevelEndCalled;

    private void OnBeforeLevelStart()
    {
        // The snapshot is taken before anything else in the level can change hero progress.
        BackupHeroProgress();
        
        SetLevelId();

        SetLevelDifficulty();

        SpawnHeroes();
    }

    private void OnLevelStart()
    {
        GameGlobals.PlayerProfile.SaveProfile();
    }

    private void SetLevelId()
    {
        // Convert.ToInt32 throws if the selected id cannot be represented as an int.
        levelSettings.levelId = Convert.ToInt32(GameGlobals.GameSession.selectedLevelId);
        GameGlobals.PlayerProfile.uniqueGameData.campaignProgress.LastPlayedLevelId = GameGlobals.GameSession.selectedLevelId;
    }

    private void SetLevelDifficulty()
    {
        GameObject tutorial = GameObject.FindGameObjectWithTag("TutorialManager");
        if (tutorial != null && tutorial.activeInHierarchy)
        {
            levelSettings.m_currentDifficult = DifficultEnum.Tutorial;
        }
        else
        {
            levelSettings.m_currentDifficult = GameGlobals.GameSession.selectedLevelDifficulty.ToDifficultEnum();
        }
        GameGlobals.PlayerProfile.uniqueGameData.campaignProgress.SetLastPlayedLevelDifficulty(GameGlobals.GameSession.selectedLevelId, GameGlobals.GameSession.selectedLevelDifficulty);
    }

    private void SpawnHeroes()
    {
        // Spawn selected heroes
        HeroSpawner.SpawnHeros(
            selectedHeroes: GameGlobals.GameSession.selectedHeroes,
            scarlettPrefab: scarlettPrefab,
            ragnarPrefab: ragnarPrefab,
            alariPrefab: alariPrefab,
            xTerminatePrefab: XterminatePrefab,
            LarryPrefab: LarryPrefab,
            heroSpawnPoints: levelSettings.heroSpawnPoints
        );
    }

    private void OnLevelEnd(bool onApplicationQuit)
    {
        // On application quit, neither restoring nor saving happens.
        if (onApplicationQuit)
            return;

        // Only a lost level rolls hero progress back; a won level keeps what was gained.
        if (!GameGlobals.GameSession.wasLastPlayedLevelWon)
        {
            RestoreHeroProgress();
        }

        GameGlobals.PlayerProfile.SaveProfile();
    }

    private void BackupHeroProgress()
    {
        // The backup objects are created once and reused on later calls.
        if (heroProgressBackups == null)
        {
            heroProgressBackups = new PlayerProfileData.UniqueGameData.HeroesProgress.HeroProgress[4];
            for (var i = 0; i < 4; i++)
            {
                heroProgressBackups[i] = new PlayerProfileData.UniqueGameData.HeroesProgress.HeroProgress((PlayerProfileData.UniqueGameData.HeroesProgress.Hero)i);
            }
        }

        var heroesProgress = GameGlobals.PlayerProfile.uniqueGameData.heroesProgress;
        for (var i = 0; i < 4; i++)
        {
            // The arguments are in the opposite order from RestoreHeroProgress, so the two methods
            // copy in opposite directions between backup and profile.
            PlayerProfileData.UniqueGameData.HeroesProgress.HeroProgress.Clone(heroProgressBackups[i], heroesProgress.GetProgressForHero((PlayerProfileData.UniqueGameData.HeroesProgress.Hero)i));
        }
    }

    private void RestoreHeroProgress()
    {
        var heroesProgress = GameGlobals.PlayerProfile.uniqueGameData.heroesProgress;
        for (var i = 0; i < 4; i++)
        {
            PlayerProfileData.UniqueGameData.HeroesProgress.HeroProgress.Clone(heroesProgress.GetProgressForHero((PlayerProfileData.UniqueGameData.HeroesProgress.Hero)i), heroProgressBackups[i]);
        }
    }

    #region MonoBehaviour Methods

    private void Awake()
    {
        if (onLevelStartCalled)
            return;

        // The global reference is assigned before OnBeforeLevelStart, so it is already in place
        // while heroes are spawned.
        GameGlobals.levelSession = this;
        GameController = gameController;
        GlobalLevelEffects = new GlobalLevelEffects(guiActiveItemEffects);
        ItemBehaviours = new ItemBehaviours();
        LevelSettings = levelSettings;

        OnBeforeLevelStart();
    }

    private void Start()
    {
        if (onLevelStartCalled)
            return;

        OnLevelStart();
        onLevelStartCalled = true;
    }

    /// <summary>
    /// Setting the flag here makes the OnDestroy that follows a quit return early, so quitting
    /// never restores or saves.
    /// </summary>
    private void OnApplicationQuit()
    {
		if (onLevelEndCalled)
			return;

        OnLevelEnd(true);
        onLevelEndCalled = true;
        GameGlobals.levelSession = null;
    }

	private void OnDestroy()
	{
        if (onLevelEndCalled)
            return;

        // A normal teardown, such as a scene change, takes the restore-and-save path.
        OnLevelEnd(false);
        onLevelEndCalled = true;
        GameGlobals.levelSession = null;
    }

    #endregion
}
