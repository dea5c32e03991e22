using UnityEngine;

/// <summary>Technomancer skill Void Chain: a hit jumps on to the closest enemy within range.</summary>
public class VoidChain : MonoBehaviour
{
    public float range = 4f;

    public float GetRange()
    {
        return range;
    }

    public void SetReady(TowerBase tower)
    {
        Technomancer technomancer = tower as Technomancer;
        if (technomancer != null)
        {
            technomancer.ActivateVoidChain(this);
        }
    }
}
