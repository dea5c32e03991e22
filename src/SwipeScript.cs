/*
 * Tracks the start of a single-finger touch, recording its time, position and an isSwipe flag, and
 * clears the flag when the touch is canceled. The mouse variant measures a press-and-release
 * gesture and, if it is short and long enough, picks its dominant axis.
 */
using UnityEngine;

public class SwipeScript : MonoBehaviour
{
    public LayerMask m_groundLayer;
    private CameraMovement m_camMovement;
    Vector2 fingerStartPos = Vector2.zero;
    /// <summary>
    /// Screen pixels the gesture must exceed, and seconds it must stay under.
    /// </summary>
    float minSwipeDist = 50f;
    float maxSwipeTime = 0.5f;

    private float fingerStartTime;
    private bool isSwipe = false;
    void Start()
    {
        m_camMovement = GetComponent<CameraMovement>();
    }

    void Update()
    {
         TouchSwipeControll();
    }

    private void PcSwipeControll()
    {
        if(Input.GetMouseButtonDown(0))
        {
            isSwipe = true;
            fingerStartTime = Time.time;
            fingerStartPos = Input.mousePosition;
        }

        if(Input.GetMouseButtonUp(0))
        {
            Vector2 currentSwipe;
            Vector2 finalSwipe = Input.mousePosition;
            float gestureTime = Time.time - fingerStartTime;
            float gestureDist = (finalSwipe - fingerStartPos).magnitude;

            // Example: a release 0.3 s after the press and 80 px away qualifies; one after 0.6 s
            // or only 40 px away does not.
            if(isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist)
            {
                currentSwipe = finalSwipe - fingerStartPos;

                Vector2 Direction = Vector2.zero;

                // The larger axis wins, so (60, -30) becomes (1, 0); equal magnitudes go to the
                // vertical branch.
                if(Mathf.Abs(currentSwipe.x) > Mathf.Abs(currentSwipe.y))
                {
                    Direction = Vector2.right * Mathf.Sign(currentSwipe.x);
                }
                else
                {
                    Direction = Vector2.up * Mathf.Sign(currentSwipe.y);
                }

                // Mathf.Sign returns 1 for zero, so Direction always has one nonzero component and
                // one of these checks clears isSwipe.
                if(Direction.x != 0)
                {
                    isSwipe = false;
                }
                if(Direction.y != 0)
                {
                    isSwipe = false;
                }
            }
        }
    }

    private void TouchSwipeControll()
    {
        if (Input.touchCount == 1)
        {
            // touchCount is 1 here, so the loop sees just that one touch.
            foreach (Touch touch in Input.touches)
            {
                switch(touch.phase)
                {
                    case TouchPhase.Began:
                        isSwipe = true;
                        fingerStartTime = Time.time;
                        fingerStartPos = touch.position;
                        break;

                    case TouchPhase.Canceled:
                        isSwipe = false;
                        break;
                }
            }
        }
    }

    private Vector2 getWorldPoint(Vector2 screenPoint)
    {
        RaycastHit hit;
        Ray cameraRay = GameGlobals.MainCamera.ScreenPointToRay(screenPoint);
        // The Raycast result is ignored; on a miss hit keeps its default zero point, and the
        // conversion to Vector2 keeps only x and y.
        Physics.Raycast(cameraRay, out hit, Mathf.Infinity, m_groundLayer);
        return hit.point;
    }
}
