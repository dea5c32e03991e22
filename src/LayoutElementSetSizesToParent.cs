/*
 * A LayoutElement that reports its parent's inner size, minus the layout group's padding, as its
 * own min and preferred size. The parent LayoutGroup then sizes this child to fill it on the
 * chosen axes. On enable it caches the parent's RectTransform and LayoutGroup, then registers with
 * an OnRectTransformDimensionsChangeCallback on the parent, adding one if needed. Each resize of
 * the parent calls SetSizes again. On disable it unregisters, and the callback component is
 * destroyed once it has no listeners left.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
[ExecuteInEditMode]
public class LayoutElementSetSizesToParent : LayoutElement, IOnRectTransformDimensionsChangeListener
{
	public enum AspectRatioLeadingSizeEnum
	{
		Width,
		Height
	}

	[SerializeField]
	private bool setWidth;

	[SerializeField]
	private bool setHeight;

	[SerializeField]
	private bool fixedAspectRatio;

	[SerializeField]
	private AspectRatioLeadingSizeEnum aspectRatioLeadingSize;

	private RectTransform parentRectTransform;

	private LayoutGroup parentLayoutGroup;

	private bool hasIncompatibleComponent;

	/// <summary>
	/// Identity hash used by the listener set's comparer; 0 means it has not been computed yet.
	/// </summary>
	private int cachedHashCode;

	private OnRectTransformDimensionsChangeCallback parentCallbackComponent;

	public bool SetWidth
	{
		get
		{
			return setWidth;
		}
		set
		{
			setWidth = value;
		}
	}

	public bool SetHeight
	{
		get
		{
			return setHeight;
		}
		set
		{
			setHeight = value;
		}
	}

	public bool FixedAspectRatio
	{
		get
		{
			return fixedAspectRatio;
		}
		set
		{
			fixedAspectRatio = value;
		}
	}

	public AspectRatioLeadingSizeEnum AspectRatioLeadingSize
	{
		get
		{
			return aspectRatioLeadingSize;
		}
		set
		{
			aspectRatioLeadingSize = value;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		Transform parent = base.transform.parent;
		if (parent != null)
		{
			parentRectTransform = parent.GetComponent<RectTransform>();
			parentLayoutGroup = parent.GetComponent<LayoutGroup>();
		}
		LayoutElement[] components = GetComponents<LayoutElement>();
		// GetComponents includes this component, so a count above one means another LayoutElement
		// shares the GameObject; both registration and sizing then stop.
		hasIncompatibleComponent = components != null && components.Length > 1;
		// With neither axis selected, the parent layout ignores this element entirely.
		ignoreLayout = (!setWidth && !setHeight);
		AsssertChildHasCallback();
		SetSizes();
	}

	protected override void OnDisable()
	{
		RemoveChildCallback();
		base.OnDisable();
	}

	void IOnRectTransformDimensionsChangeListener.OnRectTransformDimensionsChangeCallback()
	{
		SetSizes();
	}

	private void AsssertChildHasCallback()
	{
		if (!IsActive())
		{
			return;
		}
		if (!setWidth && !setHeight)
		{
			return;
		}
		if (parentRectTransform == null || parentLayoutGroup == null || hasIncompatibleComponent)
		{
			return;
		}
		if (parentCallbackComponent != null)
		{
			return;
		}
		// RuntimeHelpers.GetHashCode gives an identity hash that ignores any GetHashCode override.
		// Caching it keeps the key stable for the listener set.
		if (cachedHashCode == 0)
		{
			cachedHashCode = RuntimeHelpers.GetHashCode(this);
		}
		parentCallbackComponent = parentRectTransform.gameObject.GetComponent<OnRectTransformDimensionsChangeCallback>();
		if (parentCallbackComponent == null)
		{
			parentCallbackComponent = parentRectTransform.gameObject.AddComponent<OnRectTransformDimensionsChangeCallback>();
		}
		// The set compares cached hashes, so adding the same instance twice has no effect.
		parentCallbackComponent.onRectTransformDimensionsChangeListeners.Add(this);
	}

	private void RemoveChildCallback()
	{
		if (!(parentCallbackComponent == null))
		{
			parentCallbackComponent.onRectTransformDimensionsChangeListeners.Remove(this);
			if (parentCallbackComponent.onRectTransformDimensionsChangeListeners.Count == 0)
			{
				// DestroyImmediate is used so removal also works in edit mode, where this
				// component runs as well.
				UnityEngine.Object.DestroyImmediate(parentCallbackComponent);
			}
			parentCallbackComponent = null;
		}
	}

	private void SetSizes()
	{
		if (parentRectTransform == null || parentLayoutGroup == null || hasIncompatibleComponent)
		{
			return;
		}
		if (!setWidth && !setHeight)
		{
			// Zeroing all sizes leaves nothing stale when both axes are turned off.
			base.minWidth = 0f;
			base.preferredWidth = 0f;
			base.minHeight = 0f;
			base.preferredHeight = 0f;
			return;
		}
		Rect rect = parentRectTransform.rect;
		Vector2 sizeDelta = parentRectTransform.sizeDelta;
		RectOffset padding = parentLayoutGroup.padding;
		// Example: parent rect width 300, sizeDelta.x 0 and padding 10 left plus 10 right give a
		// width of 280.
		float width = setWidth ? (rect.width - sizeDelta.x - Convert.ToSingle(padding.horizontal)) : 0f;
		float height = setHeight ? (rect.height - sizeDelta.y - Convert.ToSingle(padding.vertical)) : 0f;
		// The leading axis is copied to the other. With a leading width of 280, the height becomes
		// 280 and the element is square.
		if (setWidth && setHeight && fixedAspectRatio)
		{
			if (aspectRatioLeadingSize == AspectRatioLeadingSizeEnum.Width)
			{
				height = width;
			}
			else
			{
				width = height;
			}
		}
		base.minWidth = width;
		base.preferredWidth = width;
		base.minHeight = height;
		base.preferredHeight = height;
	}

	int IOnRectTransformDimensionsChangeListener.GetCachedHashCode()
	{
		return cachedHashCode;
	}
}
