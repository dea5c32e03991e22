/*
 * Gives the first hero button UI selection focus when the menu starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroMenuController : MonoBehaviour
{
    public Button hero1Button;

    public void Start()
    {
        hero1Button.Select();
    }
}
