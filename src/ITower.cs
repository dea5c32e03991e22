/*
 * Contract for towers exposing a parameterless ChangeGunhead method.
 */
using UnityEngine;

public interface ITower
{
	void ChangeGunhead();
}
