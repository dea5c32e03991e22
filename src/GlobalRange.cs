/*
 * Four serializable range tiers with fixed values 0 through 3.
 */
using System;

[Serializable]
public enum GlobalRange
{
	Short = 0,
	Mid = 1,
	Long = 2,
	Great = 3
}
