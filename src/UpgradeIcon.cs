using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>One tower-menu icon; a struct, as TowerInterface clears its selection copy's highlight without touching the icon.</summary>
[Serializable]
public struct UpgradeIcon
{
    public GameObject baseObject;
    public GameObject icon;
    public GameObject locked;
    public GameObject active;
    public GameObject priceBackground;
    public Text upgradeCost;
}
