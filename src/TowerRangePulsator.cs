/*
 * Pulses the material's _EdgeAmount between its starting value and that value plus one.
 */
using UnityEngine;

public class TowerRangePulsator : MonoBehaviour {

    private Material material;
    float offset = 1f;
    public float speed;

    void Start () {
        // Renderer.material gives this renderer its own material instance, so only this object
        // pulses.
        material = GetComponent<MeshRenderer>().material;
        offset = material.GetFloat("_EdgeAmount");
    }
	
	void Update () {
        // PingPong swings between 0 and 1 at a rate set by speed; with a start of 0.5 the value
        // moves between 0.5 and 1.5.
        float pingPongValue = Mathf.PingPong(Time.time * speed, 1) + offset;
        material.SetFloat("_EdgeAmount", pingPongValue);
    }
}
