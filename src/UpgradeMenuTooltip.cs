/*
 * Shows an upgrade's name and its tooltip for a chosen tier, looked up by type; if building the
 * tooltip throws, a fixed fallback message appears instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeMenuTooltip : MonoBehaviour
{
    public Text tooltipName;
    public Text tooltip;

    public void ChangeText(UpgradeType type, int tierSelected)
    {
        UpgradeBase upgrade = UpgradeFunctions.GetUpgradeBase(type);
        tooltipName.text = upgrade.name;
        try
        {
            tooltip.text = upgrade.GetTooltip(tierSelected);
        }
        catch
        {
            tooltip.text = "couldnt get tooltip";
        }
    }
}
