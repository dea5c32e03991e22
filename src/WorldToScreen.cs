/*
 * Places the UI object tInterface at the screen position of a point 2 units above this object,
 * using the main camera. It does this once in Start, so later movement of the object or the camera
 * is not followed.
 */
using UnityEngine;

public class WorldToScreen : MonoBehaviour
{
    public GameObject tInterface;
    float offSet = 2;

    // Use this for initialization
    void Start()
    {
        SetScreenPos();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void SetScreenPos()
    {
        Vector3 p = new Vector3(transform.position.x, transform.position.y + offSet, transform.position.z);
        Vector3 screenPos = GameGlobals.MainCamera.WorldToScreenPoint(p);
        tInterface.transform.position = new Vector3(screenPos.x, screenPos.y, screenPos.z);
    }
}
