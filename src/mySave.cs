/*
 * Keeps the player's lasting progress as fields of one singleton that survives scene loads, and
 * moves it to and from playerinfo.dat in Application.persistentDataPath with BinaryFormatter
 * through a PlayerData object. Awake keeps the first instance and loads it; later copies destroy
 * themselves. Load copies the file back, reapplies skin locks, refreshes the profile texts and
 * recomputes hero and tower unlocks from currentLevel. The reset methods and ApplyDictionary
 * change fields and then Save, and the resets also Load so that memory, file and GUI match;
 * OnApplicationQuit saves once more.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;


public class mySave : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake; later instances compare against it and destroy
    /// themselves.
    /// </summary>
    public static mySave save;

    public GSPlayerData gS;

    #region PlayerData

    public bool restart;

    public bool muted;
    public float volume;

    /// <summary>
    /// ResetProgress sets all six to DateTime.UtcNow; they are written to and read from the file as
    /// DateTime values.
    /// </summary>
    public DateTime LastCardSpawn, LastFreeSailorChest, LastFreeEpicChest, LastAdWatched, LastCredit, LastCoin;

    public int ChosenLanguage;
    public int CurrentWatchedAds;
    public float TowerLevelUpMultiplyer;

    /// <summary>
    /// A run without playerinfo.dat keeps these initializer values, because Load then changes
    /// nothing.
    /// </summary>
    public int currentReinforceNumber = 15;
    public int currentEnergyNumber = 15;

    /// <summary>
    /// The initializers give each hero 1 owned and 8 needed cards; ResetProgress instead sets 0
    /// owned and 10 needed, and ResetLevel sets needed back to 8.
    /// </summary>
    public int ScarlettCardsOwned = 1;
    public int ScarlettCardsNeeded = 8;

    public int RagnarCardsOwned = 1;
    public int RagnarCardsNeeded = 8;

    public int AlariCardsOwned = 1;
    public int AlariCardsNeeded = 8;

    public int XterminateCardsOwned = 1;
    public int XterminateCardsNeeded = 8;

    public int LarryCardsOwned = 1;
    public int LarryCardsNeeded = 8;

    public int PirateCoins;
    public int ImperialCredits;

    public int ScarlettLevel = 1;
    public int RagnarLevel = 1;
    public int AlariLevel = 1;
    public int XterminateLevel = 1;
    public int LarryLevel = 1;

    /// <summary>
    /// Twenty slots each, but Load replaces these arrays wholesale with the file's arrays, so their
    /// length follows what was saved.
    /// </summary>
    public int[] TowerLevel = new int[20];
    public int[] TowerCardsOwned = new int[20];
    public int[] TowerCardsNeeded = new int[20];

    public bool[] UnlockedSkins = new bool[20];
    /// <summary>
    /// UnlockedHeroes and UnlockedTowers are stored in the file, but Load and ResetProgress
    /// overwrite them from currentLevel through UnlockHeroes and UnlockTowers.
    /// </summary>
    public bool[] UnlockedHeroes = new bool[5];
    public bool[] UnlockedTowers = new bool[20];

    public SkinUnlocker skinUnlocker;
    public PlayerProfileGuiUpdater Updater;

    //1.1 New Stuff
    public int currentInt = 0;
    public int currentLevel = 1;
    /// <summary>
    /// Each maps a level number to the best star count recorded for that difficulty;
    /// ApplyDictionary only ever raises a stored value.
    /// </summary>
    public Dictionary<int, int> starsForLevelDictEasy = new Dictionary<int, int>();
    public Dictionary<int, int> starsForLevelDictMed = new Dictionary<int, int>();
    public Dictionary<int, int> starsForLevelDictHard = new Dictionary<int, int>();
    public HeroName heroNameOne;
    public HeroName heroNameTwo;
    /// <summary>
    /// Thirty level flags, replaced with an all-false array by ResetProgress and otherwise only
    /// copied to and from the file.
    /// </summary>
    public bool[] unlockedLevels = new bool[30];
    public int CurrentWorld = 0;

    /// <summary>
    /// Set only by ApplyDictionary and not written to the file.
    /// </summary>
    public int StarCountForWinReward; // needed for win reward

    /// <summary>
    /// Written to the file as PlayerData.LastBombardRechargeTime and read back from that name.
    /// </summary>
    public long LastBombardmentTimeStamp; //the last time for when the bombardment was fired, needed for timer calculation
    public int CurrentBombardmentAmmo;

    #endregion

    private bool skinsSetUp;

    void Awake()
    {
        // The first instance to wake becomes the shared save and loads; Load uses skinUnlocker and
        // Updater whenever the file exists, so both must be assigned on this object.
        if (save == null)
        {
            save = this;
            DontDestroyOnLoad(gameObject);
            Load();
        }
        else if (save != this)
        {
            // Destroys the duplicate's whole GameObject, so any other components placed on it are
            // removed too.
            Destroy(gameObject);
        }
    }

    void OnApplicationQuit()
    {
        // Writes any changes made since the last explicit Save.
        Save();
    }

    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create replaces any existing file, so each Save rewrites the whole record.
        FileStream file = File.Create(Application.persistentDataPath + "/playerinfo.dat");
        PlayerData data = new PlayerData();

        data.restart = restart;

        data.muted = muted;
        data.volume = volume;

        data.LastCardSpawn = LastCardSpawn;

        data.LastFreeSailorChest = LastFreeSailorChest;

        data.LastFreeEpicChest = LastFreeEpicChest;

        data.LastAdWatched = LastAdWatched;

        data.LastCredit = LastCredit;

        data.LastCoin = LastCoin;

		data.ChosenLanguage = ChosenLanguage;

        data.CurrentWatchedAds = CurrentWatchedAds;
        
        data.currentReinforceNumber = currentReinforceNumber;
        data.currentEnergyNumber = currentEnergyNumber;

        data.ScarlettCardsOwned = ScarlettCardsOwned;
        data.ScarlettCardsNeeded = ScarlettCardsNeeded;

        data.RagnarCardsOwned = RagnarCardsOwned;
        data.RagnarCardsNeeded = RagnarCardsNeeded;

        data.AlariCardsOwned = AlariCardsOwned;
        data.AlariCardsNeeded = AlariCardsNeeded;

        data.XterminateCardsNeeded = XterminateCardsNeeded;
        data.XterminateCardsOwned = XterminateCardsOwned;

        data.LarryCardsNeeded = LarryCardsNeeded;
        data.LarryCardsOwned = LarryCardsOwned;

        data.PirateCoins = PirateCoins;
        data.ImperialCredits = ImperialCredits;

        // Arrays and dictionaries are handed over by reference; Serialize writes their contents as
        // they are at this moment.
        data.UnlockedSkins = UnlockedSkins;
        data.UnlockedHeroes = UnlockedHeroes;
        data.UnlockedTowers = UnlockedTowers;

        data.ScarlettLevel = ScarlettLevel;
        data.RagnarLevel = RagnarLevel;
        data.AlariLevel = AlariLevel;
        data.XterminateLevel = XterminateLevel;
        data.LarryLevel = LarryLevel;

        data.TowerLevel = TowerLevel;
        data.TowerCardsOwned = TowerCardsOwned;
        data.TowerCardsNeeded = TowerCardsNeeded;

        data.currentLevel = currentLevel;
        data.currentInt = currentInt;

        data.starsForLevelDictEasy = starsForLevelDictEasy;
        data.starsForLevelDictMed = starsForLevelDictMed;
        data.starsForLevelDictHard = starsForLevelDictHard;

        data.heroNameOne = heroNameOne;
        data.heroNameTwo = heroNameTwo;

        data.LastBombardRechargeTime = LastBombardmentTimeStamp;
        data.CurrentBombardmentAmmo = CurrentBombardmentAmmo;

        data.CurrentWorld = CurrentWorld;

        data.unlockedLevels = unlockedLevels;

        bf.Serialize(file, data);
        // Close releases the file handle so that a later Load can open it.
        file.Close();
    }

    /// <summary>
    /// Overwrites only the owned card counts of the five heroes and saves at once; every other
    /// field is saved as it stands.
    /// </summary>
    public void DevSave(int scarlettCards, int ragnarCards, int alariCards, int xterminateCards, int larryCards)
    {
        ScarlettCardsOwned = scarlettCards;
        RagnarCardsOwned = ragnarCards;
        AlariCardsOwned = alariCards;
        XterminateCardsOwned = xterminateCards;
        LarryCardsOwned = larryCards;

        Save();
    }

    /// <summary>
    /// Levels go back to 1 and needed cards to 8 while owned cards stay; the Save then Load round
    /// trip also reapplies skins, profile texts and unlocks.
    /// </summary>
    public void ResetLevel()
    {
        ScarlettLevel = 1;
        RagnarLevel = 1;
        AlariLevel = 1;
        XterminateLevel = 1;
        LarryLevel = 1;

        ScarlettCardsNeeded = 8;
        RagnarCardsNeeded = 8;
        AlariCardsNeeded = 8;
        XterminateCardsNeeded = 8;
        LarryCardsNeeded = 8;

        Save();
        Load();
    }


  

    public void ResetProgress()
    {
        //1.0
        restart = false;

        muted = false;
        volume = 1.0f;

        // All six timestamps start again from the current UTC time.
        LastCardSpawn = DateTime.UtcNow;

        LastFreeSailorChest = DateTime.UtcNow;

        LastFreeEpicChest = DateTime.UtcNow;

        LastAdWatched = DateTime.UtcNow;

        LastCoin = DateTime.UtcNow;

        LastCredit = DateTime.UtcNow;

		ChosenLanguage = 0;

        CurrentWatchedAds = 0;

        currentReinforceNumber = 15;
        currentEnergyNumber = 15;

        ScarlettCardsOwned = 0;
        ScarlettCardsNeeded = 10;

        RagnarCardsOwned = 0;
        RagnarCardsNeeded = 10;

        AlariCardsOwned = 0;
        AlariCardsNeeded = 10;

        XterminateCardsOwned = 0;
        XterminateCardsNeeded = 10;

        LarryCardsOwned = 0;
        LarryCardsNeeded = 10;

        ScarlettLevel = 1;
        RagnarLevel = 1;
        AlariLevel = 1;
        XterminateLevel = 1;
        LarryLevel = 1;

        TowerCardsOwned = new int[20];
        TowerCardsNeeded = new int[20];

        // The new needed counts become 8, the same default Load puts in place of a stored 0.
        for (int i = 0; i < TowerLevel.Length; i++)
        {
            TowerCardsNeeded[i] = 8;
        }

        // Replaced and filled after the loop above, so every one of the 20 tower levels starts at
        // 1.
        TowerLevel = new int[20];
        for (int i = 0; i < TowerLevel.Length; i++)
        {
            TowerLevel[i] = 1;
        }

        PirateCoins = 0;
        ImperialCredits = 0;

        UnlockedSkins = new bool[20];
        UnlockedHeroes = new bool[5];
        UnlockedTowers = new bool[20];

        unlockedLevels = new bool[30];

        // These run while currentLevel still has its old value; the Load at the end recomputes
        // both arrays from the reset level 1.
        UnlockHeroes();
        UnlockTowers();

        //1.1
        currentLevel = 1;
        currentInt = 0;
        starsForLevelDictEasy = new Dictionary<int, int>();
        starsForLevelDictMed = new Dictionary<int, int>();
        starsForLevelDictHard = new Dictionary<int, int>();

        heroNameOne = HeroName.None;
        heroNameTwo = HeroName.None;

        CurrentWorld = 0;

        CurrentBombardmentAmmo = 5;

        skinsSetUp = false;

		// Beyond playerinfo.dat, this also resets the campaign progress held by
		// GameGlobals.PlayerProfile and deletes LocalProfileData.bin when it exists.
		GameGlobals.PlayerProfile.uniqueGameData.campaignProgress.Reset(true);

		if (File.Exists(Application.persistentDataPath + "/LocalProfileData.bin"))
		{
			File.Delete(Application.persistentDataPath + "/LocalProfileData.bin");
		}

		// Clears every PlayerPrefs key stored for the application.
		PlayerPrefs.DeleteAll();
    
        // Save writes the reset state and Load reads it back, which reapplies skin locks,
        // refreshes the texts and recomputes unlocks.
        Save();
        Load();
    }

    public void Load()
    {
        // Without the file nothing is read: fields keep their current values and only an error is
        // logged, as on a first run before any Save.
        if (File.Exists(Application.persistentDataPath + "/playerinfo.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/playerinfo.dat", FileMode.Open);
            // The file must hold a PlayerData written by Save; the cast throws for any other
            // object.
            PlayerData data = (PlayerData)bf.Deserialize(file);
            file.Close();

            // 1.0
            restart = data.restart;

            muted = data.muted;
            volume = data.volume;

            LastCardSpawn = data.LastCardSpawn;

            LastFreeSailorChest = data.LastFreeSailorChest;

            LastFreeEpicChest = data.LastFreeEpicChest;

            LastAdWatched = data.LastAdWatched;

            LastCredit = data.LastCredit;

            LastCoin = data.LastCoin;

            ChosenLanguage = data.ChosenLanguage;

            CurrentWatchedAds = data.CurrentWatchedAds;
            
            currentReinforceNumber = data.currentReinforceNumber;
            currentEnergyNumber = data.currentEnergyNumber;

            ScarlettCardsOwned = data.ScarlettCardsOwned;
            ScarlettCardsNeeded = data.ScarlettCardsNeeded;

            RagnarCardsOwned = data.RagnarCardsOwned;
            RagnarCardsNeeded = data.RagnarCardsNeeded;

            AlariCardsOwned = data.AlariCardsOwned;
            AlariCardsNeeded = data.AlariCardsNeeded;

            XterminateCardsOwned = data.XterminateCardsOwned;
            XterminateCardsNeeded = data.XterminateCardsNeeded;

            LarryCardsOwned = data.LarryCardsOwned;
            LarryCardsNeeded = data.LarryCardsNeeded;

            PirateCoins = data.PirateCoins;
            ImperialCredits = data.ImperialCredits;

            UnlockedSkins = data.UnlockedSkins;
            UnlockedHeroes = data.UnlockedHeroes;
            UnlockedTowers = data.UnlockedTowers;

            //apply unlocked skins
            for (int i = 0; i < UnlockedSkins.Length; i++)
            {
                // Each skin index is set to match its flag, so skins that are locked in the file
                // are locked in the game too.
                if (UnlockedSkins[i] == true)
                {
                    skinUnlocker.UnlockSkin(i);
                }
                else
                {
                    skinUnlocker.LockSkin(i);
                }
            }

            //update the menus -> should actually not be needed
            Updater.UpdateCreditsText();
            Updater.UpdateEnergyText();
            Updater.UpdatePirateCoinsText();
            Updater.UpdateReinText();

            ScarlettLevel = data.ScarlettLevel;
            RagnarLevel = data.RagnarLevel;
            AlariLevel = data.AlariLevel;
            XterminateLevel = data.XterminateLevel;
            LarryLevel = data.LarryLevel;

            TowerCardsNeeded = data.TowerCardsNeeded;
            TowerCardsOwned = data.TowerCardsOwned;
            TowerLevel = data.TowerLevel;

            // A file without TowerLevel gets 20 levels here; the loop below turns every 0 into 1,
            // so stored [0, 3] becomes [1, 3].
            if (TowerLevel == null)
            {
                TowerLevel = new int[20];
            }

            for (int i = 0; i < TowerLevel.Length; i++)
            {
                if (TowerLevel[i] == 0)
                {
                    TowerLevel[i] = 1;
                }
            }

            for (int i = 0; i < TowerCardsNeeded.Length; i++)
            {
                // A stored 0 needed count becomes 8, the ResetProgress default.
                if (TowerCardsNeeded[i] == 0)
                {
                    TowerCardsNeeded[i] = 8;
                }
            }

            //1.1
            currentLevel = data.currentLevel;
            currentInt = data.currentInt;

            //set unlocks by level (the level just loaded)
            UnlockHeroes();
            UnlockTowers();

            starsForLevelDictEasy = data.starsForLevelDictEasy;
            starsForLevelDictMed = data.starsForLevelDictMed;
            starsForLevelDictHard = data.starsForLevelDictHard;

            heroNameOne = data.heroNameOne;
            heroNameTwo = data.heroNameTwo;

            LastBombardmentTimeStamp = data.LastBombardRechargeTime;
            CurrentBombardmentAmmo = data.CurrentBombardmentAmmo;

            CurrentWorld = data.CurrentWorld;

            unlockedLevels = data.unlockedLevels;
        }
        else
        {
            Debug.LogError("PlayerInfo.dat does not exist! Please Check MySave Script!");
        }
    }

    //save dictionary with difficulty
    public void ApplyDictionary(int level, int starCount, DifficultEnum difficulty)
    {
        //temp value for star comparisson so that we know how many new stars we got
        int previousStarCount = 0;

        // Keeps the best star count per level and sets StarCountForWinReward to the gain: stored 2
        // and new 3 stores 3 and gives 1; stored 3 and new 2 keeps 3 and gives 0; a first result
        // of 3 is added and gives 3. All three difficulty branches do the same on their own
        // dictionary.
        switch (difficulty)
        {
            case DifficultEnum.Easy:
                if (starsForLevelDictEasy.ContainsKey(level))
                {
                    previousStarCount = starsForLevelDictEasy[level];

                    if (previousStarCount < starCount)
                    {
                        starsForLevelDictEasy[level] = starCount;
                        StarCountForWinReward = starCount - previousStarCount;
                    }
                    else
                    {
                        StarCountForWinReward = 0;
                    }
                }
                else
                {
                    starsForLevelDictEasy.Add(level, starCount);
                    StarCountForWinReward = starCount;
                }

                break;
            case DifficultEnum.Med:
                if (starsForLevelDictMed.ContainsKey(level))
                {
                    previousStarCount = starsForLevelDictMed[level];

                    if (previousStarCount < starCount)
                    {
                        starsForLevelDictMed[level] = starCount;
                        StarCountForWinReward = starCount - previousStarCount;
                    }
                    else
                    {
                        StarCountForWinReward = 0;
                    }
                }
                else
                {
                    starsForLevelDictMed.Add(level, starCount);
                    StarCountForWinReward = starCount;
                }
                break;
            case DifficultEnum.Hard:
                if (starsForLevelDictHard.ContainsKey(level))
                {
                    previousStarCount = starsForLevelDictHard[level];

                    if (previousStarCount < starCount)
                    {
                        starsForLevelDictHard[level] = starCount;
                        StarCountForWinReward = starCount - previousStarCount;
                    }
                    else
                    {
                        StarCountForWinReward = 0;
                    }
                }
                else
                {
                    starsForLevelDictHard.Add(level, starCount);
                    StarCountForWinReward = starCount;
                }
                break;
            case DifficultEnum.Tutorial:
                // Tutorial and None store nothing and leave StarCountForWinReward at its previous
                // value, yet the Save below still runs.
                Debug.LogError("Something went wrong! Please Check MySave Script!");
                break;
            case DifficultEnum.None:
                Debug.LogError("Something went wrong! Please Check MySave Script!");
                break;
        }

        Save();
    }

    //unlock heroes depending on current level
    public void UnlockHeroes()
    {
        // Every flag is cleared first, so a lower currentLevel also relocks heroes; for example,
        // currentLevel 12 leaves indices 0, 1 and 2 true.
        for (int i = 0; i < UnlockedHeroes.Length; i++)
        {
            UnlockedHeroes[i] = false;
        }

        // Indexed in HeroMaxLevel's order, Scarlett 0 to Larry 4: HeroName's values are bit flags.
        if (currentLevel >= 1) { UnlockedHeroes[0] = true; }
        if (currentLevel >= 6) { UnlockedHeroes[1] = true; }
        if (currentLevel >= 11) { UnlockedHeroes[2] = true; }
        if (currentLevel >= 16) { UnlockedHeroes[3] = true; }
        if (currentLevel >= 21) { UnlockedHeroes[4] = true; }
    }

    //unlock towers depending on current level
    public void UnlockTowers()
    {
        // Clears every flag first, then unlocks cumulatively by level; for example, currentLevel 5
        // unlocks the twelve towers of levels 1 to 3 plus DeathRayTower and MineTower. Each
        // TowerName used here must cast to an index below 20.
        for (int i = 0; i < UnlockedTowers.Length; i++)
        {
            UnlockedTowers[i] = false;
        }

        //Tier 1
        if (currentLevel >= 1)
        {
            UnlockedTowers[(int)TowerName.LightningTower] = true;
            UnlockedTowers[(int)TowerName.BarricadeTower] = true;
            UnlockedTowers[(int)TowerName.LaserTower] = true;
            UnlockedTowers[(int)TowerName.ImplosionTower] = true;
        }
        
        if (currentLevel >= 2)
        {
            UnlockedTowers[(int)TowerName.RocketTower] = true;
            UnlockedTowers[(int)TowerName.FlameTower] = true;
            UnlockedTowers[(int)TowerName.ArcTower] = true;
            UnlockedTowers[(int)TowerName.MolotowTower] = true;
        }

        if (currentLevel >= 3)
        {
            UnlockedTowers[(int)TowerName.MachineGunTower] = true;
            UnlockedTowers[(int)TowerName.FreezeTower] = true;
            UnlockedTowers[(int)TowerName.CatapultTower] = true;
            UnlockedTowers[(int)TowerName.WreckerTower] = true;
        }

        //Tier 2
        if (currentLevel >= 4) { UnlockedTowers[(int)TowerName.DeathRayTower] = true; }
        if (currentLevel >= 5) { UnlockedTowers[(int)TowerName.MineTower] = true; }
        if (currentLevel >= 6) { UnlockedTowers[(int)TowerName.BombTower] = true; }
        if (currentLevel >= 7) { UnlockedTowers[(int)TowerName.PoisonTower] = true; }
        if (currentLevel >= 8) { UnlockedTowers[(int)TowerName.GaussTower] = true; }
        if (currentLevel >= 9) { UnlockedTowers[(int)TowerName.SuicideTower] = true; }
        if (currentLevel >= 10) { UnlockedTowers[(int)TowerName.TeslaTower] = true; }
        if (currentLevel >= 11) { UnlockedTowers[(int)TowerName.BarrackTower] = true; }
    }

    public bool HeroMaxLevel(int i)
    {
        // Any level of 20 or more counts as max; an index outside 0 to 4 returns false.
        bool maxLevel = false;

        switch (i)
        {
            case 0:
                if (ScarlettLevel >= 20)
                    maxLevel = true;
                break;
            case 1:
                if (RagnarLevel >= 20)
                    maxLevel = true;
                break;
            case 2:
                if (AlariLevel >= 20)
                    maxLevel = true;
                break;
            case 3:
                if (XterminateLevel >= 20)
                    maxLevel = true;
                break;
            case 4:
                if (LarryLevel >= 20)
                    maxLevel = true;
                break;
        }

        return maxLevel;
    }

    public bool TowerMaxLevel(int i)
    {
        bool maxLevel = false;

        // There is no range check, so an i outside TowerLevel throws IndexOutOfRangeException.
        if (TowerLevel[i] >= 20)
            maxLevel = true;

        return maxLevel;
    }

}
