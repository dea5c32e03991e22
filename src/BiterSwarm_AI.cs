/*
 * A pooled swarm of bug models that follows a spline until a Defender enters its trigger, then
 * chases that defender and loses one bug each time it deals damage. SetReady sets a fixed 20
 * damage, points FollowSpline at the given spline from the nearest waypoint and offsets each bug's
 * walk animation. Move takes a target position and either steps along the path or chases the
 * locked target. OnFinish despawns the whole swarm.
 */
using System.Collections.Generic;
using UnityEngine;
using SplineTool;

public class BiterSwarm_AI : MonoBehaviour
{
    [SerializeField] float speed = 1;
    [SerializeField] float Radius = 0.5f;
    Damage damage;

    public GameObject modelObject;

    bool targetFound = false;
    Defender EnemyToHunt;
    public List<GameObject> bugs;
    float timer;

    public void SetReady(Damage dam, SplineWindow SW)
    {
        // Damage is a fixed 20 per hit whatever dam holds.
        damage = new Damage();
        damage.damageLow = 20;
        damage.damageHigh = 20;

        FollowSpline follow = GetComponent<FollowSpline>();

        if (follow != null)
        {
            follow.splineWindow = SW;
            follow.originalStartIndex = ClosestWaypointIndex(SW);
            follow.SetSpline(SW);
        }

        foreach (GameObject bug in bugs)
        {
            // A random normalized start time per bug keeps the walk cycles out of step.
            float randomFloat = Random.Range(0f, 1f);
            bug.GetComponent<Animator>().Play("walk_Biter", -1, randomFloat);
        }

    }

    int ClosestWaypointIndex(SplineWindow SW)
    {
        int index = 0;
        // Starts from waypoint 0 and keeps the nearest so far; on a tie the earlier index wins.
        float closest = Vector3.Distance(SW.spline.waypoints[0].position, transform.position);
        for (int i = 0; i < SW.spline.waypoints.Length; i++)
        {
            float dist = Vector3.Distance(SW.spline.waypoints[i].position, transform.position);
            if (closest > dist)
            {
                closest = dist;
                index = i;
            }
        }
        return index;
    }

    public void Move(Vector3 pos)
    {
        if (!targetFound)
        {
            // Skips frames with no offset, which would hand LookRotation a zero vector.
            if ((pos - transform.position) == Vector3.zero)
                return;

            transform.Translate((pos - transform.position).normalized * Time.deltaTime * speed * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame);
            // The turn step is 30.2 × deltaTime scaled by game time: about 0.5 of the way to the
            // target rotation per frame at 60 fps.
            float step = (Time.deltaTime * 30.2f) * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame;
            Quaternion start = modelObject.transform.rotation;
            Quaternion target = Quaternion.LookRotation((((pos)) - modelObject.transform.position).normalized);
            modelObject.transform.rotation = Quaternion.Slerp(start, target, step);
        }
        else
        {
            if (bugs.Count > 0)
            {
                if (EnemyToHunt != null && targetFound && EnemyToHunt.IsAlive)
                {
                    transform.position = Vector3.MoveTowards(transform.position, EnemyToHunt.transform.position, Time.deltaTime * Singleton<TimeManager>.instance.m_gameTimeScale * speed);
                    modelObject.transform.LookAt(EnemyToHunt.transform);

                    // Every frame within Radius deals damage and despawns the last bug, so contact
                    // drains one bug a frame until the bugs run out or the target dies.
                    if (Vector3.Distance(transform.position, EnemyToHunt.transform.position) < Radius)
                    {
                        DamageCalculator dam = new DamageCalculator(damage, EnemyToHunt);
                        dam.CalculateAndGiveDamage();
                        PoolingManager.despawn(bugs[bugs.Count - 1]);
                        bugs.RemoveAt(bugs.Count - 1);
                        Debug.Log(bugs.Count);
                    }
                }
                else if (targetFound == true)
                {
                    // A target that died or vanished is dropped, so the next Move goes back to
                    // path following and a new trigger can lock a fresh target.
                    EnemyToHunt = null;
                    targetFound = false;
                }
            }


        }
    }

    public void OnFinish()
    {
        PoolingManager.despawn(gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Defender>() != null)
        {
                // Only the first Defender to enter is locked on, and later entries are ignored
                // until that target is dropped.
                if (targetFound == false)
                {
                    targetFound = true;
                    EnemyToHunt = other.GetComponent<Defender>();
                    timer = 0;
                }
        }
    }
}
