/*
 * Singleton holding the choices for the level about to be played, and whether the last level was
 * won. Reset restores defaults and empties the lists, but leaves a null list null.
 */
using System.Collections.Generic;

public sealed class GameSession : SimpleSingleton<GameSession>
{
    public bool wasLastPlayedLevelWon;

    public uint selectedLevelId;
    public PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty selectedLevelDifficulty;

    public List<HeroName> selectedHeroes;
    public List<HashedIdentifier> selectedPassiveItems;


    public void Reset()
    {
        wasLastPlayedLevelWon = false;

        selectedLevelId = 0;
        selectedLevelDifficulty = PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.One;

        if (selectedHeroes != null)
            selectedHeroes.Clear();

        if (selectedPassiveItems != null)
            selectedPassiveItems.Clear();
    }
}
