/*
 * Tracks enemies inside this trigger zone in two parallel lists, one holding the object and one
 * holding seconds spent inside. Update adds time each frame and destroys any enemy that reaches
 * maxStayTime, logging an error. The lists must stay aligned by index, so entering adds to both
 * and exiting removes from both.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyStuckCheck : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> enemiesInTriggerzone = new List<GameObject>();
    [SerializeField]
    private List<float> timeThatEnemyIsInTriggerzone = new List<float>();
    [SerializeField]
    private float maxStayTime;

    private void Update()
    {
        if (enemiesInTriggerzone.Count > 0)
        {
            for (int i = 0; i < timeThatEnemyIsInTriggerzone.Count; i++)
            {
                // This counts Unity's Time.deltaTime, not the TimeManager game scale used
                // elsewhere.
                timeThatEnemyIsInTriggerzone[i] += Time.deltaTime;
                if (timeThatEnemyIsInTriggerzone[i] >= maxStayTime)
                {
                    KillEnemy(i);
                }
            }
        }
    }

    private void KillEnemy(int i)
    {
        timeThatEnemyIsInTriggerzone.Remove(timeThatEnemyIsInTriggerzone[i]);

        var enemyToDestory = enemiesInTriggerzone[i];
        enemiesInTriggerzone.Remove(enemyToDestory);

        Destroy(enemyToDestory);

        Debug.LogError("Destroyed Enemy that stayed to long at the start of the Lane!");
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<EnemyAI>() == null)
        {
            return;
        }

        // A second enter from an enemy already tracked is ignored, so its timer is not reset.
        if (!enemiesInTriggerzone.Contains(other.gameObject))
        {
            enemiesInTriggerzone.Add(other.gameObject);
            timeThatEnemyIsInTriggerzone.Add(0);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<EnemyAI>() == null)
        {
            return;
        }
        if (enemiesInTriggerzone.Contains(other.gameObject))
        {
            // The time entry is found through the enemy's index before the enemy is removed,
            // keeping the lists paired.
            timeThatEnemyIsInTriggerzone.Remove(timeThatEnemyIsInTriggerzone[enemiesInTriggerzone.IndexOf(other.gameObject)]);
            enemiesInTriggerzone.Remove(other.gameObject);
        }

    }
}
