/*
 * Subscriber handed each Unity Touch through OnInputTouch, plus cached hash.
 */
using UnityEngine;

public interface IOnInputTouchSubscriber : IEventSubscriber
{
	void OnInputTouch(Touch touch);
}
