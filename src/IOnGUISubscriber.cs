/*
 * Subscriber receiving OnGUI calls, plus the inherited cached hash code.
 */
using UnityEngine;

public interface IOnGUISubscriber : IEventSubscriber
{
	void OnGUI();
}
