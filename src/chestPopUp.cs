/*
 * Fills a chest popup's title and description from localization keys chosen by the chest index: 0
 * regular, 1 epic, 2 legendary. Each description is three localized lines joined by newlines into
 * a single Text. Other index values change nothing.
 */
using UnityEngine;
using Assets.Scripts.Localization.SimpleLocalization;
using UnityEngine.UI;

public class chestPopUp : MonoBehaviour
{

    public Text chestTitleText;
    public Text chestListText;

    public string[] chestTitles;
    public string[] chestLists;

    public int chestTitleIndex;
    public int chestListIndex;

    public void ChestPopup(int index)
    {
        string chestText;

        // An index outside 0 to 2 matches no case, so both texts keep whatever they showed before.
        switch (index)
        {
            case 0:
                chestTitleText.text = LocalizationManager.Localize("RegularChest");
                chestText = LocalizationManager.Localize("RegularChestDescr0");
                // The "\n" separators put each of the three description keys on its own line in
                // chestListText.
                chestText += "\n";
                chestText += LocalizationManager.Localize("RegularChestDescr1");
                chestText += "\n";
                chestText += LocalizationManager.Localize("RegularChestDescr2");
                chestListText.text = chestText;
                break;

            case 1:
                // Same pattern as the regular chest; only the key prefix changes from RegularChest
                // to EpicChest.
                chestTitleText.text = LocalizationManager.Localize("EpicChest");
                chestText = LocalizationManager.Localize("EpicChestDescr0");
                chestText += "\n";
                chestText += LocalizationManager.Localize("EpicChestDescr1");
                chestText += "\n";
                chestText += LocalizationManager.Localize("EpicChestDescr2");
                chestListText.text = chestText;
                break;

            case 2:
                // Legendary keys follow the same title plus Descr0 to Descr2 naming.
                chestTitleText.text = LocalizationManager.Localize("LegendaryChest");
                chestText = LocalizationManager.Localize("LegendaryChestDescr0");
                chestText += "\n";
                chestText += LocalizationManager.Localize("LegendaryChestDescr1");
                chestText += "\n";
                chestText += LocalizationManager.Localize("LegendaryChestDescr2");
                chestListText.text = chestText;
                break;



        }
    }
}
