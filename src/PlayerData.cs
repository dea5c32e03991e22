/*
 * Holds the player's saved settings, currencies, card and level progress, unlocks, per-difficulty
 * stars and recharge timers as public fields with no logic, so whatever reads or writes it sees
 * every field directly.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// What mySave writes to playerinfo.dat with the BinaryFormatter, field for field.
/// </summary>
[Serializable]
public class PlayerData
{
    public bool restart;

    public bool muted;
    public float volume;

    /// <summary>
    /// Six timestamps share one declaration; each is DateTime.MinValue until it is set.
    /// </summary>
    public DateTime LastCardSpawn, LastFreeSailorChest, LastFreeEpicChest, LastAdWatched, LastCredit, LastCoin;

    public int ChosenLanguage;
    public int CurrentWatchedAds;

    public int currentReinforceNumber;
    public int currentEnergyNumber;

    public int ScarlettCardsOwned;
    public int ScarlettCardsNeeded;
    public int RagnarCardsOwned;
    public int RagnarCardsNeeded;
    public int AlariCardsOwned;
    public int AlariCardsNeeded;
    public int XterminateCardsOwned;
    public int XterminateCardsNeeded;
    public int LarryCardsOwned;
    public int LarryCardsNeeded;

    public int ScarlettLevel;
    public int RagnarLevel;
    public int AlariLevel;
    public int XterminateLevel;
    public int LarryLevel;

    public int ImperialCredits;
    public int PirateCoins;

    /// <summary>
    /// These arrays and the dictionaries below are null in a fresh instance, so readers must allow
    /// for an absent value.
    /// </summary>
    public bool[] UnlockedSkins;
    public bool[] UnlockedHeroes;
    public bool[] UnlockedTowers;

    public int[] TowerLevel;
    public int[] TowerCardsOwned;
    public int[] TowerCardsNeeded;

    public int currentLevel;
    public int currentInt;

    /// <summary>
    /// One dictionary per difficulty, each mapping an int key to an int value.
    /// </summary>
    public Dictionary<int, int> starsForLevelDictEasy;
    public Dictionary<int, int> starsForLevelDictMed;
    public Dictionary<int, int> starsForLevelDictHard;

    public HeroName heroNameOne;
    public HeroName heroNameTwo;

    public long LastBombardRechargeTime;
    public int CurrentBombardmentAmmo;
    public int CurrentWorld;

    public bool[] unlockedLevels;
}
