/*
 * Resolves upgrade names to TowerUpgrade entries held in six static arrays, one per tower family,
 * and exposes shop button handlers. NameToTowerUpgrade is a fixed switch from name to array index,
 * so each array must already hold enough entries when it is called. The static arrays are shared
 * by every UpgradeShop and can be reached without an instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Serializable, so Unity shows and stores it in the inspector as a nested value; it ties a UI
/// button to a TowerUpgrade and to the buttons listed in leadsTo.
/// </summary>
[System.Serializable]
public class ButtonToUpgrade
{
    public Button button; //welcher button ist das?
    public string name; //welcher name hat er?
    public TowerUpgrade upgrade; //zu welchem upgrade gehört er?
    public Button[] leadsTo; //zu welchem button führt er?
    public Image zipfel;
    public Text zipfelText;
    public int StarsRequiredToUpgrade;

}
public class UpgradeShop : MonoBehaviour
{
	/// <summary>
	/// The switch expects these indexes: gunT_Upgs, rocT_Upgs, tech_Upgs and rein_Upgs 0 to 8 (nine
	/// entries), barr_Upgs 0 to 9 (ten entries), and bomb_Upgs only 0.
	/// </summary>
	public static TowerUpgrade[] gunT_Upgs;
	public static TowerUpgrade[] barr_Upgs;
	public static TowerUpgrade[] rocT_Upgs;
	public static TowerUpgrade[] tech_Upgs;
	public static TowerUpgrade[] rein_Upgs;
    public static TowerUpgrade[] bomb_Upgs;

	public Button[] buttons;
	public GameObject[] trees;
	// Use this for initialization
	public void Start()
	{
        Init();
    }
    /// <summary>
    /// Matching is exact and case-sensitive; for example, "GTUp_CritDmg" returns gunT_Upgs[4],
    /// while "gtup_critdmg" falls to the default. A null name also falls to the default.
    /// </summary>
    public static TowerUpgrade NameToTowerUpgrade (string pName)
    {
        switch (pName)
        {
            case "BombUp_RandomLaser":
                return bomb_Upgs[0];
            #region REIN
            case "ReUp_Life":
                return rein_Upgs[0];
            case "ReUp_Regen":
                return rein_Upgs[1];
            case "ReUp_ThirdUnit":
                return rein_Upgs[2];
            case "ReUp_FastRecall":
                return rein_Upgs[3];
            case "ReUp_AttSpeed":
                return rein_Upgs[4];
            case "ReUp_Damage":
                return rein_Upgs[5];
            case "ReUp_Armor":
                return rein_Upgs[6];
            case "ReUp_ExtendedTime":
                return rein_Upgs[7];
            case "ReUp_FourthUnit":
                return rein_Upgs[8];
            #endregion
            #region GT
            case "GTUp_Damage":
                return gunT_Upgs[0];
            case "GTUp_Range":
                return gunT_Upgs[1];
            case "GTUp_PirateDeal":
                return gunT_Upgs[2];
            case "GTUp_CritChance":
                return gunT_Upgs[3];
            case "GTUp_CritDmg":
                return gunT_Upgs[4];
            case "GTUp_AttSpd":
                return gunT_Upgs[5];
            case "GTUp_MoreMassacre":
                return gunT_Upgs[6];
            case "GTUp_DeathPenalty":
                return gunT_Upgs[7];
            case "GTUp_GaussTermination":
                return gunT_Upgs[8];
            #endregion
            #region ROCT
            case "RTUp_Damage":
                return rocT_Upgs[0];
            case "RTUp_Range":
                return rocT_Upgs[1];
            case "RTUp_HellfireMisslesStorm":
                return rocT_Upgs[2];
            case "RTUp_JudgementDay":
                return rocT_Upgs[3];
            case "RTUp_PirateDeal":
                return rocT_Upgs[4];
            case "RTUp_PlasmaAgony":
                return rocT_Upgs[5];
            case "RTUp_PlasmaExplosion":
                return rocT_Upgs[6];
            case "RTUp_StunChance":
                return rocT_Upgs[7];
            case "RTUp_StunVul":
                return rocT_Upgs[8];
            #endregion
            #region TECH
            case "TechUp_ArmorDegen":
                return tech_Upgs[0];
            case "TechUp_AttSpeed":
                return tech_Upgs[1];
            case "TechUp_BeamDmg":
                return tech_Upgs[2];
            case "TechUp_CoreCremation":
                return tech_Upgs[3];
            case "TechUp_Damage":
                return tech_Upgs[4];
            case "TechUp_Range":
                return tech_Upgs[5];
            case "TechUp_SlowChance":
                return tech_Upgs[6];
            case "TechUp_SlowTimeInc":
                return tech_Upgs[7];
            case "TechUp_StormRange":
                return tech_Upgs[8];
            #endregion
            #region BARRACKS
            case "BarUp_AttSpeed":
                return barr_Upgs[0];
            case "BarUp_DeploymentRange":
                return barr_Upgs[1];
            case "BarUp_Life":
                return barr_Upgs[2];
            case "BarUp_MadFrenzy":
                return barr_Upgs[3];
            case "BarUp_MolotovMadness":
                return barr_Upgs[4];
            case "BarUp_QuickRegen":
                return barr_Upgs[5];
            case "BarUp_QuickRespawn":
                return barr_Upgs[6];
            case "BarUp_Regen":
                return barr_Upgs[7];
            case "BarUp_Sacrifices":
                return barr_Upgs[8];
            case "BarUp_StrongerBrew":
                return barr_Upgs[9];
            #endregion
            // Unknown names log an error and return barr_Upgs[9], the same entry
            // "BarUp_StrongerBrew" returns, so a caller cannot tell a bad name from that upgrade
            // by the result alone.
            default:
                Debug.LogError("THERE IS NO FUCKIN' UPGRADE CALLED " + pName);
                return barr_Upgs[9];
        }
    }

    public void ButtonClick(Button pButton)
	{
		Debug.LogWarning("COULD NOT INCREASE!");
	}

    public void Init()
    {

    }
    public void Confirm()
    {
        
    }

	IEnumerator UndoR()
	{		
		yield return null;
		
	}
	
	/// <summary>
	/// Undo runs UndoR as a coroutine owned by this component, and it ends after yielding one
	/// frame; StartCoroutine cannot start it while this GameObject is inactive.
	/// </summary>
	public void Undo()
	{
		StartCoroutine(UndoR());
	}

}
