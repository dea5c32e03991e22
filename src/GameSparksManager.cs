/*
 * Keeps the first instance alive across scene loads. Any later copy destroys its own game object
 * in Awake.
 */
using GameSparks.Api;
using GameSparks.Core;

using UnityEngine;

public class GameSparksManager : MonoBehaviour
{
	private static GameSparksManager instance;

	private void Awake()
	{
		if (!instance)
		{
			instance = this;
			Object.DontDestroyOnLoad(base.gameObject);
		}
		else
		{
			Object.Destroy(base.gameObject);
		}
	}
}
