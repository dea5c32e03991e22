/*
 * A single inventory cell that shows an item icon and a count, coloured one way above zero and
 * another at zero.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GuiShopItemInventoryItem : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Image itemIcon;
    [SerializeField] private TextMeshProUGUI itemCountText;

    [Header("Settings")]
    [SerializeField] private Color hasItemTextColor = Color.white;
    [SerializeField] private Color zeroItemTextColor = Color.red;

    public void SetItemCount(uint itemCountToSet)
    {
        itemCountText.text = itemCountToSet.ToString();
        // A count of 0 uses zeroItemTextColor; 1 or more uses hasItemTextColor.
        itemCountText.color = itemCountToSet > 0 ? hasItemTextColor : zeroItemTextColor;
    }

    public void Initialize(string nameToSet, Sprite iconSpriteToUse)
    {
        name = nameToSet;
        itemIcon.sprite = iconSpriteToUse;
    }

    private void Awake()
    {
    }
}
