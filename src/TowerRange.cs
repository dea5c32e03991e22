/*
 * A trigger collider that reports enemies entering or leaving to a TowerTargetting component. It
 * takes that component from towerObject in Awake or from SetReady.
 */
using UnityEngine;

public class TowerRange : MonoBehaviour
{
	public TowerBase towerObject;
	public TowerTargetting towerTargetting;

	void Awake()
	{
		if (towerObject == null)
			return;

		towerTargetting = towerObject.GetComponent<TowerTargetting>();
	}

	public void SetReady(TowerBase tower)
	{
		towerObject = tower;
		towerTargetting = tower.GetComponent<TowerTargetting>();
	}

	void OnTriggerEnter(Collider coll)
	{
		if (!towerTargetting.gameObject.activeInHierarchy)
			return;

		var enemy = coll.GetComponent<EnemyAI>();
		// Dead enemies are not reported when they enter, but exits are reported whether or not the
		// enemy is alive.
		if (enemy == null || !enemy.IsAlive)
			return;
		towerTargetting.EnemyInRange(enemy);

    }
	void OnTriggerExit(Collider coll)
	{
        if (!towerTargetting.gameObject.activeInHierarchy)
			return;

		var enemy = coll.GetComponent<EnemyAI>();
		if (enemy == null)
			return;

		towerTargetting.EnemyOutOfRange(enemy);
	}
}
