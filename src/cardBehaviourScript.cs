using System;
using UnityEngine;

/// <summary>
/// A loot card made by LootPool from its card prefab. GiveLoot adds what the card shows to the save: hero or tower
/// cards, a consumable stack (energy, reinforcements, imperial credits or pirate coins) or a skin.
/// </summary>
public class cardBehaviourScript : MonoBehaviour
{
    /// <summary>
    /// Skin names in LootPool.GetSkin's order; the position is the skin's index in mySave.UnlockedSkins.
    /// </summary>
    private static readonly string[] SkinNames =
    {
        "ScarlettGoldSkin", "ScarlettMercenarySkin", "ScarlettVoidSkin", "ScarlettTruePirateSkin",
        "RagnarGoldSkin", "RagnarMercenarySkin", "RagnarVoidSkin", "RagnarTruePirateSkin",
        "AlariGoldSkin", "AlariMercenarySkin", "AlariVoidSkin", "AlariTruePirateSkin",
        "XterminateGoldSkin", "XterminateMercenarySkin", "XterminateVoidSkin", "XterminateTruePirateSkin",
        "LarryGoldSkin", "LarryMercenarySkin", "LarryVoidSkin", "LarryTruePirateSkin"
    };

    public LootType CardType;
    public int HeroRef; // 0 Scarlett, 1 Ragnar, 2 Alari, 3 Xterminate, 4 Larry
    public int TowerRef; // index into mySave.TowerCardsOwned
    public int ConsumableRef; // 0 Energy, 1 Reinforcements, 2 ImperialCredits, 3 PirateCoins
    public int StackSize;
    public string SkinRefs;

    public Animator cardAnimator;
    public SkinUnlocker skinUnlocker;

    public void GiveLoot()
    {
        mySave save = mySave.save;

        switch (CardType)
        {
            case LootType.Hero:
                switch (HeroRef)
                {
                    case 0: save.ScarlettCardsOwned += StackSize; break;
                    case 1: save.RagnarCardsOwned += StackSize; break;
                    case 2: save.AlariCardsOwned += StackSize; break;
                    case 3: save.XterminateCardsOwned += StackSize; break;
                    case 4: save.LarryCardsOwned += StackSize; break;
                }
                break;

            case LootType.Tower:
                save.TowerCardsOwned[TowerRef] += StackSize;
                break;

            case LootType.Consumable:
                switch (ConsumableRef)
                {
                    case 0: save.currentEnergyNumber += StackSize; break;
                    case 1: save.currentReinforceNumber += StackSize; break;
                    case 2: save.ImperialCredits += StackSize; break;
                    case 3: save.PirateCoins += StackSize; break;
                }
                break;

            case LootType.Skin:
                int skinIndex = Array.IndexOf(SkinNames, SkinRefs);
                if (skinIndex < 0)
                {
                    Debug.LogError("Unknown skin '" + SkinRefs + "' on loot card " + name);
                    return;
                }
                SkinUnlocker unlocker = skinUnlocker != null ? skinUnlocker : save.skinUnlocker;
                if (unlocker != null)
                {
                    unlocker.UnlockSkin(skinIndex);
                }
                else
                {
                    save.UnlockedSkins[skinIndex] = true;
                }
                break;
        }

        save.Save();

        // The menu's texts follow at once when the loot is given there (in a level there is no updater).
        if (save.Updater != null)
        {
            save.Updater.UpdateEnergyText();
            save.Updater.UpdateReinText();
            save.Updater.UpdateCreditsText();
            save.Updater.UpdatePirateCoinsText();
        }
    }
}
