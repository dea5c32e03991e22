/*
 * Exposes a serializable HeroToggleGUI, holding hero toggles, as a component field.
 */
using UnityEngine;

public class ArrayWrap : MonoBehaviour
{
    public HeroToggleGUI heroToggle;
}
