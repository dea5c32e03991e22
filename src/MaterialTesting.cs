/*
 * Builds a square texture of resolution pixels per side on this object's material and paints a
 * colour gradient into it. Pressing C toggles a coroutine that repaints every 0.05 seconds,
 * shifting the gradient by one pixel each time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MaterialTesting : MonoBehaviour
{
    [Range(2, 512)]
    public int resolution;

    private Texture2D tex;
    bool runLoop = false;
    int counter = 0;

    private void Start()
    {
        CreateTexture();
        ChangeColor();
    }

    private void CreateTexture()
    {
        tex = new Texture2D(resolution, resolution, TextureFormat.RGB24, true);
        tex.name = "Procedural texture";
        tex.wrapMode = TextureWrapMode.Clamp;
        tex.filterMode = FilterMode.Trilinear;
        tex.anisoLevel = 9;

        GetComponent<MeshRenderer>().material.mainTexture = tex;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            if (!runLoop)
            {
                StartLoop();
            }
            else
            {
                runLoop = false;
            }
        }
    }
    private void StartLoop()
    {
        runLoop = true;
        StartCoroutine(AnimationLoop());
    }

    private IEnumerator AnimationLoop()
    {
        while (runLoop == true)
        {
            yield return new WaitForSeconds(0.05f);
            ChangeColor();
        }
    }

    private void ChangeColor()
    {
        counter++;

        float stepSize = 1f / resolution;
        for (int x = 0; x < resolution; x++)
        {
            for (int z = 0; z < resolution; z++)
            {
                // Each repaint shifts pixels by counter and wraps at the edge: with resolution 4
                // and counter 1, the colour for x 0, z 3 lands at pixel (0, 1). Red follows z and
                // green follows x, and both stay below 1 because stepSize is 1/resolution.
                int _x = ((z + counter) % resolution);
                int _z = ((x + counter) % resolution);

                tex.SetPixel(_x, _z, new Color(z * stepSize, x * stepSize, 1));
            }
        }
        tex.Apply();

    }
}
