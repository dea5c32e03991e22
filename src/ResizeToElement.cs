/*
 * Layout self-controller that sets its own RectTransform's width and/or height to match another
 * RectTransform. It registers with an OnRectTransformDimensionsChangeCallback on that element, so
 * each size change of the element forces an immediate layout rebuild here. Enabling only marks the
 * layout for rebuild. During a layout pass, SetLayoutHorizontal and SetLayoutVertical each copy
 * the element's size for their axis when it differs. The tracker marks the driven sizeDelta fields
 * as controlled by this component. Disabling clears the tracker, marks a rebuild and unregisters.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[DisallowMultipleComponent]
[ExecuteInEditMode]
public class ResizeToElement : UIBehaviour, ILayoutSelfController, ILayoutController, IOnRectTransformDimensionsChangeListener
{
	[Header("References")]
	[SerializeField]
	private RectTransform elementToResizeTo;

	[Header("Settings")]
	[SerializeField]
	private bool resizeToWidth;

	[SerializeField]
	private bool resizeToHeight;

	private RectTransform rectTransform;

	private bool hasIncompatibleComponent;

	private int cachedHashCode;

	private OnRectTransformDimensionsChangeCallback childCallbackComponent;

	private DrivenRectTransformTracker drivenRectTransformTracker;

	protected override void OnEnable()
	{
		base.OnEnable();
		rectTransform = GetComponent<RectTransform>();
		ILayoutSelfController[] components = GetComponents<ILayoutSelfController>();
		// GetComponents includes this component; any other ILayoutSelfController on the GameObject
		// turns resizing off.
		hasIncompatibleComponent = components != null && components.Length > 1;
		AsssertChildHasCallback();
		SetShouldResize();
	}

	protected override void OnDisable()
	{
		// Releasing the driven fields first lets the next rebuild and the editor treat the size as
		// free again.
		drivenRectTransformTracker.Clear();
		LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
		RemoveChildCallback();
		base.OnDisable();
	}

	void IOnRectTransformDimensionsChangeListener.OnRectTransformDimensionsChangeCallback()
	{
		SetShouldResize(fromCallback: true);
	}

	protected void SetShouldResize(bool fromCallback = false)
	{
		if (IsActive())
		{
			// A size change of the element is applied in the same frame; other calls wait for the
			// next layout pass.
			if (fromCallback)
			{
				LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
			}
			else
			{
				LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
			}
		}
	}

	private void AsssertChildHasCallback()
	{
		if (!IsActive())
		{
			return;
		}
		if (elementToResizeTo == null || rectTransform == null || hasIncompatibleComponent)
		{
			return;
		}
		if (childCallbackComponent != null)
		{
			return;
		}
		// Identity hash, computed once so the callback's listener set keeps a stable key.
		if (cachedHashCode == 0)
		{
			cachedHashCode = RuntimeHelpers.GetHashCode(this);
		}
		childCallbackComponent = elementToResizeTo.gameObject.GetComponent<OnRectTransformDimensionsChangeCallback>();
		if (childCallbackComponent == null)
		{
			childCallbackComponent = elementToResizeTo.gameObject.AddComponent<OnRectTransformDimensionsChangeCallback>();
		}
		childCallbackComponent.onRectTransformDimensionsChangeListeners.Add(this);
	}

	private void RemoveChildCallback()
	{
		if (!(childCallbackComponent == null))
		{
			childCallbackComponent.onRectTransformDimensionsChangeListeners.Remove(this);
			if (childCallbackComponent.onRectTransformDimensionsChangeListeners.Count == 0)
			{
				UnityEngine.Object.DestroyImmediate(childCallbackComponent);
			}
			childCallbackComponent = null;
		}
	}

	void ILayoutController.SetLayoutHorizontal()
	{
		Resize(RectTransform.Axis.Horizontal);
	}

	void ILayoutController.SetLayoutVertical()
	{
		Resize(RectTransform.Axis.Vertical);
	}

	private void Resize(RectTransform.Axis axis)
	{
		if (elementToResizeTo == null || rectTransform == null || hasIncompatibleComponent)
		{
			return;
		}
		float childAxisSize;
		if (!NeedsResizeForAxis(axis, out childAxisSize))
		{
			return;
		}
		// SetSizeWithCurrentAnchors adjusts sizeDelta so the rect size on that axis equals the
		// element's size.
		rectTransform.SetSizeWithCurrentAnchors(axis, childAxisSize);
	}

	private bool NeedsResizeForAxis(RectTransform.Axis axis, out float childAxisSize)
	{
		Vector2 anchorMin = rectTransform.anchorMin;
		Vector2 anchorMax = rectTransform.anchorMax;
		// Anchors within 0.01 of 0 and 1 count as stretched. A stretched axis is sized by its
		// anchors, so it is never driven or resized.
		bool stretchedHorizontally = Math.Abs(anchorMin.x) < 0.01f && Math.Abs(anchorMax.x - 1f) < 0.01f;
		bool stretchedVertically = Math.Abs(anchorMin.y) < 0.01f && Math.Abs(anchorMax.y - 1f) < 0.01f;
		// The tracker is rebuilt on every call, so it follows the current flags and anchors.
		drivenRectTransformTracker.Clear();
		// Example: resizeToWidth with x anchors at 0.5/0.5 drives SizeDeltaX. resizeToHeight with
		// y anchors at 0/1 adds nothing for y.
		DrivenTransformProperties drivenTransformProperties = (!(resizeToWidth && !stretchedHorizontally) ? DrivenTransformProperties.None : DrivenTransformProperties.SizeDeltaX) | ((!(resizeToHeight && !stretchedVertically)) ? DrivenTransformProperties.None : DrivenTransformProperties.SizeDeltaY);
		if (drivenTransformProperties != DrivenTransformProperties.None)
		{
			drivenRectTransformTracker.Add(this, rectTransform, drivenTransformProperties);
		}
		if (resizeToWidth && !stretchedHorizontally && axis == RectTransform.Axis.Horizontal)
		{
			childAxisSize = elementToResizeTo.rect.width;
			// Example: an element width of 0.005 is skipped. A current width of 200 against
			// 200.004 is within tolerance, while 250 triggers a resize to 250.
			if (childAxisSize > 0.01f && Math.Abs(rectTransform.rect.width - childAxisSize) > 0.01f)
			{
				return true;
			}
		}
		if (resizeToHeight && !stretchedVertically && axis == RectTransform.Axis.Vertical)
		{
			childAxisSize = elementToResizeTo.rect.height;
			if (childAxisSize > 0.01f && Math.Abs(rectTransform.rect.height - childAxisSize) > 0.01f)
			{
				return true;
			}
		}
		childAxisSize = 0f;
		return false;
	}

	int IOnRectTransformDimensionsChangeListener.GetCachedHashCode()
	{
		return cachedHashCode;
	}
}
