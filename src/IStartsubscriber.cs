/*
 * Subscriber receiving a Start call, plus the inherited cached hash code.
 */
using UnityEngine;

public interface IStartSubscriber : IEventSubscriber
{
	void Start();
}
