/*
 * Lowers its object from m_difference units above its spawn point down to that point over one unit
 * of game-scaled time, then holds it there.
 */
using UnityEngine;

public class VFX_ProjectileMover : MonoBehaviour
{
    public float m_difference = 20f;
    public float m_moveSpeed = 5f;
    private Vector3 m_endPoint;
    private Vector3 m_startPoint;

    private float lerpTime = 1f;
    private float currentLerpTime;
    private void Start()
    {
        m_endPoint = transform.position;
        m_startPoint = m_endPoint;
        m_startPoint.y += m_difference;

        currentLerpTime = 0;
    }

    private void Update()
    {
        // Scaling by the TimeManager's game time scale makes the drop slow, pause or speed up with
        // game time; at scale 1 it lands after one second.
        currentLerpTime += Time.deltaTime * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame;

        if (currentLerpTime > lerpTime)
        {
            // Clamping keeps perc at 1, so the object rests at the end point instead of
            // overshooting.
            currentLerpTime = lerpTime;
        }
        float perc = currentLerpTime / lerpTime;
        transform.position = Vector3.Lerp(m_startPoint, m_endPoint, perc);
    }

}
