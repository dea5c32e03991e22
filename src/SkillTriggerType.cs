/*
 * Skill trigger kinds with implicit values 0, 1 and 2.
 */
using UnityEngine;

public enum SkillTriggerType
{
	ActionQueue, Passive, Special
}
