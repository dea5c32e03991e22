/*
 * Subscriber receiving Update calls, plus the inherited cached hash code.
 */
using UnityEngine;

public interface IUpdateSubscriber : IEventSubscriber
{
	void Update();
}
