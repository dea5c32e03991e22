/*
 * Subscriber told of focus changes through the hasFocus flag.
 */
using UnityEngine;

public interface IOnApplicationFocusSubscriber : IEventSubscriber
{
	void OnApplicationFocus(bool hasFocus);
}
