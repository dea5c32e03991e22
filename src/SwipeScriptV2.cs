/*
 * Pans the camera through CameraMovement. When a touch goes down, SetInitialPos is called and a
 * reference point is stored; moves beyond the dead zone send the delta and its length to
 * MoveCamera and reset the reference. MouseSwipe does the same with the left mouse button. Update
 * also copies the transform's x and y into public fields each frame.
 */
using UnityEngine;

/// <summary>
/// Pans the camera by the screen movement of a single finger since its last pan.
/// </summary>
public class SwipeScriptV2 : MonoBehaviour
{
    /// <summary>
    /// Threshold in screen pixels, compared with the straight-line distance between the two points.
    /// </summary>
    public float m_touchDeadZone = 2.15f;
    public LayerMask m_layerMaskWorld;

    private Vector2 m_firstPressPos;
    private Vector2 m_secondPressPos;
    private Vector2 m_currentSwipe;
    private CameraMovement m_camMovement;

    [Header("DEBUG deletable")]
    public float currentPositionX;
    public float currentPositionY;
    public float maxRightX = -0.6605761f;
    public float maxLeftX = 1.067777f;

    void Start()
    {
        m_camMovement = GetComponent<CameraMovement>();
    }

    void Update()
    {
        TouchSwipe();
        currentPositionX = gameObject.transform.position.x;
        currentPositionY = gameObject.transform.position.y;
    }

    private Vector2 getWorldPoint(Vector2 screenPoint)
    {
        RaycastHit hit;
        Ray cameraRay = GameGlobals.MainCamera.ScreenPointToRay(screenPoint);
        // The Raycast result is ignored, so a miss returns the zero point of the default hit.
        Physics.Raycast(cameraRay, out hit, Mathf.Infinity, m_layerMaskWorld);
        return hit.point;
    }

    public void TouchSwipe()
    {
        // Any other touch count, such as a two-finger pinch, leaves panning alone.
        if (Input.touches.Length == 1)
        {
            Touch touch0 = Input.GetTouch(0);
            switch (touch0.phase)
            {
                case TouchPhase.Began:
                    // CameraMovement is told a new gesture starts before any MoveCamera call for
                    // it.
                    m_camMovement.SetInitialPos();
                    m_firstPressPos = new Vector2(touch0.position.x, touch0.position.y);
                    break;
                case TouchPhase.Moved:
                    m_secondPressPos = new Vector2(touch0.position.x, touch0.position.y);
                    // Delta since the touch-down or the last pan. For example, from (100, 50) to
                    // (104, 47) gives (4, -3) with magnitude 5, which is above the 2.15 dead zone.
                    m_currentSwipe = new Vector2(m_secondPressPos.x - m_firstPressPos.x, m_secondPressPos.y - m_firstPressPos.y);
                    if (Vector2.Distance(m_secondPressPos, m_firstPressPos) > m_touchDeadZone)
                    {
                        m_camMovement.MoveCamera(m_currentSwipe, m_currentSwipe.magnitude);
                        // The reference moves only after a pan, so small steps add up until they
                        // pass the dead zone.
                        m_firstPressPos = new Vector2(touch0.position.x, touch0.position.y);
                    }
                    break;
                case TouchPhase.Stationary:
                    break;
                case TouchPhase.Ended:
                    break;
                case TouchPhase.Canceled:
                    break;
                default:
                    break;
            }
        }
    }

    public void MouseSwipe()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_camMovement.SetInitialPos();
            // mousePosition is a Vector3 and is narrowed to x and y here.
            m_firstPressPos = Input.mousePosition;
        }

        // GetMouseButton is also true on the press frame, but then both points are equal, so the
        // first pan comes later.
        if (Input.GetMouseButton(0))
        {
            m_secondPressPos = Input.mousePosition;
            if (Vector2.Distance(m_secondPressPos, m_firstPressPos) > m_touchDeadZone)
            {
                m_currentSwipe = new Vector3(m_secondPressPos.x - m_firstPressPos.x, m_secondPressPos.y - m_firstPressPos.y);
                m_camMovement.MoveCamera(m_currentSwipe, m_currentSwipe.magnitude);
                m_firstPressPos = m_secondPressPos;
            }
        }
    }
}
