using UnityEngine;

/// <summary>Orbital-laser tower: a tap starts a strike; the marker follows the finger while the strike waits for its path tap.</summary>
public class LaserTower : MonoBehaviour, IClickable
{
    public BombardmentManager bombardmentManager;
    /// <summary>Target marker shown under the finger while a strike is being aimed.</summary>
    public GameObject pointer;

    private void Awake()
    {
        if (bombardmentManager == null)
        {
            bombardmentManager = FindObjectOfType<BombardmentManager>();
        }
    }

    /// <summary>Called every frame while the strike waits for its path tap; the marker hides when the finger lifts.</summary>
    public void TrackPointer()
    {
        if (pointer == null)
        {
            return;
        }
        if (Input.touchCount == 0)
        {
            return;
        }

        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            pointer.SetActive(false);
            return;
        }

        RaycastHit hit;
        if (Physics.Raycast(GameGlobals.MainCamera.ScreenPointToRay(touch.position), out hit, 36f, LayerMask.GetMask("ground")))
        {
            pointer.SetActive(true);
            pointer.transform.position = hit.point;
        }
    }

    public void UpdateLaserText()
    {
        bombardmentManager.noLasers = bombardmentManager.laserCount <= 0;
        if (bombardmentManager.laserCountText != null)
        {
            bombardmentManager.laserCountText.text = bombardmentManager.laserCount.ToString();
        }
    }

    public void Clicked()
    {
        bombardmentManager.Bombard();
    }

    /// <summary>The path tap that aims the strike deselects this tower first, so only the marker is hidden.</summary>
    public void Deselect()
    {
        if (pointer != null)
        {
            pointer.SetActive(false);
        }
    }
}
