/*
 * Component that only holds a reference to a tower spot object.
 */
using UnityEngine;

public class TowerSpotInterface : MonoBehaviour
{
    public GameObject towerSpot;

    public TowerSpotInterface()
    {
    }
}
