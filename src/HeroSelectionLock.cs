/*
 * Loads the save once, then each frame makes this hero's Toggle selectable and hides its lock
 * overlay only while the hero is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroSelectionLock : MonoBehaviour
{
  

    [SerializeField] private int heroNumber;
    [SerializeField] private GameObject locked;

    /// <summary>
    /// Start runs before this object's first Update, so the unlock flags come from stored data when
    /// they are first read.
    /// </summary>
    void Start()
    {
        mySave.save.Load();
    }
    void Update()
    {
        if(mySave.save.UnlockedHeroes[heroNumber] == true)
        {
            gameObject.GetComponent<Toggle>().interactable = true;
            locked.SetActive(false);
        }
        else
        {
            gameObject.GetComponent<Toggle>().interactable = false;
            locked.SetActive(true);
        }
    }
}
