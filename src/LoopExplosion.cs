/*
 * Cycles the renderer material's _ChannelFactor through three sine waves a third of a period
 * apart, each loopduration seconds long.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class LoopExplosion : MonoBehaviour {
    public float loopduration;
    public Renderer rendererComponent;

    // Use this for initialization
    void Start() {
        rendererComponent = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update() {

        float rv = Mathf.Sin((Time.time / loopduration) * (Mathf.PI * 2)) * 0.5f + 0.25f;
        float gv = Mathf.Sin((Time.time / loopduration + (1.0f / 3.0f)) * (Mathf.PI * 2)) * 0.5f + 0.25f;
        float bv = Mathf.Sin((Time.time / loopduration + (2.0f / 3.0f)) *  (Mathf.PI * 2)) * 0.5f + 0.25f;
        // The three shifted sines sum to 0, so the raw sum is always 0.75 and k is 4/3; at time 0
        // the factors are about 0.33, 0.91 and -0.24.
        float k = 1.0f / (rv + gv + bv);
        rv *= k;
        gv *= k;
        bv *= k;
        
        rendererComponent.material.SetVector("_ChannelFactor", new Vector3(rv, gv, bv));

    }
}
