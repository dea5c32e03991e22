/*
 * Implicit values 0 to 3; AB's 3 equals A | B numerically.
 */
using UnityEngine;

public enum Lvl4Type
{
	None, A, B, AB
}
