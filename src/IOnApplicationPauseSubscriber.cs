/*
 * Subscriber told of pause changes through the pauseStatus flag.
 */
using UnityEngine;

public interface IOnApplicationPauseSubscriber : IEventSubscriber
{
	void OnApplicationPause(bool pauseStatus);
}
