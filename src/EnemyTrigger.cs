/*
 * Passes the type of any enemy entering this trigger to the tutorial's enemy evaluation.
 */
using UnityEngine;

public class EnemyTrigger : MonoBehaviour {

	void OnTriggerEnter (Collider other) {
		var enemy = other.GetComponent<EnemyAI> ();

		if (enemy == null) {
			return;
		}
		Singleton<TutorialBase>.instance.EvaluateEnemy (enemy.type);
	}
}
