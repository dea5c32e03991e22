/*
 * A serializable set of three skill flags, each starting true.
 */
using UnityEngine;

[System.Serializable]
public class TowerSkillNumbers {
	public bool Skill1 = true;
	public bool Skill2 = true;
	public bool Skill3 = true;
}
