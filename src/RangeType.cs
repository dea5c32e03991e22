/*
 * Range kinds with explicit values: Ranged is 0, Melee is 1.
 */
using UnityEngine;

public enum RangeType { Ranged = 0,  Melee = 1 }
