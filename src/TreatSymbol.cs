using UnityEngine;

/// <summary>
/// The energy-treat pop-up: its symbol appears at the killed enemy's place on screen, rises for
/// m_lifeTime seconds and goes back to the pool.
/// </summary>
public class TreatSymbol : MonoBehaviour
{
    /// <summary>
    /// UI element anchored at the viewport position.
    /// </summary>
    public RectTransform m_symbol;
    public float m_lifeTime = 1f;
    /// <summary>
    /// Viewport heights per second.
    /// </summary>
    public float m_riseSpeed = 0.1f;

    private Vector2 m_viewportPos;
    private float m_timeLeft;

    public void SetReady(Vector2 viewportPos)
    {
        m_viewportPos = viewportPos;
        m_timeLeft = m_lifeTime;
        PlaceSymbol();
    }

    void Update()
    {
        if (m_timeLeft <= 0f)
            return;

        m_timeLeft -= Time.deltaTime;
        m_viewportPos.y += m_riseSpeed * Time.deltaTime;
        PlaceSymbol();

        if (m_timeLeft <= 0f)
            PoolingManager.despawn(gameObject);
    }

    private void PlaceSymbol()
    {
        if (m_symbol == null)
            return;

        m_symbol.anchorMin = m_viewportPos;
        m_symbol.anchorMax = m_viewportPos;
    }
}
