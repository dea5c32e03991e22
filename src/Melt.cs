using UnityEngine;

/// <summary>Technomancer melt effect; it registers with the tower it is bought for.</summary>
public class Melt : MonoBehaviour
{
    public void SetReady(TowerBase tower)
    {
        Technomancer technomancer = tower as Technomancer;
        if (technomancer != null)
        {
            technomancer.ActivateMelt(this);
        }
    }
}
