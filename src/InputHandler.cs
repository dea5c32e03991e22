/*
 * Singleton that turns touches into selections of clickable scene objects and handles the Menu and
 * Escape keys. When a touch begins, a raycast at the pointer resolves the hit to its object. A
 * miss deselects, a different object replaces the current selection, and only a laser tower is
 * clicked at once. When a touch ends, a second raycast clicks the hit only if it resolves to the
 * object already selected. Both raycast paths do nothing while in-game buttons are inactive or the
 * pointer is over UI.
 */
using UnityEngine;

public class InputHandler : Singleton<InputHandler>
{
    /// <summary>
    /// Raycast layer mask covering the clickable, hero and second clickable layers.
    /// </summary>
    public const int Combinedmask = GlobalConstants.clickableLayerMask | GlobalConstants.heroLayerMask | GlobalConstants.clickable2layerMask;
    public IClickable selectedClickable;
    public GameObject selectedObject;
    private float clickdelay;
    public bool menuOn;
    public bool reportOn;
    
    // Update is called once per frame
    void Update()
    {
        // Either time state sends Menu to PauseGame. A time scale strictly between 0 and 1, such
        // as 0.5, matches neither check.
        if (Input.GetKeyDown(KeyCode.Menu) && Time.timeScale >= 1.0f)
        {
            GameController.instance.PauseGame();
        }
        if (Input.GetKeyDown(KeyCode.Menu) && Time.timeScale <= 0.0f)
        {
            GameController.instance.PauseGame();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ToggleMenu();
        }
        
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                MouseClick();
                // The click delay restarts at each new touch, and ConfirmClick runs on release
                // only while the delay is at most 0.3.
                clickdelay = 0;
            }
            else if ((touch.phase == TouchPhase.Ended) && (clickdelay <= 0.3f)) { ConfirmClick(); }
        }
    }
    
    private void TouchClick(Vector3 _destinationPosi) {
        CheckClick(Input.mousePosition);
    }

    private void MouseClick() {
        CheckClick(Input.mousePosition);
    }

    private void ConfirmClick() {
        if (!GameController.instance.IngameButtonsActive || InputFunctions.IsPointerOverUI())
            return;
        
        //create a ray cast and set it to the mouses cursor position in game
        RaycastHit _hit;
        // The ray reaches at most 100 units and hits only the combined clickable and hero layers.
        if (Physics.Raycast(GameGlobals.MainCamera.ScreenPointToRay(Input.mousePosition), out _hit, 100f, Combinedmask)) {    // return if ray hits no collider
            if (_hit.collider != null) {
                // If the root is tagged SceneFolder, the walk goes up from the collider to the
                // folder's direct child. For example, a collider under SceneFolder, Tower, Model
                // resolves to Tower; under other roots the root itself is used.
                GameObject targetGameObject = _hit.collider.transform.root.gameObject;
                if (targetGameObject.CompareTag("SceneFolder")) {
                    GameObject parentGameObject = _hit.collider.gameObject;
                    while (!parentGameObject.CompareTag("SceneFolder")) {
                        targetGameObject = parentGameObject;
                        parentGameObject = targetGameObject.transform.parent.gameObject;
                    }
                }
                // The release only confirms a click when it lands on the object chosen at touch
                // start.
                if (targetGameObject == selectedObject) {
                    selectedClickable = _hit.collider.GetComponent<IClickable>();
                    ClickObject();
                }
            }
        }
        else
        {
            DeselectSelectedClickable();
        }
    }
    
    private void CheckClick(Vector3 position) {
        if (!GameController.instance.IngameButtonsActive || InputFunctions.IsPointerOverUI())
            return;

        //create a ray cast and set it to the mouses cursor position in game
        RaycastHit _hit;
        if (Physics.Raycast(GameGlobals.MainCamera.ScreenPointToRay(Input.mousePosition), out _hit, 100f, Combinedmask)) {    // return if ray hits no collider
            if (_hit.collider != null) {
                GetObjectFromCollider(_hit.collider);
            }
        } else {
            DeselectSelectedClickable();
        }
    }

    /// <summary>
    /// Applies the same SceneFolder resolution as ConfirmClick, then updates the selection.
    /// </summary>
    private void GetObjectFromCollider(Collider coll) {
        GameObject objectFromCollider = coll.transform.root.gameObject;
        if (objectFromCollider.CompareTag("SceneFolder")) {
            GameObject parentGameObject = coll.gameObject;
            while (!parentGameObject.CompareTag("SceneFolder")) {
                objectFromCollider = parentGameObject;
                parentGameObject = objectFromCollider.transform.parent.gameObject;
            }
        }

        // Moving to a different object first deselects the previous clickable, so at most one is
        // selected.
        if (objectFromCollider != selectedObject) {
            if (selectedClickable != null) {
                DeselectSelectedClickable();
            }
            selectedObject = objectFromCollider;
        }

        // Only laser towers are clicked at touch start; other objects wait for the release in
        // ConfirmClick.
        LaserTower laserTower = selectedObject.GetComponent<LaserTower>();
        if (laserTower == null) { return; }
        selectedClickable = coll.GetComponent<IClickable>();
        ClickObject();
    }

    /// <summary>
    /// HeroBase is assigned as the IClickable. A missing component leaves it null, so ClickObject
    /// does nothing, and any exception, such as from a null clickedObject, is logged as a warning.
    /// </summary>
    public void SetSelectedClickable(GameObject clickedObject) {
        IClickable clickableUnit = null;
        try {
            clickableUnit = clickedObject.GetComponent<HeroBase>();
            if (clickableUnit != selectedClickable && selectedClickable != null) {
                DeselectSelectedClickable();
            }
            selectedClickable = clickableUnit;
            ClickObject();
        } catch {
            Debug.LogWarning("clicked object doesnt have IClickable interface");
        }
    }

    // call unit & tower select gui function for clicked objct
    private void ClickObject() {
        if (selectedClickable == null)
            return;
        // An exception from Clicked is logged and swallowed so input handling continues.
        try {
            selectedClickable.Clicked();
            return; // succesfully clicked
        } catch (System.Exception e) {
            Debug.LogException(e);
        }
        return;
    }

    private void DeselectSelectedClickable() {
        if (selectedClickable != null) {
            selectedClickable.Deselect();
            selectedClickable = null;
        }
        // selectedObject is cleared even when no clickable was selected.
        selectedObject = null;
    }

    public bool IsMenuOn() { return menuOn; }
    /// <summary>
    /// Flips the flag and asks the controller to show or hide the menu to match.
    /// </summary>
    public void ToggleMenu() {
        menuOn = !menuOn;
        if (menuOn) {
            GameController.instance.ActivateMenu();
        } else {
            GameController.instance.DeActivateMenu();
        }
    }

    public void ToggleReport() {
        reportOn = !reportOn;
        if (reportOn) {
            GameController.instance.ActivateReportForm();
        } else {
            GameController.instance.DeActivateReportForm();
        }
    }
}
