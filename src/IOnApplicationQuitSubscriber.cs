/*
 * Subscriber called on application quit, with the inherited cached hash.
 */
using UnityEngine;

public interface IOnApplicationQuitSubscriber : IEventSubscriber
{
	void OnApplicationQuit();
}
