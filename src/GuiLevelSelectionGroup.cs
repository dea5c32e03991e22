/*
 * Maps level ids to the GuiLevelSelection icons under this object, and forwards lock, unlock and
 * progress calls to the matching icon. Ids with no icon are ignored. Showing or hiding activates
 * or deactivates the whole group.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class GuiLevelSelectionGroup : MonoBehaviour
{
    private bool startCalled = false;
    
    private Dictionary<uint, GuiLevelSelection> guiLevelSelectionDictionary;
    

    #region InterfaceMethods

    public void OnLevelUnlocked(uint levelId, PlayerProfileData.UniqueGameData.CampaignProgress.LevelProgress levelProgress)
    {
        Debug.Log("levelID" + levelId + " levelProgress " + levelProgress);
        if (TryGetGuiLevelSelectionForLevelId(levelId, out GuiLevelSelection guiLevelSelection) == false)
            return;

        // A newly unlocked level is always marked as the latest and plays the new-level effect.
        guiLevelSelection.UnlockLevel(levelProgress, true, true);
    }

    public void OnLevelProgress(uint levelId, PlayerProfileData.UniqueGameData.CampaignProgress.LevelProgress levelProgress)
    {
        if (TryGetGuiLevelSelectionForLevelId(levelId, out GuiLevelSelection guiLevelSelection) == false)
            return;

        guiLevelSelection.UpdateLevelProgress(levelProgress);
    }

    public void LockLevelSelection(uint levelId)
    {
        if (TryGetGuiLevelSelectionForLevelId(levelId, out GuiLevelSelection guiLevelSelection))
            guiLevelSelection.LockLevel();
    }

    public void UnlockLevelSelection(uint levelId, PlayerProfileData.UniqueGameData.CampaignProgress.LevelProgress levelProgress, bool isLatestUnlockedLevel)
    {
        if (TryGetGuiLevelSelectionForLevelId(levelId, out GuiLevelSelection guiLevelSelection))
            guiLevelSelection.UnlockLevel(levelProgress, isLatestUnlockedLevel);
    }

    public void ShowLevelSelections()
    {
        gameObject.SetActive(true);
    }

    public void HideLevelSelections()
    {
        gameObject.SetActive(false);
    }

    public bool TryGetGuiLevelSelectionForLevelId(uint levelId, out GuiLevelSelection guiLevelSelection)
    {
        // The map is rebuilt from every child icon, inactive ones included, on each lookup, so
        // icons still resolve while the group is hidden.
        guiLevelSelectionDictionary = CreateGuiLevelSelectionDictionaryFromComponents(
            GetComponentsInChildren<GuiLevelSelection>(true)
        );
        
        // Returns false with a null out value when no child has the id.
        return guiLevelSelectionDictionary.TryGetValue(levelId, out guiLevelSelection);
    }
    #endregion

    private void Start()
    {
        startCalled = true;
    }

    private static Dictionary<uint, GuiLevelSelection> CreateGuiLevelSelectionDictionaryFromComponents(
        IList<GuiLevelSelection> components)
    {
        int componentCount = components.Count;
        var guiLevelSelectionDictionary = new Dictionary<uint, GuiLevelSelection>(componentCount);

        for (int i = 0; i < componentCount; i++)
        {
            uint levelId = components[i].levelId;
            // Dictionary.Add throws ArgumentException if two child icons share a levelId.
            guiLevelSelectionDictionary.Add(levelId, components[i]);
        }

        return guiLevelSelectionDictionary;
    }
}
