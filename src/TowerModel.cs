/*
 * Holds references to a tower's head and its three bullet spawn points, with no logic.
 */
using UnityEngine;

public class TowerModel : MonoBehaviour {
	public GameObject towerHead;
	public GameObject bulletSpawnPoint;
	public GameObject bulletSpawnPoint2;
	public GameObject bulletSpawnPoint3;
}
