/*
 * Plays the stomp or hit particle system on demand, first switching its GameObject on when it is
 * inactive, so each call leaves the object active and the effect playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitVFX : MonoBehaviour
{

    public ParticleSystem m_stomp;
    public ParticleSystem m_hit;

    public void ActivateVFXStomp()
    {
        if (m_stomp.gameObject.activeSelf)
        {
            m_stomp.Play();
        }
        else
        {
            m_stomp.gameObject.SetActive(true);
            m_stomp.Play();
        }
    }

    public void ActivateVFXHit()
    {
        if (m_hit.gameObject.activeSelf)
        {
            m_hit.Play();
        }
        else
        {
            m_hit.gameObject.SetActive(true);
            m_hit.Play();
        }
    }

}
