using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is an overlay of the optionsSpell's array.
/// </summary>
public class ButtonUnlocker : MonoBehaviour
{
    [SerializeField]
    private GameObject[] Buttons;

    // Open the ready spells.
    private void OnEnable()
    {
        //Find the amount of child in the object
        int imageNumber = transform.childCount;
        //for every child object in the item,
        for (int i = 0; i < imageNumber; i++)
        {
            //This connects the scarlett, Ragnar, and Alari menus to be unlocked as they become available to the player
            if (transform.GetChild(i).gameObject.GetComponent<Image>().color == new Color(1,1,1))
            {
                // Child i pairs with Buttons[i], so Buttons needs at least one entry per child.
                // Only an exact opaque white tint counts as unlocked.
                Buttons[i].SetActive(true);
            }
        }
        
    }

    //close the map spells
    private void OnDisable()
    {
        for (int i = 0; i < Buttons.Length; i++)
        {
            // Every button is hidden on disable, so OnEnable rebuilds visibility from the current
            // tints.
            Buttons[i].SetActive(false);
        }
    }
}
