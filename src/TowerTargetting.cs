/*
 * Keeps the enemies reported inside a tower's range and targets the living, visible one that is
 * furthest along the path. Callers report entries and exits through EnemyInRange and
 * EnemyOutOfRange. FindTargetFurthestOnPath runs on those events and again every frame from
 * Update. Each run tells the chosen enemy it is targeted, then removes dead or destroyed entries.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

public class TowerTargetting : MonoBehaviour
{
    public delegate void OutOfRangeAction(EnemyAI target);

    public bool canHitFlying = true;

    [CanBeNull]
    public EnemyAI target;

    /// <summary>
    /// The array copy seeds eight null entries; Awake clears them, leaving an empty list that keeps
    /// its capacity.
    /// </summary>
    public List<EnemyAI> enemiesInRange = new List<EnemyAI>(new EnemyAI[8]);

    public TowerTargetting.OutOfRangeAction onOutOfRange;

    public List<EnemyAI> deadEntriesToRemove = new List<EnemyAI>(4);

    /// <summary>
    /// Flying enemies are ignored when canHitFlying is off. The first enemy added to an empty list
    /// is targeted at once instead of on the next Update.
    /// </summary>
    public void EnemyInRange([NotNull] EnemyAI enemy)
    {
        if(!this.canHitFlying && enemy.Stats.isFlying)
        {
            return;
        }

        if(this.enemiesInRange.Count == 0)
        {
            this.enemiesInRange.Add(enemy);
            this.FindTargetFurthestOnPath();
            return;
        }
        else
        {
            this.enemiesInRange.Add(enemy);
        }
    }

    /// <summary>
    /// An enemy that is not the target only leaves the list. For the target, the onOutOfRange
    /// callback runs, a living target is told it is untargeted, and a new target is chosen.
    /// </summary>
    public void EnemyOutOfRange([NotNull] EnemyAI enemy)
    {
        this.enemiesInRange.Remove(enemy);
        if(this.target != enemy)
        {
            return;
        }

        if(this.onOutOfRange != null)
        {
            this.onOutOfRange(enemy);
        }

        if(this.target != null && this.target.IsAlive)
        {
            this.target.OnTowerUntargeted(this);
        }
        this.FindTargetFurthestOnPath();
    }

    /// <summary>
    /// Ties keep the earlier list entry because only a strictly larger distanceTravelled replaces
    /// the best: distances 3, 7, 7 pick the second enemy. Enemies without EnemyMove and stealthed
    /// KreesHunter_AI enemies are skipped but stay listed. OnTowerTargeted runs on every call, even
    /// when the target is unchanged.
    /// </summary>
    private void FindTargetFurthestOnPath()
    {
        EnemyAI closestPathEnemy = null;
        float closestDistanceOnPath = 0;

        foreach(EnemyAI enemy in enemiesInRange)
        {
            // Null or destroyed entries are gathered with the dead ones and never reach GetComponent.
            if(enemy == null || !enemy.IsAlive)
            {
                this.deadEntriesToRemove.Add(enemy);
            }
            else if(enemy.GetComponent<EnemyMove>() != null)
            {
                var dist = enemy.GetComponent<EnemyMove>().distanceTravelled;
                if(enemy.GetComponent<KreesHunter_AI>() != null)
                {
                    if(!enemy.GetComponent<KreesHunter_AI>().IsStealthed)
                    {
                        if(closestPathEnemy == null)
                        {
                            closestPathEnemy = enemy;
                            closestDistanceOnPath = dist;
                        }
                        else if(dist > closestDistanceOnPath)
                        {
                            closestPathEnemy = enemy;
                            closestDistanceOnPath = dist;
                        }
                    }
                }
                else
                {
                    if(closestPathEnemy == null)
                    {
                        closestPathEnemy = enemy;
                        closestDistanceOnPath = dist;
                    }
                    else if(dist > closestDistanceOnPath)
                    {
                        closestPathEnemy = enemy;
                        closestDistanceOnPath = dist;
                    }
                }

            }
        }
        this.target = closestPathEnemy;
        if(this.target != null)
        {
            this.target.OnTowerTargeted(this);
        }

        // Dead entries are removed after the loop because the foreach cannot change enemiesInRange
        // while it enumerates it.
        var deadCountRemove = deadEntriesToRemove.Count;
        for(var deadRemovalIterator = 0; deadRemovalIterator < deadCountRemove; deadRemovalIterator++)
        {
            this.enemiesInRange.Remove(this.deadEntriesToRemove[deadRemovalIterator]);
        }
        if(deadCountRemove > 0)
        {
            this.deadEntriesToRemove.Clear();
        }
    }

    private void Awake()
    {
        this.enemiesInRange.Clear();
    }

    private void Update()
    {
        this.FindTargetFurthestOnPath();
    }

    private void OnDisable()
    {
        if(this.target != null)
        {
            this.target.OnTowerUntargeted(this);
        }
        this.target = null;
        this.enemiesInRange.Clear();
        this.deadEntriesToRemove.Clear();
    }
}
