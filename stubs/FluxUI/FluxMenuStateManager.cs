// Plain stand-in for FluxUI's FluxMenuStateManager (menu state machine, outside code on no registry): the members the game calls only.
using UnityEngine;

public class FluxMenuStateManager : MonoBehaviour
{
    // The menu takes input while its manager runs; the game switches it off (e.g. during the comic).
    public bool IsGuiRdy()
    {
        return isActiveAndEnabled;
    }
}
