/*
 * Contract for members that expose a parameterless Initialize method.
 */
using UnityEngine;

public interface IGameGlobalsMemeber
{
	void Initialize();
}
