/*
 * Shows a small icon for each active item effect inside a layout group, keyed by item id. Add
 * places a prefab instance with the item's small icon under the group; Remove hides, destroys and
 * forgets it. Awake must run first to cache the parent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutGroup))]
public class GuiActiveItemEffects : MonoBehaviour
{
    

    [SerializeField, Header("Prefabs")]
    private GameObject activeItemEffectPrefab;

    private readonly Dictionary<HashedIdentifier, GameObject> activeItemEffects = new Dictionary<HashedIdentifier, GameObject>(2);

    private LayoutGroup layoutGroup;

    private void Awake()
    {
        this.layoutGroup = this.GetComponent<LayoutGroup>();
    }

    public void AddActiveItemEffect(HashedIdentifier itemId)
    {
        ItemSettings.ItemSetting setting;
        ItemSettings.ItemSettingsDictionary.TryGetValue(itemId, out setting);

        Transform parent = this.layoutGroup.transform;
        GameObject iconInstance = Instantiate(this.activeItemEffectPrefab, parent, false);
        iconInstance.GetComponent<Image>().sprite = setting.Icons.IconSmall;
        // Adding the same id twice replaces the stored instance, and the earlier icon stays in the
        // layout with no key left to remove it.
        this.activeItemEffects[itemId] = iconInstance;
    }

    public void RemoveActiveItemEffect(HashedIdentifier itemId)
    {
        GameObject iconInstance;
        // For an id that was never added, there is nothing to remove.
        if (!this.activeItemEffects.TryGetValue(itemId, out iconInstance))
        {
            return;
        }
        iconInstance.SetActive(false);
        Destroy(iconInstance);
        this.activeItemEffects.Remove(itemId);
    }
}
