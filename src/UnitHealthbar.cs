/*
 * Keeps a screen-space UI element on a unit: once SetReady supplies the unit, each FixedUpdate
 * projects its position, shifted by -3 on z, through the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitHealthbar : MonoBehaviour
{
    private GameObject unit;
    private Camera mainCamera;
    public GameObject greenBar;
    
    private bool isReady;

    void Start() {
        mainCamera = GameGlobals.MainCamera;
    }

    void FixedUpdate()
    {        
        // Skips the projection until SetReady has set unit.
        if (isReady)
        {
            Vector3 newPosition = mainCamera.WorldToScreenPoint(new Vector3(unit.transform.position.x, unit.transform.position.y, unit.transform.position.z - 3));
            transform.position = newPosition;
        }
        
    }

    public void SetReady(GameObject unit)
    {
        this.unit = unit;
        isReady = true;
    }
}
