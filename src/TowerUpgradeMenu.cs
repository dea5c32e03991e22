using UnityEngine;

/// <summary>
/// The tower card screen: one progress image per tower, element i showing tower i (the save's tower index).
/// </summary>
public class TowerUpgradeMenu : MonoBehaviour
{
    [SerializeField] private ProgressImageBehaviour[] towerProgressImages = new ProgressImageBehaviour[0];

    private void OnEnable()
    {
        SetThemAllUp();
    }

    /// <summary>
    /// Refreshes every tower's card bar, level and upgrade text from the save, e.g. after a tower was levelled up.
    /// </summary>
    public void SetThemAllUp()
    {
        for (int i = 0; i < towerProgressImages.Length; i++)
        {
            if (towerProgressImages[i] != null)
            {
                towerProgressImages[i].SetTower(i);
            }
        }
    }
}
