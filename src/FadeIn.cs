/*
 * On Start, sets this sprite's alpha to 0.5 and leaves its RGB unchanged.
 */
using UnityEngine;

class FadeIn : MonoBehaviour {

	// Use this for initialization
	void Start () {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        // Color is a struct, so it is copied, changed, then assigned back.
        Color newColor = spriteRenderer.color;
        newColor.a = 0.5f;
        spriteRenderer.color = newColor;
    }
	
}
