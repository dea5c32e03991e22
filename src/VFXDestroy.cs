/*
 * Destroys its object after waitTime seconds, timed with WaitForSecondsTimeManager, first spawning
 * sub-emitter prefabs at its position when asked, and meanwhile can fade a decal sprite's alpha
 * every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VFXDestroy : MonoBehaviour {

    public float waitTime = 10f;

    public bool shouldFade;
    public float fadeSpeed;

    public bool shouldSpawnSubs;
    public List<GameObject> subEmitters;
    public GameObject decal;
    private Color color;
    private Material material;

    void Start()
    {
        StartCoroutine(DestroyTimer());
        // decal must be assigned; only a SpriteRenderer on it sets up the material and color the
        // fade uses.
        SpriteRenderer spriteRenderer = decal.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            // material: the fade applies only to this renderer's own material instance.
            material = spriteRenderer.material;
            color = material.GetColor("_Color");
        }
    }

    void Update()
    {
        if (shouldFade)
        {
            // The fade is per frame, not per second: with fadeSpeed 2 alpha drops 0.02 each frame,
            // reaching zero from 1 after 50 frames.
            color.a -= 0.01f * fadeSpeed;
            material.SetColor("_Color", color);
        }
    }
    IEnumerator DestroyTimer() {
        yield return new WaitForSecondsTimeManager(waitTime);

        if(shouldSpawnSubs)
        {
            for (int i = 0; i < subEmitters.Count; i++)
            {
                // Sub-emitters are separate objects, so they outlive this object's destruction.
                Instantiate(subEmitters[i], transform.position, Quaternion.identity);
            }
        }

        Destroy(gameObject);
    }
}
