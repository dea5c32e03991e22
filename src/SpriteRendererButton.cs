/*
 * A Button that mirrors its visual state onto a SpriteRenderer. OnEnable makes sure a
 * SpriteRenderer and an Image exist and hides them, and any CanvasRenderer, in the Inspector. It
 * shows defaultSprite on both and makes the Image the target graphic, so the base Selectable's
 * transitions run on it. DoStateTransition then copies the result to the SpriteRenderer: the
 * Image's override sprite for sprite swap, or a cached tint for each state for colour tint.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class SpriteRendererButton : Button
{
	public Sprite defaultSprite;

	/// <summary>
	/// Applied to the SpriteRenderer only in OnEnable; later changes take effect on the next
	/// enable.
	/// </summary>
	public int orderInLayer = 128;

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
		// Tints are cached only when the transition is ColorTint at enable time.
		if (base.transition == Transition.ColorTint)
		{
			// The multiplier scales RGB but not alpha. Example: normal (1, 0.5, 0.5, 0.8) with
			// multiplier 2 gives (2, 1, 1, 0.8).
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
		// Set before base.OnEnable, so the base state transition already targets this Image.
		base.targetGraphic = imageComponent;
		base.OnEnable();
	}

	protected override void DoStateTransition(SelectionState state, bool instant)
	{
		base.DoStateTransition(state, instant);
		if (!(spriteRendererComponent == null) && !(imageComponent == null))
		{
			if (base.transition == Transition.SpriteSwap)
			{
				// base.DoStateTransition has already put the state's sprite on the Image; the
				// renderer takes that sprite.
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
			case SelectionState.Highlighted:
			// A selected button, as after a click, shows the highlighted tint.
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
				// Any state outside the listed five throws.
				throw new ArgumentOutOfRangeException();
			}
		}
	}
}
