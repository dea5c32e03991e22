/*
 * Subscriber receiving LateUpdate calls, plus the inherited cached hash code.
 */
using UnityEngine;

public interface ILateUpdateSubscriber : IEventSubscriber
{
	void LateUpdate();
}
