/*
 * Declares its own cached hash code rather than extending IEventSubscriber.
 */
using UnityEngine;

public interface IOnRectTransformDimensionsChangeListener
{
	int GetCachedHashCode();
	
	void OnRectTransformDimensionsChangeCallback();
}
