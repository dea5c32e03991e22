/*
 * Gives each child particle renderer the lavaMatGlow material, in hierarchy order, stopping at the
 * first renderer whose material already equals it.
 */
using UnityEngine;

public class LavaParticle : MonoBehaviour {

    public Material lavaMatGlow;
    public Material lavaMatRayRounded;

    // Use this for initialization
    void Start () {

        var allSystems = GetComponentsInChildren<ParticleSystemRenderer>();

        foreach (var system in allSystems)
        {
            if (system.material == lavaMatGlow)
                break;

            system.material = lavaMatGlow;
        }

	}
}
