/*
 * Flashes a skinned mesh white: ChangeColor starts a coroutine that sets the material shader to
 * whiteShader and, 0.1 seconds later, to unlitShader, which Start replaces with a shader found by
 * name.
 */
using System.Collections;
using UnityEngine;

public class ShadeWhitening : MonoBehaviour {

    SkinnedMeshRenderer mySkinnedMeshRenderer;

    public Shader whiteShader;
    public Shader unlitShader;

	// Use this for initialization
	void Start () {

        
        mySkinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();

        unlitShader = Shader.Find("Mobile/Unlit (Supports Lightmap)");

	}
    public void ChangeColor()
    {
        StartCoroutine(ColorChange());
    }
    IEnumerator ColorChange()
    {
        mySkinnedMeshRenderer.material.shader = whiteShader;
        yield return new WaitForSeconds(.1f);
        mySkinnedMeshRenderer.material.shader = unlitShader;
    }
}
