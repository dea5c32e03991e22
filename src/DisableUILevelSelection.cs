/*
 * While this object is active, the listed buttons stop taking clicks and the alpha object is
 * shown. Any value change on alpha's Toggle restores the buttons, hides alpha and deactivates this
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class DisableUILevelSelection : MonoBehaviour
{
    [SerializeField]
    private Button[] uiToBeDisabled;

    [SerializeField]
    private GameObject alpha;
    void OnEnable()
    {
        alpha.SetActive(true);

        for (int i = 0; i < uiToBeDisabled.Length; i++)
        {
            uiToBeDisabled[i].enabled = false;
        }
    }
    void Awake()
    {
        alpha.GetComponent<Toggle>().onValueChanged.AddListener(AlphaClicked);
    }

    void AlphaClicked(bool value)
    {
        OnDisable();
    }

    void OnDisable()
    {
        alpha.SetActive(false);

        for (int i = 0; i < uiToBeDisabled.Length; i++)
        {
            uiToBeDisabled[i].enabled = true;
        }

        // SetActive(false) makes Unity call OnDisable once more, which only repeats these steps.
        gameObject.SetActive(false);
    }
}
