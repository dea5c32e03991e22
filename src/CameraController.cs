using UnityEngine;

public class CameraController : MonoBehaviour {
    public float perspectiveZoomSpeed = 0.5f;
    public float orthoZoomSpeed = 1f;
    public float panSpeed = 1f;
    public float min = 3f;
    public float max = 16f;
    Camera myCam;

    // Use this for initialization
    void Start()
    {
        myCam = GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {

        // Single finger panning
        if (Input.touchCount == 1)
        {
            // Only a moved finger pans; the offset is negated so the view follows the drag.
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                Vector2 deltaPos = Input.GetTouch(0).deltaPosition;
                // Scaled by frame time so panning speed does not depend on frame rate.
                transform.Translate(-deltaPos.x * panSpeed * Time.deltaTime, -deltaPos.y * panSpeed * Time.deltaTime, 0);
            }
        }


        // PInch zoom
        if (Input.touchCount == 2)
        {

            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            // If the camera is orthographic...
            if (myCam.orthographic)
            {
                // ... change the orthographic size based on the change in distance between the touches.
                myCam.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed * Time.deltaTime;
                // Keep the orthographic size between min and max.
                if(myCam.orthographicSize < min)
                {
                    myCam.orthographicSize = min;
                }

                if(myCam.orthographicSize > max)
                {
                    myCam.orthographicSize = max;
                }

            }
            else
            {
                // Otherwise change the field of view based on the change in distance between the touches.
                myCam.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;

                // Clamp the field of view to make sure it's between 0 and 180.
                myCam.fieldOfView = Mathf.Clamp(myCam.fieldOfView, 0.1f, 179.9f);
            }
        }
    }
}
