using UnityEngine;

/// <summary>
/// Anchor at a planet's centre that carries the menu camera as a child on its local -z axis. A
/// focus transform marks where the camera should stand: the anchor turns to look from it at the
/// planet and the camera moves to its distance, both smoothly on GUI time. While nothing is
/// focused and m_canPlanetMove is on, a one-finger drag turns the view around the planet.
/// </summary>
public class OrbitCamera : MonoBehaviour
{
    public bool m_canPlanetMove = true;
    /// <summary>
    /// The camera child; left empty, only the anchor turns.
    /// </summary>
    public Transform m_cameraTransform;
    public float m_focusSpeed = 4f;
    /// <summary>
    /// Degrees per screen pixel of drag.
    /// </summary>
    public float m_dragSpeed = 0.1f;

    private Transform m_focusTransform;
    private bool m_isFocused;

    public void FocusOnLevel(Transform focusTransform)
    {
        m_focusTransform = focusTransform;
        m_isFocused = true;
    }

    public void UnfocusFromLevel(Transform focusTransform)
    {
        m_focusTransform = focusTransform;
        m_isFocused = false;
    }

    void Update()
    {
        if (m_focusTransform != null)
        {
            MoveTowardsFocus();
        }
        else if (m_canPlanetMove && !m_isFocused && Input.touchCount == 1 && !InputFunctions.IsPointerOverUI())
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Moved)
                transform.Rotate(-touch.deltaPosition.y * m_dragSpeed, touch.deltaPosition.x * m_dragSpeed, 0f);
        }
    }

    private void MoveTowardsFocus()
    {
        float step = Mathf.Clamp01(Time.deltaTime * m_focusSpeed * TimeManager.instance.GetSet_ScaleTimeGui);
        Vector3 toPlanet = transform.position - m_focusTransform.position;
        Quaternion targetRotation = Quaternion.LookRotation(toPlanet, m_focusTransform.up);
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, step);

        Vector3 targetCameraPosition = new Vector3(0f, 0f, -toPlanet.magnitude);
        if (m_cameraTransform != null)
            m_cameraTransform.localPosition = Vector3.Lerp(m_cameraTransform.localPosition, targetCameraPosition, step);

        // Close enough: snap, and an unfocused view is free to be dragged again.
        if (Quaternion.Angle(transform.rotation, targetRotation) < 0.1f
            && (m_cameraTransform == null || Vector3.Distance(m_cameraTransform.localPosition, targetCameraPosition) < 0.01f))
        {
            transform.rotation = targetRotation;
            if (m_cameraTransform != null)
                m_cameraTransform.localPosition = targetCameraPosition;
            if (!m_isFocused)
                m_focusTransform = null;
        }
    }
}
