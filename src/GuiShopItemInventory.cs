/*
 * Builds one inventory cell for each item in AllItemSettingsSorted at Awake, keyed by item id, and
 * updates a cell's count whenever the player profile reports an inventory change for that item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuiShopItemInventory : MonoBehaviour, PlayerProfileGuiUpdater.IGuiInventoryUpdateListener
{
    [Header("References")]
    [SerializeField] private LayoutGroup layoutGroupToPopulate;
    [SerializeField] private GameObject shopItemInventoryItemPrefab;
    
    private Dictionary<HashedIdentifier, GuiShopItemInventoryItem> guiShopItemInventoryItems;
    
    void PlayerProfileGuiUpdater.IGuiInventoryUpdateListener.OnInventoryUpdate(HashedIdentifier itemId, uint itemCount)
    {
        // The null check ignores updates that arrive before Awake; ids without a cell are ignored
        // as well.
        if (guiShopItemInventoryItems != null && guiShopItemInventoryItems.TryGetValue(itemId, out GuiShopItemInventoryItem guiShopItemInventoryItem))
        {
            guiShopItemInventoryItem.SetItemCount(itemCount);
        }
    }

    private void Awake()
    {
        PopulateLayoutGroup();
    }

    private void PopulateLayoutGroup()
    {
        // Uses AllItemSettingsSorted, so items that are not active get a cell too.
        IReadOnlyList<ItemSettings.ItemSetting> allSortedItemSettings = ItemSettings.AllItemSettingsSorted;
        int allItemSettingsCount = allSortedItemSettings.Count;
        guiShopItemInventoryItems = new Dictionary<HashedIdentifier, GuiShopItemInventoryItem>(allItemSettingsCount);
        for (int currencyIndex = 0; currencyIndex < allItemSettingsCount; currencyIndex++)
        {
            ItemSettings.ItemSetting itemSetting = allSortedItemSettings[currencyIndex];
            HashedIdentifier itemId = itemSetting.ItemId;
            GameObject itemObj = Instantiate(shopItemInventoryItemPrefab, layoutGroupToPopulate.transform, false);
            GuiShopItemInventoryItem guiShopItemInventoryItem = itemObj.GetComponent<GuiShopItemInventoryItem>();
            guiShopItemInventoryItem.Initialize(itemId.ToString(), itemSetting.Icons.IconSmall);
            guiShopItemInventoryItems[itemId] = guiShopItemInventoryItem;
        }
    }
}
