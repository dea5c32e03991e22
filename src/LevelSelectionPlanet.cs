/*
 * Holds a planet's inspector-set id, its transform and its GuiLevelSelectionGroup, and exposes
 * them through read-only properties.
 */
using UnityEngine;

public sealed class LevelSelectionPlanet : MonoBehaviour
{
    [Header("Referecnes")]
    [SerializeField]
    private uint planetId;
    [SerializeField]
    private Transform planetTransform;
    [SerializeField]
    private GuiLevelSelectionGroup guiLevelSelectionGroup;

    public uint PlanetId
    {
        get { return planetId; }
    }

    public Transform PlanetTransform
    {
        get { return planetTransform; }
    }

    public GuiLevelSelectionGroup GuiLevelSelectionGroup
    {
        get { return guiLevelSelectionGroup; }
    }
    

    private void Awake()
    {
    }
}
