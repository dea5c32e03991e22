/*
 * Moves one of two UI images one step later in their parent's child order, so the images take
 * turns being drawn on top.
 */
using UnityEngine;

public class ButtonPressAnimation : MonoBehaviour
{
	[SerializeField]
	private GameObject heroPic;

	[SerializeField]
	private GameObject skillPic;

	public void PlayAnimation()
	{
		// The skill image is looked up on first use and then kept for later calls.
		if (skillPic == null)
		{
			GetSkillPicReferenz();
		}
		// Whichever image sits earlier moves up one index. If the two are adjacent, this swaps
		// which one is drawn last.
		if (heroPic.transform.GetSiblingIndex() > skillPic.transform.GetSiblingIndex())
		{
			skillPic.transform.SetSiblingIndex(skillPic.transform.GetSiblingIndex() + 1);
		}
		else
		{
			heroPic.transform.SetSiblingIndex(heroPic.transform.GetSiblingIndex() + 1);
		}
	}

	private void GetSkillPicReferenz()
	{
		// The search takes the first child of the first child whose name is not one of the four
		// hero or cooldown names.
		int childCount = base.transform.GetChild(0).childCount;
		for (int i = 0; i < childCount; i++)
		{
			GameObject child = base.transform.GetChild(0).GetChild(i).gameObject;
			if (!(child.name == "Hero_First") && !(child.name == "CoolDownPic1") && !(child.name == "Hero_Secound") && !(child.name == "CoolDownPic2"))
			{
				skillPic = child;
				break;
			}
		}
	}
}
