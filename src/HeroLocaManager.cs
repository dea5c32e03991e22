/*
 * Fills a hero details popup with localized text chosen by a hero index. SetPopup builds each
 * localization key by appending the index to a fixed prefix, then picks that hero's saved level
 * and passes it to SetSkillTxt. SetSkillTxt shows each skill's localized description only once the
 * level reaches its threshold, and otherwise shows a placeholder. Real descriptions get a smaller
 * maximum font size than placeholders.
 */
using Assets.Scripts.Localization.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;

public class HeroLocaManager : MonoBehaviour {
    public Text heroDescription;
    public Text heroSkillDescription;
    public Text heroName;
    public Text skill1Description;
    public Text skill2Description;
    public Text health;
    public Text damage;
    public Text armor;
    public Text attackSpeed;
    public Text skill1Name;
    public Text skill2Name;
    public void SetPopup(int Index){
        heroSkillDescription.text = LocalizationManager.Localize("HeroSpecialSkill" + Index.ToString());
        heroDescription.text = LocalizationManager.Localize("HeroDescription" + Index.ToString());
        heroName.text = LocalizationManager.Localize("HeroName" + Index.ToString());

        // Only indices 1 to 5 have a saved level here; any other index leaves both skill
        // descriptions as they were while the name, description and skill names still update.
        switch (Index) {
        case 1:
		    SetSkillTxt (mySave.save.ScarlettLevel, Index);
            break;
	    case 2:
		    SetSkillTxt (mySave.save.RagnarLevel, Index);
            break;
	    case 3:
		    SetSkillTxt (mySave.save.AlariLevel, Index);
            break;
	    case 4:
		    SetSkillTxt (mySave.save.XterminateLevel, Index);
            break;
	    case 5:
		    SetSkillTxt (mySave.save.LarryLevel, Index);
            break;
        }
        skill1Name.text = LocalizationManager.Localize("HeroSkillNameA" + Index.ToString());
        skill2Name.text = LocalizationManager.Localize("HeroSkillNameB" + Index.ToString());
	}

	private void SetSkillTxt(int lvl, int index){
		// Skill A unlocks at level 3 and skill B at level 6, so level 4 shows skill A's text and
		// the level 6 placeholder for skill B.
		if (lvl >= 3) {
			skill1Description.text = LocalizationManager.Localize ("HeroSkillA" + index.ToString ());
            // Best-fit text may shrink to fit, but never grows past 60 for a real description or
            // 80 for a placeholder.
            skill1Description.resizeTextMaxSize = 60;
        } else {
			skill1Description.text = "Unlocked at Level 3";
            skill1Description.resizeTextMaxSize = 80;
        }
		if (lvl >= 6) {
			skill2Description.text = LocalizationManager.Localize ("HeroSkillB" + index.ToString ());
            skill2Description.resizeTextMaxSize = 60;
        } else {
			skill2Description.text = "Unlocked at Level 6";
            skill2Description.resizeTextMaxSize = 80;
        }
	}
}
