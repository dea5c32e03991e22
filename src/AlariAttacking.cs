using UnityEngine;

public class AlariAttacking : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Orb;

    /// <summary>
    /// This script activates and deactivates the Keeper boss orb 
    /// </summary>
    public void OrbOff()
    {
        // The activeSelf checks make repeated calls leave the orb unchanged.
        if (m_Orb.activeSelf)
        {
            m_Orb.SetActive(false);
        }
    }
    public void OrbOn()
    {
        if (!m_Orb.activeSelf)
        {
            m_Orb.SetActive(true);
        }
    }
}
