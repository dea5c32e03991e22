/*
 * Holds a reference to the minion object shown on the tower, with no logic.
 */
using UnityEngine;

public class TechnomancerModel : MonoBehaviour {

	public GameObject m_minionOnTower;
}
