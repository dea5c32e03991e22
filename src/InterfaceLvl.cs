/*
 * Three interface levels with implicit values 0, 1 and 2.
 */
using UnityEngine;

public enum InterfaceLvl
{
        Basic , Lvl4Interface, Lvl4ASkillInterface
}
