/*
 * Routes this button's clicks, hooked up in Start, to the menu's SelectGroup with the configured
 * group type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeGroupButton : MonoBehaviour
{
    public UpgradeMenu upgradeMenu;
    public UpgradeGroupType groupType;

    public GameObject menu;

    public void Start()
    {
        GetComponent<Button>().onClick.AddListener(SelectGroup);
    }

    public void SelectGroup()
    {
        upgradeMenu.SelectGroup(groupType);
    }
}
