/*
 * Fills two skill texts with localized strings keyed HeroSkillA and HeroSkillB plus the index,
 * with no level check.
 */
using Assets.Scripts.Localization.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;

public class SetTowerSkillDescription : MonoBehaviour {
	[SerializeField] private Text skill1Description;
	[SerializeField] private Text skill2Description;

	public void SetPopup(int Index){
		skill1Description.text = LocalizationManager.Localize("HeroSkillA" + Index.ToString ());
		skill2Description.text = LocalizationManager.Localize("HeroSkillB" + Index.ToString ());
	}
}
