/*
 * Starts an asynchronous single-mode load of the MainMenu scene. Each frame until the load is
 * done, it logs the progress and shows it as "Loading" followed by animated dots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PreLoader : MonoBehaviour
{

    AsyncOperation m_asyncOperator;
    public Text m_preloadText;

    int m_pointerCounter = 0;
    // Start is called before the first frame update
    void Start()
    {

        StartCoroutine(LoadLevelAsync());

    }

    IEnumerator LoadLevelAsync()
    {

        m_asyncOperator = SceneManager.LoadSceneAsync("MainMenu", LoadSceneMode.Single);

        while (!m_asyncOperator.isDone)
        {
            Debug.Log(m_asyncOperator.progress);
            m_preloadText.text = "Loading " + m_asyncOperator.progress + PointCounter();
            yield return new WaitForEndOfFrame();

        }

    }



    /// <summary>
    /// The counter goes 1, 2, 3 and then resets, giving one, two and three dots on successive
    /// frames before starting again at one.
    /// </summary>
    string PointCounter()
    {
        string pointer = "";

        m_pointerCounter++;
        if (m_pointerCounter == 1)
        {
            pointer = ".";
        }
        if (m_pointerCounter == 2)
        {
            pointer = "..";
        }
        if (m_pointerCounter == 3)
        {
            pointer = "...";
            m_pointerCounter = 0;
        }
        return pointer;
    }
}
