using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A Toggle that mirrors its sprite and tint onto a SpriteRenderer, with a hidden, non-raycast
/// Image as the target graphic; the counterpart of SpriteRendererButton. The optional checkmark
/// SpriteRenderer is shown while the toggle is on.
/// </summary>
[ExecuteInEditMode]
public class SpriteRendererToggle : Toggle
{
	public Sprite defaultSprite;

	public int orderInLayer = 128;

	public SpriteRenderer checkmarkRenderer;

	private Image imageComponent;

	private SpriteRenderer spriteRendererComponent;

	private Color cachedNormalColor;

	private Color cachedHighlightedColor;

	private Color cachedPressedColor;

	private Color cachedDisabledColor;

	protected override void OnEnable()
	{
		spriteRendererComponent = (SpriteRenderer)GetComponent(typeof(SpriteRenderer));
		if (spriteRendererComponent == null)
		{
			spriteRendererComponent = (SpriteRenderer)base.gameObject.AddComponent(typeof(SpriteRenderer));
		}
		spriteRendererComponent.hideFlags |= HideFlags.HideInInspector;
		spriteRendererComponent.sortingOrder = orderInLayer;
		imageComponent = (Image)GetComponent(typeof(Image));
		if (imageComponent == null)
		{
			imageComponent = (Image)base.gameObject.AddComponent(typeof(Image));
		}
		imageComponent.hideFlags |= HideFlags.HideInInspector;
		imageComponent.raycastTarget = false;
		imageComponent.useGUILayout = false;
		imageComponent.type = Image.Type.Simple;
		CanvasRenderer canvasRenderer = GetComponent<CanvasRenderer>();
		if (canvasRenderer != null)
		{
			canvasRenderer.hideFlags |= HideFlags.HideInInspector;
		}
		spriteRendererComponent.sprite = defaultSprite;
		imageComponent.sprite = defaultSprite;
		if (base.transition == Transition.ColorTint)
		{
			// Premultiplied by colorMultiplier with the original alpha kept, as in SpriteRendererButton.
			cachedNormalColor = base.colors.normalColor * base.colors.colorMultiplier;
			cachedNormalColor.a = base.colors.normalColor.a;
			cachedHighlightedColor = base.colors.highlightedColor * base.colors.colorMultiplier;
			cachedHighlightedColor.a = base.colors.highlightedColor.a;
			cachedPressedColor = base.colors.pressedColor * base.colors.colorMultiplier;
			cachedPressedColor.a = base.colors.pressedColor.a;
			cachedDisabledColor = base.colors.disabledColor * base.colors.colorMultiplier;
			cachedDisabledColor.a = base.colors.disabledColor.a;
			spriteRendererComponent.color = cachedNormalColor;
		}
		base.targetGraphic = imageComponent;
		base.OnEnable();
		UpdateCheckmark();
	}

	// isOn can be set directly or through a click, so the checkmark follows it every frame.
	private void LateUpdate()
	{
		UpdateCheckmark();
	}

	private void UpdateCheckmark()
	{
		if (checkmarkRenderer != null)
		{
			checkmarkRenderer.enabled = isOn;
		}
	}

	protected override void DoStateTransition(SelectionState state, bool instant)
	{
		base.DoStateTransition(state, instant);
		if (!(spriteRendererComponent == null) && !(imageComponent == null))
		{
			if (base.transition == Transition.SpriteSwap)
			{
				spriteRendererComponent.sprite = imageComponent.overrideSprite;
				return;
			}
			if (base.transition != Transition.ColorTint)
			{
				return;
			}
			switch (state)
			{
			case SelectionState.Normal:
				spriteRendererComponent.color = cachedNormalColor;
				break;
			// A toggle selected by a tap is tinted like a highlighted one.
			case SelectionState.Highlighted:
			case SelectionState.Selected:
				spriteRendererComponent.color = cachedHighlightedColor;
				break;
			case SelectionState.Pressed:
				spriteRendererComponent.color = cachedPressedColor;
				break;
			case SelectionState.Disabled:
				spriteRendererComponent.color = cachedDisabledColor;
				break;
			default:
				throw new ArgumentOutOfRangeException();
			}
		}
	}
}
