/*
 * Reveals a Text element's original string one character every 0.05 seconds after a start delay,
 * showing its speech bubble first. It then fires the animator's Next trigger and, on the last text
 * of a page, asks the ComicButton to QuickRead.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TypeWriter : MonoBehaviour
{
    private Text txt;
    private string story;
    public bool m_start;
    public Animator m_animator;

    private Coroutine m_corotine;
    public float delay;
    public GameObject bubble;

    [Header("Use Only When it is the last textbox on the page")]
    [SerializeField]
    private bool FinalTextOfPage = false;
    [SerializeField]
    private ComicButton test;

    void Start()
    {
        txt = GetComponent<Text>();
        story = txt.text;
        txt.text = "";
        // Coroutines are started by method name, so renaming Delay or PlayText breaks them without
        // a compile error.
        StartCoroutine("Delay");
    }

    public void StartStopTrigger(bool _startStop)
    {
        m_start = _startStop;
        if(m_corotine == null)
        {
            if (m_start)
            {
                m_corotine = StartCoroutine("PlayText");
            }
        }
    }

    private IEnumerator Delay()
    { 
        yield return new WaitForSeconds(delay);
        m_start = true;
        bubble.SetActive(true);
        StartCoroutine("PlayText");
    }

    private IEnumerator PlayText()
    {
        while(m_start)
        {
            if (!m_start)
            {
                yield return new WaitForFixedUpdate();
            }

            // A 40-character story takes 2 seconds to type, plus the 0.5-second pause below.
            for (int i = 0; i < story.Length; i++)
            {
                txt.text += story[i];
                yield return new WaitForSeconds(0.05f);
            }

            yield return new WaitForSeconds(0.5f);

            if (m_animator != null)
            {
                m_animator.SetTrigger("Next");
            }

            m_start = false;
        }

        if(FinalTextOfPage && test != null)
        {
            test.QuickRead();
        }
    }
}
