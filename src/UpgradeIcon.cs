using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The objects of one tower-menu icon. A struct: TowerInterface keeps a copy as its selection and
/// clears that copy's highlight reference without touching the icon itself.
/// </summary>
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
