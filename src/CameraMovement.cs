using UnityEngine;

/// <summary>
/// Pans and zooms the level camera on request of the touch scripts. Panning stays within
/// m_maxPanDistance of the position the camera had before its first pan; either can be switched
/// off while another mode owns the touches.
/// </summary>
public class CameraMovement : MonoBehaviour
{
    public bool m_canCameraMove = true;
    public bool m_canCameraZoom = true;

    [Header("Pan")]
    // World units moved per screen pixel of swipe.
    public float m_panSpeed = 0.02f;
    public float m_maxPanDistance = 10f;

    [Header("Zoom")]
    public float m_minOrthographicSize = 3f;
    public float m_maxOrthographicSize = 16f;
    public float m_minFieldOfView = 20f;
    public float m_maxFieldOfView = 80f;

    private Camera m_camera;
    private Vector3 m_initialPos;
    private bool m_initialPosSet;

    void Awake()
    {
        m_camera = GetComponent<Camera>();
    }

    /// <summary>
    /// Records the home position the pan limit is measured from; only the first call counts.
    /// </summary>
    public void SetInitialPos()
    {
        if (m_initialPosSet)
            return;

        m_initialPos = transform.position;
        m_initialPosSet = true;
    }

    /// <summary>
    /// Moves the view against the swipe, so the level follows the finger.
    /// </summary>
    public void MoveCamera(Vector2 direction, float magnitude)
    {
        if (!m_canCameraMove)
            return;

        SetInitialPos();
        float length = direction.magnitude;
        if (length <= 0f)
            return;

        Vector2 move = direction * (-magnitude * m_panSpeed / length);
        transform.Translate(move.x, move.y, 0f);

        Vector3 offset = transform.position - m_initialPos;
        if (offset.magnitude > m_maxPanDistance)
            transform.position = m_initialPos + offset.normalized * m_maxPanDistance;
    }

    /// <summary>
    /// A positive amount zooms out, a negative one zooms in, within the limits.
    /// </summary>
    public void CameraZoom(float amount)
    {
        if (!m_canCameraZoom)
            return;

        if (m_camera.orthographic)
            m_camera.orthographicSize = Mathf.Clamp(m_camera.orthographicSize + amount, m_minOrthographicSize, m_maxOrthographicSize);
        else
            m_camera.fieldOfView = Mathf.Clamp(m_camera.fieldOfView + amount, m_minFieldOfView, m_maxFieldOfView);
    }
}
