/*
 * Holds per-level configuration and the helpers that act on it. It converts between the profile's
 * LevelDifficulty and the in-game DifficultEnum. The scene component LevelSettings stores waves,
 * lanes, hero spawn points and a comic object, plus the current difficulty and level id that
 * LevelSession writes. Its wave-button helpers apply one operation to every registered
 * WaveCircleLoader, skipping null entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TowerAllowedSetting
{
    public TowerType m_tower;
    public bool m_towerAllowed = true;
    /// <summary>
    /// Defaults allow the tower up to level 4 with the AB level-4 spec.
    /// </summary>
    public int MaxTowerLevel = 4;
    public Lvl4Type TowerSpec = Lvl4Type.AB;
    [HideInInspector]
    public TowerSkillNumbers TowerSkills = new TowerSkillNumbers();
}

public static class DifficultyEnumExtension
{
    /// <summary>
    /// One, Two and Three map to Easy, Med and Hard; any other value throws, so nothing converts to
    /// Tutorial here.
    /// </summary>
    public static DifficultEnum ToDifficultEnum(this PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty levelDifficulty)
    {
        switch (levelDifficulty)
        {
            case PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.One:
                return DifficultEnum.Easy;
            case PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.Two:
                return DifficultEnum.Med;
            case PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.Three:
                return DifficultEnum.Hard;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Tutorial shares LevelDifficulty.One with Easy, so Tutorial converted here and back comes out
    /// as Easy.
    /// </summary>
    public static PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty ToLevelDifficulty(this DifficultEnum difficultEnum)
    {
        switch (difficultEnum)
        {
            case DifficultEnum.Easy:
            case DifficultEnum.Tutorial:
                return PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.One;
            case DifficultEnum.Med:
                return PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.Two;
            case DifficultEnum.Hard:
                return PlayerProfileData.UniqueGameData.CampaignProgress.LevelDifficulty.Three;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}

public class LevelSettings : MonoBehaviour
{
    public List<WaveTemplate> waveAsset;

    [Header("Scene References")]
    public GameObject[] lanes;
    public Transform[] heroSpawnPoints;
    public GameObject Comic;

    /// <summary>
    /// Hidden from the Inspector, but still a public serialized field.
    /// </summary>
    [HideInInspector]
    public DifficultEnum m_currentDifficult;
    [HideInInspector]
    public List<Difficult> m_difficult;
    [HideInInspector]
    public int levelId;
    [HideInInspector]
    public List<WaveCircleLoader> nextWaveButtons = new List<WaveCircleLoader>();

    private void Awake()
    {
        // Clears any serialized entries at startup, so only buttons added after this Awake are
        // driven by the helpers below.
        nextWaveButtons.Clear();
    }

    public void ComicManager()
    {
        if (Comic == null) { return; }
        // Only Easy shows the comic, while Med and Hard hide it; Tutorial falls to default and
        // leaves it as it was.
        switch (m_currentDifficult)
        {
            default:
                return;

            case DifficultEnum.Easy:
                Comic.SetActive(true);
                return;

            case DifficultEnum.Med:
                Comic.SetActive(false);
                return;

            case DifficultEnum.Hard:
                Comic.SetActive(false);
                return;
        }
    }

    public void SetWaveButtonsActive(bool setActive)
    {
        int count = nextWaveButtons.Count;
        for (int i = 0; i < count; i++)
        {
            if (nextWaveButtons[i] == null)
            {
                continue;
            }
            nextWaveButtons[i].SetActive(setActive);

            // The fill restarts only when buttons are being shown.
            if (setActive)
            {
                nextWaveButtons[i].StartFill();
            }
        }
    }

    public void SetWaveButtonsInteractable(bool setInteractable)
    {
        int count = nextWaveButtons.Count;
        for (int i = 0; i < count; i++)
        {
            if (nextWaveButtons[i] == null)
            {
                continue;
            }
            nextWaveButtons[i].SetButtonInteractable(setInteractable);
        }
    }

    public void SetWaveButtonsPaused(bool setPaused)
    {
        int count = nextWaveButtons.Count;
        for (int i = 0; i < count; i++)
        {
            if (nextWaveButtons[i] == null)
            {
                continue;
            }
            nextWaveButtons[i].Pause(setPaused);
        }
    }

    /// <summary>
    /// Returns the percentage of the first non-null button, or 0 when the list is empty or holds
    /// only nulls.
    /// </summary>
    public int GetWaveButtonsRewardPercentage()
    {
        int count = nextWaveButtons.Count;
        for (int i = 0; i < count; i++)
        {
            if (nextWaveButtons[i] == null)
            {
                continue;
            }
            return nextWaveButtons[i].rewardProcentage;
        }
        return 0;
    }
}
