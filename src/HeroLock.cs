/*
 * Every frame, enables or disables this hero's Button, shows its info and hides its lock text
 * according to the saved unlock flag at heroNumber.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroLock : MonoBehaviour
{
    /// <summary>
    /// Index into UnlockedHeroes; it must be in range or every Update throws.
    /// </summary>
    [SerializeField] private int heroNumber;
    [SerializeField] private GameObject infos;
    [SerializeField] private GameObject lockTxt;

    void Update()
    {
        if (mySave.save.UnlockedHeroes[heroNumber] == true)
        {
            gameObject.GetComponent<Button>().interactable = true;
            infos.SetActive(true);
            lockTxt.SetActive(false);
        }
        else
        {
            gameObject.GetComponent<Button>().interactable = false;
            infos.SetActive(false);
            lockTxt.SetActive(true);
        }
    }
}
