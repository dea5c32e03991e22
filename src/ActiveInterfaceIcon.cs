/*
 * Holds a pair of GameObjects, an icon background and a price background, that are set together.
 */
using UnityEngine;

public class ActiveInterfaceIcon
{
    public GameObject iconBackground;
    public GameObject priceBackground;

    public ActiveInterfaceIcon(GameObject icon, GameObject price)
    {
        this.iconBackground = icon;
        this.priceBackground = price;
    }
}
