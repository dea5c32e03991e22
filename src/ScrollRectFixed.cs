/*
 * A ScrollRect that resets to the zero normalized position and forces its content to rebuild
 * whenever it is enabled. It also halts inertial scrolling once the velocity falls below
 * speedToStopAt on both axes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectFixed : ScrollRect
{
	public float speedToStopAt = 0.135f;

	protected override void OnEnable()
	{
		base.OnEnable();
		base.horizontalNormalizedPosition = 0f;
		base.verticalNormalizedPosition = 0f;
		// Toggling the content off and on reruns its components' disable and enable handlers
		// before the forced rebuild.
		base.content.gameObject.SetActive(value: false);
		base.content.gameObject.SetActive(value: true);
		LayoutRebuilder.ForceRebuildLayoutImmediate(base.content);
		Canvas.ForceUpdateCanvases();
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();
		if (base.horizontal || base.vertical)
		{
			Vector2 velocity = base.velocity;
			// Both components must be under the threshold. With the default 0.135, a velocity of
			// (0.1, 0.2) keeps moving.
			if (Mathf.Abs(velocity.x) < speedToStopAt && Mathf.Abs(velocity.y) < speedToStopAt)
			{
				StopMovement();
			}
		}
	}
}
