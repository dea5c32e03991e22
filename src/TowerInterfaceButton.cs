using UnityEngine;

/// <summary>
/// Icon button inside a tower's interface; forwards taps to the owning TowerInterface and must be
/// given it through SetReady before any click arrives.
/// </summary>
public class TowerInterfaceButton : MonoBehaviour, IClickable
{
    TowerInterface relatedTowerInterface;
    SelectedTowerIcon icon;

    public void SetReady(TowerInterface towerInterface, SelectedTowerIcon icon)
    {
        this.relatedTowerInterface = towerInterface;
        this.icon = icon;
    }

    public void Clicked()
    {
        relatedTowerInterface.ClickedIcon(icon);
        GameGlobals.AudioManager.PlaySoundOnce(GameGlobals.AudioManager.audioClips.towerInterfaceButtonClicked);
    }

    /// <summary>
    /// Order matters: the preview radius only refreshes when the watched value changes, so it is
    /// flipped away and then back before the interface closes.
    /// </summary>
    public void Deselect()
    {
		relatedTowerInterface.relatedTower.DontShowNextModel (); // For the preview radius to be updated, you have to change the monitored variable first.
		relatedTowerInterface.relatedTower.SetUpdatePreviewRadiusBack (); // Change it back to trigger the update.
		relatedTowerInterface.DeactivateInterface();
    }
}
