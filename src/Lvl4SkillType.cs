/*
 * Level-4 skill kinds; None takes 0, then Massacre, then Voidfire.
 */
using UnityEngine;

public enum Lvl4SkillType
{
	None, Massacre, Voidfire
}
