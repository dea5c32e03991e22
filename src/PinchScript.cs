/*
 * Camera component that zooms with two-finger pinches. On each frame with exactly two touches, it
 * turns the change in distance between the fingers into a CameraZoom call on CameraMovement.
 */
using UnityEngine;

public class PinchScript : MonoBehaviour
{
    public float perspectiveZoomSpeed = 0.5f;
    public float orthoZoomSpeed = 0.5f;
    private Camera m_camera;
    private CameraMovement m_camMovement;

    void Start()
    {
        m_camera = GetComponent<Camera>();
        m_camMovement = GetComponent<CameraMovement>();
    }

    void Update()
    {
        TouchPinchZoom();
    }
    private void PCPinchInput()
    {
        // The wheel axis is negated before scaling, so scrolling up passes a negative zoom value.
        m_camMovement.CameraZoom(-Input.GetAxis("Mouse ScrollWheel") * orthoZoomSpeed);
    }

    private void TouchPinchZoom()
    {
        if(Input.touchCount==2)
        {
            Touch firstFinger = Input.GetTouch(0);
            Touch secondFinger = Input.GetTouch(1);
            //Find position in prev.frame
            Vector2 prevFirstFingerPos = firstFinger.position - firstFinger.deltaPosition;
            Vector2 prevSecondFingerPos = secondFinger.position - secondFinger.deltaPosition;
            float prevDist = (prevFirstFingerPos - prevSecondFingerPos).magnitude;
            float dist = (firstFinger.position - secondFinger.position).magnitude;
            float diff = prevDist - dist;

            m_camMovement.CameraZoom(diff * orthoZoomSpeed * 0.05f);
        }
    }
}
