/*
 * Draws a range ring with a LineRenderer and animates it. SetReady stores the range object, and
 * EnableLine copies that object's SphereCollider radius into both axes and builds the ring;
 * DisableLine empties the points. Each frame the ring's scale pulses around 1, and the material's
 * vertical texture scale drifts between two bounds.
 */
using UnityEngine;

public class VisibleRadius : MonoBehaviour
{
    public int segments;
    public float xRadius;
    public float yRadius;
    private LineRenderer line;
    private GameObject rangeObject;
    public bool breathe = true;
    public bool testingOn;
    private bool scaleUp = true;
    private bool tiltUp = true;
    public bool glowBreatheOn = true;
    public float glowSpeed = 1f;

    private void Start()
    {
        this.line = this.gameObject.GetComponent<LineRenderer>();
        if(this.testingOn)
        {
            this.CreatePoints();
        }
    }

    public void SetRadius(float radius)
    {
        this.xRadius = radius;
        this.yRadius = radius;
    }

    /// <summary>
    /// Writes segments + 1 points in local space, starting at 20 degrees with x from sine and y
    /// from cosine, so the ring lies in the local XY plane and the last point repeats the first.
    /// Example: 36 segments step 10 degrees through 37 points, from 20 to 380 degrees.
    /// </summary>
    private void CreatePoints()
    {
        this.line.positionCount = this.segments + 1;
        this.line.useWorldSpace = false;

        float x;
        float y;
        float z = 0f;
        float angle = 20f;

        for(int i = 0; i < (this.segments + 1); i++)
        {
            x = Mathf.Sin(Mathf.Deg2Rad * angle) * this.xRadius;
            y = Mathf.Cos(Mathf.Deg2Rad * angle) * this.yRadius;

            this.line.SetPosition(i, new Vector3(x, y, z));

            angle += (360f/this.segments);
        }
    }

    private void RemovePoints()
    {
        this.line.positionCount = 0;
    }

    private void Update()
    {
        if(this.breathe)
        {
            this.Breathe();
        }
        if(this.glowBreatheOn)
        {
            this.GlowBreathe();
        }
    }

    /// <summary>
    /// rangeObject must already be set by SetReady, since the radius is read from its
    /// SphereCollider.
    /// </summary>
    public void EnableLine()
    {
        this.SetRadius(this.rangeObject.GetComponent<SphereCollider>().radius);
        this.CreatePoints();
        this.breathe = true;
    }

    public void DisableLine()
    {
        this.RemovePoints();
        this.breathe = false;
    }

    /// <summary>
    /// Scale x and y move 0.001 per frame, growing until 1.005 and shrinking until 0.995, where
    /// scaleUp flips; the step does not use deltaTime.
    /// </summary>
    void Breathe()
    {
        if(transform.localScale.x < 1.005 && this.scaleUp)
        {
            transform.localScale += new Vector3(0.001f, 0.001f, 0f);
        }
        else
        {
            this.scaleUp = false;
        }
        if(transform.localScale.x > 0.995 && !this.scaleUp)
        {
            transform.localScale -= new Vector3(0.001f, 0.001f, 0f);
        }
        else
        {
            this.scaleUp = true;
        }
    }

    void Rotate()
    {
        // Turns about the world up axis through the origin, at one degree per second times the
        // game time scale.
        transform.RotateAround(Vector3.zero, Vector3.up, 1 * Time.deltaTime * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame);
    }

    /// <summary>
    /// Each frame moves texture scale y by 0.04 times the product of deltaTime, glowSpeed and the
    /// game time scale. It rises until -0.13 and then falls until -0.55.
    /// </summary>
    void GlowBreathe()
    {
        if(this.line.material.mainTextureScale.y < -0.13f && this.tiltUp)
        {
            this.line.material.mainTextureScale = new Vector2(this.line.material.mainTextureScale.x, Mathf.Lerp(this.line.material.mainTextureScale.y, this.line.material.mainTextureScale.y + 0.04f, Time.deltaTime * this.glowSpeed * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame));
        }
        else
        {
            this.tiltUp = false;
        }
        if(this.line.material.mainTextureScale.y > -0.55f && !this.tiltUp)
        {
            this.line.material.mainTextureScale = new Vector2(this.line.material.mainTextureScale.x, Mathf.Lerp(this.line.material.mainTextureScale.y, this.line.material.mainTextureScale.y - 0.04f, Time.deltaTime * this.glowSpeed * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame));
        }
        else
        {
            this.tiltUp = true;
        }
    }

    public void SetReady(GameObject tower, GameObject range)
    {
        this.rangeObject = range;
    }
}
