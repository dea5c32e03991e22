/*
 * Subscriber receiving FixedUpdate calls, plus the inherited cached hash code.
 */
using UnityEngine;

public interface IFixedUpdateSubscriber : IEventSubscriber
{
	void FixedUpdate();
}
