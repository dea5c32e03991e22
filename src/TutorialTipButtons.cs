/*
 * Pools the tip buttons under this object: Start hides them all and clears their listeners, and
 * SetTipToButton hands out the first hidden one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialTipButtons : Singleton<TutorialTipButtons>
{
    public List<Button> m_buttonList;

    private void Start()
    {
        m_buttonList = GetComponentsInChildren<Button>(true).ToList();
        foreach (var item in m_buttonList)
        {
            item.onClick.RemoveAllListeners();
            item.gameObject.SetActive(false);
        }
    }

    public Button SetTipToButton()
    {
        if (m_buttonList == null || m_buttonList.Count == 0)
        {
            return null;
        }

        // A hidden button counts as free; the self-hiding listener added below returns it to the
        // pool when clicked.
        var free = m_buttonList.FirstOrDefault(e => !e.gameObject.activeSelf);
        if (free == null)
            return null;

        free.gameObject.SetActive(true);
        free.onClick.RemoveAllListeners();

        free.onClick.AddListener(() => { free.gameObject.SetActive(false); });

       return free;
    }
}
