using UnityEngine;
using UnityEngine.EventSystems;

public static class InputFunctions
{
    /// <summary>
    /// True when the mouse or any touch is over a UI element.
    /// </summary>
    public static bool IsPointerOverUI()
    {
        EventSystem eventSystem = EventSystem.current;
        if (eventSystem == null)
            return false;

        if (eventSystem.IsPointerOverGameObject())
            return true;

        for (int i = 0; i < Input.touchCount; i++)
        {
            if (eventSystem.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
                return true;
        }
        return false;
    }
}
