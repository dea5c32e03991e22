using UnityEngine;

/// <summary>
/// This function calls the materials of the skinnedmeshrenderer.
/// It was used to create the dissolve effect for Askarian as he teleports around the map.
/// </summary>
public class AskarianDissolve : MonoBehaviour
{
    public SkinnedMeshRenderer skinny;
    [HideInInspector]
    public bool IsDissolving;

    public float disolve = .1f;
    // Start is called before the first frame update
    void Start()
    {
        
        skinny.material.GetFloat("_Level");
    }

    // Update is called once per frame
    void Update()
    {
       if(IsDissolving)
        {
            GainDisolve();
        }
        
    }

    public void GainDisolve()
    {
        // From the default 0.1 it grows 0.6 per second, reaching 1.0 after 1.5 seconds, and keeps
        // growing while IsDissolving stays set.
        disolve += .6f* Time.deltaTime;
        // Renderer.material works on this renderer's own material instance, so other users of the
        // shared material are unaffected.
        skinny.material.SetFloat("_Level", disolve);

    }
    
}
