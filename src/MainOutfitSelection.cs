/*
 * Highlights the chosen outfit button. All buttons share the static selectedOutfit, and each one
 * restores its own original colour once it is no longer the selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainOutfitSelection : MonoBehaviour
{
    public static GameObject selectedOutfit;
    /// <summary>
    /// Shared by all instances. Entries are only filled when missing, so earlier choices survive
    /// new buttons waking up.
    /// </summary>
    public static Dictionary<HeroName, int> skinIndex = new Dictionary<HeroName, int>();

    private Button button;
    private Color origin;

    private void Awake()
    {
        button = GetComponent<Button>();
        origin = button.colors.normalColor;

        if (!skinIndex.ContainsKey(HeroName.Scarlett))
        {
            skinIndex[HeroName.Scarlett] = 0;
        }
        if (!skinIndex.ContainsKey(HeroName.Ragnar))
        {
            skinIndex[HeroName.Ragnar] = 0;
        }
        if (!skinIndex.ContainsKey(HeroName.Alari))
        {
            skinIndex[HeroName.Alari] = 0;
        }
    }

    private void Update()
    {
        // Runs every frame, so selecting another button resets this one on the next frame.
        if (selectedOutfit != gameObject)
        {
            if (button.colors.normalColor != origin)
            {
                var colors = button.colors;
                colors.normalColor = origin;
                button.colors = colors;
            }
        }
    }

    public void SelectSkin()
    {
        selectedOutfit = gameObject;
        ActivateForMain();
    }

    public static void ActivateForMain()
    {
        // Requires selectedOutfit to be set beforehand, since it reads the Button from it.
        var button = selectedOutfit.GetComponent<Button>();
        var colors = button.colors;
        colors.normalColor = Color.white;
        button.colors = colors;
    }
}
