/*
 * Holds references to a tower's head and to up to three bullet spawn points.
 */
using UnityEngine;

public class TowerModel2 : MonoBehaviour
{
    public GameObject towerHead;

    public GameObject bulletSpawnPoint;
    public GameObject bulletSpawnPoint2;
    public GameObject bulletSpawnPoint3;
	
}
