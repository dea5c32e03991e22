using UnityEngine;

public class TowerRangeFx : MonoBehaviour
{
    Material rangeMat;
    public float pulseSpeed;
    public float minimumDensity;

    // Use this for initialization
    private void Start()
    {
        rangeMat = GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    private void Update()
    {
        // PingPong keeps the value between 0 and 1, so the fade amount ranges from minimumDensity
        // to minimumDensity plus 1.
        float lerp = Mathf.PingPong(Time.time * pulseSpeed, 1);
        rangeMat.SetFloat("_FadeAmount", lerp + minimumDensity);
    }
}
