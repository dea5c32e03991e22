/*
 * Shows the mean frame rate in a UI Text: frames and time accumulate until m_refreshTime passes,
 * then frames divided by time is kept and the counters reset; for example, 30 frames in 0.5 s
 * shows 60.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrameRate : MonoBehaviour {
    int m_frameCounter = 0;
    float m_timeCounter = 0.0f;
    float m_lastFramerate = 0.0f;
    public float m_refreshTime = 0.5f;

    public Text frameRate;

    void Update()
    {
        if (m_timeCounter < m_refreshTime)
        {
            m_timeCounter += Time.deltaTime;
            m_frameCounter++;
        }
        else
        {
            m_lastFramerate = m_frameCounter / m_timeCounter;
            m_frameCounter = 0;
            m_timeCounter = 0.0f;
        }

        frameRate.text = m_lastFramerate.ToString();
    }
}
