/*
 * Hidden helper component placed on a watched RectTransform. It forwards every size change to its
 * registered listeners, but only after Start has run, so changes during initial setup are dropped.
 * Listeners are stored once each, keyed by their cached hash code rather than by reference.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

[DisallowMultipleComponent]
[ExecuteInEditMode]
public sealed class OnRectTransformDimensionsChangeCallback : UIBehaviour
{
	public readonly HashSet<IOnRectTransformDimensionsChangeListener> onRectTransformDimensionsChangeListeners = new HashSet<IOnRectTransformDimensionsChangeListener>(new ListenersComparer());

	private bool startCalled;

	protected override void Awake()
	{
		base.Awake();
		// The component stays hidden in the Inspector because it is added and removed from code.
		base.hideFlags = HideFlags.HideInInspector;
	}

	protected override void Start()
	{
		startCalled = true;
	}

	protected override void OnRectTransformDimensionsChange()
	{
		base.OnRectTransformDimensionsChange();
		if (!startCalled)
		{
			return;
		}
		foreach (IOnRectTransformDimensionsChangeListener onRectTransformDimensionsChangeListener in onRectTransformDimensionsChangeListeners)
		{
			onRectTransformDimensionsChangeListener.OnRectTransformDimensionsChangeCallback();
		}
	}

	/// <summary>
	/// Two listeners with the same cached hash count as one entry in the set.
	/// </summary>
	private sealed class ListenersComparer : IEqualityComparer<IOnRectTransformDimensionsChangeListener>
	{
		public bool Equals(IOnRectTransformDimensionsChangeListener lhs, IOnRectTransformDimensionsChangeListener rhs)
		{
			return lhs.GetCachedHashCode() == rhs.GetCachedHashCode();
		}

		public int GetHashCode(IOnRectTransformDimensionsChangeListener subscriber)
		{
			return subscriber.GetCachedHashCode();
		}
	}
}
