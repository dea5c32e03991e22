using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns which hero outfits the player may wear. Skin numbers are LootPool's: four per hero
/// (Scarlett, Ragnar, Alari, Xterminate, Larry), each Gold, Mercenary, Void, True Pirate, so skin
/// s is outfit s % 4 + 1 of hero s / 4; outfit 0, the original, is always owned.
/// </summary>
public class SkinUnlocker : MonoBehaviour
{
    /// <summary>
    /// The outfit button of each skin number, usable only once the skin is owned.
    /// </summary>
    [SerializeField]
    private Button[] skinButtons = new Button[0];
    /// <summary>
    /// Shown over each skin number's outfit while it is not owned.
    /// </summary>
    [SerializeField]
    private GameObject[] lockedSigns = new GameObject[0];

    public void UnlockSkin(int skin)
    {
        SetOwned(skin, true);
    }

    public void LockSkin(int skin)
    {
        SetOwned(skin, false);
    }

    /// <summary>
    /// Records the skin in mySave and shows it; a change is saved at once, while mySave.Load only
    /// shows what the file already holds.
    /// </summary>
    private void SetOwned(int skin, bool owned)
    {
        bool changed = mySave.save.UnlockedSkins[skin] != owned;
        mySave.save.UnlockedSkins[skin] = owned;

        if (skin < skinButtons.Length && skinButtons[skin] != null)
        {
            skinButtons[skin].interactable = owned;
        }

        if (skin < lockedSigns.Length && lockedSigns[skin] != null)
        {
            lockedSigns[skin].SetActive(!owned);
        }

        if (changed)
        {
            mySave.save.Save();
        }
    }
}
