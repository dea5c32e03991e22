/*
 * Holds a serializable copy of the player's save and exchanges it with a GameSparks backend
 * through LogEventRequest events. SavePlayerData builds a new instance from mySave.save,
 * flattening each star dictionary into a "level:stars" string, and sends its JSON under the "Save"
 * event. LoadPlayerData sends "Load" and, in the asynchronous callback, fills this instance from
 * the response's "data" object, parses the star strings back into dictionaries, and only then
 * copies everything into mySave.save through PutLoadedDataIntoMySave.
 */
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Core;
using UnityEngine;

[System.Serializable]
public class GSPlayerData
{
    /// <summary>
    /// JsonUtility uses these field names as JSON keys and LoadPlayerData reads the same names
    /// back, so renaming a field changes the key sent on save while load still asks for the old
    /// one.
    /// </summary>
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

    public int PirateCoins;
    public int ImperialCredits;
    public bool[] UnlockedSkins;

    public int currentLevel;
    public int currentInt;

    /// <summary>
    /// JsonUtility does not serialize Dictionary fields, so these strings carry the stars: {1:3,
    /// 2:2} is saved as "1:3;2:2".
    /// </summary>
    public string starsForLevelDictEasy;
    public string starsForLevelDictMed;
    public string starsForLevelDictHard;

    /// <summary>
    /// Parsed on load and handed to mySave.save by reference.
    /// </summary>
    public Dictionary<int, int> DictEasy;
    public Dictionary<int, int> DictMed;
    public Dictionary<int, int> DictHard;

    public HeroName heroNameOne;
    public HeroName heroNameTwo;

    public int CurrentWorld;

    public long LastBombardmentTimeStamp;
    public int CurrentBombardmentAmmo;

    public void SavePlayerData()
    {
        // A new instance is serialized rather than this one, so the saved data reflects
        // mySave.save, not what this object last loaded; a null star dictionary there throws in
        // Select before anything is sent.
        GSRequestData json = new GSRequestData(JsonUtility.ToJson(new GSPlayerData()
        {
            currentReinforceNumber = mySave.save.currentReinforceNumber,
            currentEnergyNumber = mySave.save.currentEnergyNumber,

            ScarlettCardsOwned = mySave.save.ScarlettCardsOwned,
            ScarlettCardsNeeded = mySave.save.ScarlettCardsNeeded,
            RagnarCardsOwned = mySave.save.RagnarCardsOwned,
            RagnarCardsNeeded = mySave.save.RagnarCardsNeeded,
            AlariCardsOwned = mySave.save.AlariCardsOwned,
            AlariCardsNeeded = mySave.save.AlariCardsNeeded,
            XterminateCardsOwned = mySave.save.XterminateCardsOwned,
            XterminateCardsNeeded = mySave.save.XterminateCardsNeeded,
            LarryCardsOwned = mySave.save.LarryCardsOwned,
            LarryCardsNeeded = mySave.save.LarryCardsNeeded,

            ScarlettLevel = mySave.save.ScarlettLevel,
            RagnarLevel = mySave.save.RagnarLevel,
            AlariLevel = mySave.save.AlariLevel,
            XterminateLevel = mySave.save.XterminateLevel,
            LarryLevel = mySave.save.LarryLevel,

            PirateCoins = mySave.save.PirateCoins,
            ImperialCredits = mySave.save.ImperialCredits,

            currentLevel = mySave.save.currentLevel,
            currentInt = mySave.save.currentInt,
            starsForLevelDictEasy = string.Join(";", mySave.save.starsForLevelDictEasy.Select(kv => kv.Key + ":" + kv.Value)),
            starsForLevelDictMed = string.Join(";", mySave.save.starsForLevelDictMed.Select(kv => kv.Key + ":" + kv.Value)),
            starsForLevelDictHard = string.Join(";", mySave.save.starsForLevelDictHard.Select(kv => kv.Key + ":" + kv.Value)),

            heroNameOne = mySave.save.heroNameOne,
            heroNameTwo = mySave.save.heroNameTwo,

            CurrentWorld = mySave.save.CurrentWorld,

            CurrentBombardmentAmmo = mySave.save.CurrentBombardmentAmmo

        }));

        // Send is asynchronous and the callback only logs, so callers get no sign of success or
        // failure.
        new GameSparks.Api.Requests.LogEventRequest()
                .SetEventKey("Save")
                .SetEventAttribute("playerData", json)
                .Send((response) =>
                {
                    // On failure only the error JSON is logged; nothing is retried.
                    if (!response.HasErrors)
                    {
                        Debug.Log("Data Saved successfully!");
                    }
                    else
                    {
                        Debug.LogError(response.Errors.JSON);
                    }
                });
    }

    public void LoadPlayerData()
    {
        // Everything below runs in the callback, so right after LoadPlayerData returns, this
        // object and mySave.save still hold their old values.
        new GameSparks.Api.Requests.LogEventRequest().SetEventKey("Load").Send((response) =>
        {
            if (!response.HasErrors)
            {
                    // GetInt yields a nullable, so a missing key makes .Value throw, ending the
                    // callback with this object partly overwritten but mySave.save untouched.
                    this.currentReinforceNumber = response.ScriptData.GetGSData("data").GetInt("currentReinforceNumber").Value;
                    this.currentEnergyNumber = response.ScriptData.GetGSData("data").GetInt("currentEnergyNumber").Value;

                    this.ScarlettCardsOwned = response.ScriptData.GetGSData("data").GetInt("ScarlettCardsOwned").Value;
                    this.ScarlettCardsNeeded = response.ScriptData.GetGSData("data").GetInt("ScarlettCardsNeeded").Value;
                    this.RagnarCardsOwned = response.ScriptData.GetGSData("data").GetInt("RagnarCardsOwned").Value;
                    this.RagnarCardsNeeded = response.ScriptData.GetGSData("data").GetInt("RagnarCardsNeeded").Value;
                    this.AlariCardsOwned = response.ScriptData.GetGSData("data").GetInt("AlariCardsOwned").Value;
                    this.AlariCardsNeeded = response.ScriptData.GetGSData("data").GetInt("AlariCardsNeeded").Value;
                    this.XterminateCardsOwned = response.ScriptData.GetGSData("data").GetInt("XterminateCardsOwned").Value;
                    this.XterminateCardsNeeded = response.ScriptData.GetGSData("data").GetInt("XterminateCardsNeeded").Value;
                    this.LarryCardsOwned = response.ScriptData.GetGSData("data").GetInt("LarryCardsOwned").Value;
                    this.LarryCardsNeeded = response.ScriptData.GetGSData("data").GetInt("LarryCardsNeeded").Value;

                    this.ScarlettLevel = response.ScriptData.GetGSData("data").GetInt("ScarlettLevel").Value;
                    this.RagnarLevel = response.ScriptData.GetGSData("data").GetInt("RagnarLevel").Value;
                    this.AlariLevel = response.ScriptData.GetGSData("data").GetInt("AlariLevel").Value;
                    this.XterminateLevel = response.ScriptData.GetGSData("data").GetInt("XterminateLevel").Value;
                    this.LarryLevel = response.ScriptData.GetGSData("data").GetInt("LarryLevel").Value;

                    this.PirateCoins = response.ScriptData.GetGSData("data").GetInt("PirateCoins").Value;
                    this.ImperialCredits = response.ScriptData.GetGSData("data").GetInt("ImperialCredits").Value;

                    this.currentLevel = response.ScriptData.GetGSData("data").GetInt("currentLevel").Value;
                    this.currentInt = response.ScriptData.GetGSData("data").GetInt("currentInt").Value;
                    // If a string read here is null, its Split below throws.
                    this.starsForLevelDictEasy = response.ScriptData.GetGSData("data").GetString("starsForLevelDictEasy");
                    this.starsForLevelDictMed = response.ScriptData.GetGSData("data").GetString("starsForLevelDictMed");
                    this.starsForLevelDictHard = response.ScriptData.GetGSData("data").GetString("starsForLevelDictHard");

                    // Heroes travel as the enum's integer value; the cast accepts any int, even
                    // one HeroName does not define.
                    this.heroNameOne = (HeroName)response.ScriptData.GetGSData("data").GetInt("heroNameOne").Value;
                    this.heroNameTwo = (HeroName)response.ScriptData.GetGSData("data").GetInt("heroNameTwo").Value;

                    // Not read from the response: each load resets the world to 0 and the ammo to
                    // 5.
                    this.CurrentWorld = 0;

                    this.CurrentBombardmentAmmo = 5;

                // Each ';'-separated entry needs a ':'; an empty string (no stars on that
                // difficulty yet) gives an empty dictionary. A repeated level throws in
                // ToDictionary, and int.Parse throws on non-numeric text. Either stops the load
                // before mySave.save is touched.
                var convertToDictEasy = starsForLevelDictEasy.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split(':')).ToDictionary(a => a[0].Trim(), a => a[1].Trim());
                // The first ToDictionary keys on trimmed text, this one on parsed ints. Example:
                // "1:3; 2:2" gives {1:3, 2:2}, while "01:3;1:2" passes the first step but throws
                // here, since both keys parse to 1.
                DictEasy = convertToDictEasy.ToDictionary(item => int.Parse(item.Key), item => int.Parse(item.Value));

                // Med and Hard parse the same way; a failure in either also stops before
                // mySave.save is updated, though DictEasy on this instance is already replaced.
                var convertToDictMed = starsForLevelDictMed.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split(':')).ToDictionary(a => a[0].Trim(), a => a[1].Trim());
                DictMed = convertToDictMed.ToDictionary(item => int.Parse(item.Key), item => int.Parse(item.Value));

                var convertToDictHard = starsForLevelDictHard.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split(':')).ToDictionary(a => a[0].Trim(), a => a[1].Trim());
                DictHard = convertToDictHard.ToDictionary(item => int.Parse(item.Key), item => int.Parse(item.Value));

                // Until this call the loaded values exist only on this instance.
                PutLoadedDataIntoMySave();
            }
            else
            {
                // A failed load assigns nothing, so this instance and mySave.save keep their
                // previous values.
                Debug.Log("Error Loading player data");
                Debug.LogError(response.Errors.JSON);
            }
        });
    }

    /// <summary>
    /// Copies the loaded fields into mySave.save; the string star forms stay here, and the
    /// dictionaries are shared by reference, so later edits through mySave.save also show in
    /// DictEasy, DictMed and DictHard.
    /// </summary>
    void PutLoadedDataIntoMySave()
    {
        mySave.save.currentReinforceNumber = currentReinforceNumber;
        mySave.save.currentEnergyNumber = currentEnergyNumber;

        mySave.save.ScarlettCardsOwned = ScarlettCardsOwned;
        mySave.save.ScarlettCardsNeeded = ScarlettCardsNeeded;
        mySave.save.RagnarCardsOwned = RagnarCardsOwned;
        mySave.save.RagnarCardsNeeded = RagnarCardsNeeded;
        mySave.save.AlariCardsOwned = AlariCardsOwned;
        mySave.save.AlariCardsNeeded = AlariCardsNeeded;
        mySave.save.XterminateCardsOwned = XterminateCardsOwned;
        mySave.save.XterminateCardsNeeded = XterminateCardsNeeded;
        mySave.save.LarryCardsOwned = LarryCardsOwned;
        mySave.save.LarryCardsNeeded = LarryCardsNeeded;

        mySave.save.ScarlettLevel = ScarlettLevel;
        mySave.save.RagnarLevel = RagnarLevel;
        mySave.save.AlariLevel = AlariLevel;
        mySave.save.XterminateLevel = XterminateLevel;
        mySave.save.LarryLevel = LarryLevel;

        mySave.save.PirateCoins = PirateCoins;
        mySave.save.ImperialCredits = ImperialCredits;

        mySave.save.currentLevel = currentLevel;
        mySave.save.currentInt = currentInt;

        mySave.save.heroNameOne = heroNameOne;
        mySave.save.heroNameTwo = heroNameTwo;

        mySave.save.CurrentWorld = CurrentWorld;

        mySave.save.CurrentBombardmentAmmo = CurrentBombardmentAmmo;

        mySave.save.starsForLevelDictEasy = DictEasy;
        mySave.save.starsForLevelDictMed = DictMed;
        mySave.save.starsForLevelDictHard = DictHard;
    }
}
