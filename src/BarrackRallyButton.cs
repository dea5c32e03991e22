/*
 * A clickable button that forwards its click to a TowerInterface given through SetReady, which
 * must run first; deselecting it closes that interface.
 */
using UnityEngine;

public class BarrackRallyButton : MonoBehaviour, IClickable
{
    TowerInterface relatedTowerInterface;

    public void SetReady(TowerInterface towerInterface)
    {
        relatedTowerInterface = towerInterface;
    }

    public void Clicked()
    {
        relatedTowerInterface.BarracksRallyClicked();
    }

    public void Deselect()
    {
        relatedTowerInterface.DeactivateInterface();
    }
}
