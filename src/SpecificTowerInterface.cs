/*
 * Holds inspector references for a tower's level 4 upgrade panel: the shared and per-branch
 * panels, the cost text and icon set for upgrading to branch A or B, three skill icons per branch,
 * each with Active and Passive variants, and the barracks rally icon. It has no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecificTowerInterface : MonoBehaviour {
	[Header("Interfaces")]
	public GameObject towerInterfaceLvl4;
    public GameObject towerInterfaceLvl4A;
    public GameObject towerInterfaceLvl4B;
    [Header("Upgrade 4 A")]
    public Text upgradeCostText4A;
    public GameObject upgrade4AIcon;
    public GameObject upgrade4AIconActive;
    public GameObject upgrade4AIconPassive;

    [Header("Upgrade 4 B")]
    public Text upgradeCostText4B;
    public GameObject upgrade4BIcon;
    public GameObject upgrade4BIconActive;
    public GameObject upgrade4BIconPassive;

    [Header("4 A skills")]
    public GameObject lvl4ASkill1;
    public GameObject lvl4ASkill1Active;
    public GameObject lvl4ASkill1Passive;

    public GameObject lvl4ASkill2;
    public GameObject lvl4ASkill2Active;
    public GameObject lvl4ASkill2Passive;

    public GameObject lvl4ASkill3;
    public GameObject lvl4ASkill3Active;
    public GameObject lvl4ASkill3Passive;

    [Header("4 B skills")]
    public GameObject lvl4BSkill1;
    public GameObject lvl4BSkill1Active;
    public GameObject lvl4BSkill1Passive;

    public GameObject lvl4BSkill2;
    public GameObject lvl4BSkill2Active;
    public GameObject lvl4BSkill2Passive;

    public GameObject lvl4BSkill3;
    public GameObject lvl4BSkill3Active;
    public GameObject lvl4BSkill3Passive;


    [Header("Barracks")]
    public GameObject rallyIcon; 
}
