/*
 * Sends seven drones out along lane splines. Start allocates the drone array and keeps only those
 * level lanes that have more than one child. Trigger, when ready, starts the cooldown and a
 * coroutine that spawns one drone every secondsBetweenSpawn. Each drone gets the lane closest to
 * it and one of that lane's splines, starting at the waypoint nearest this skill.
 */
using System.Collections;
using System.Collections.Generic;
using SplineTool;
using UnityEngine;

public class SkillSpecialObliterate : SkillSpecialSkillBase
{
    private int numberOfDrones = 7;
    private float secondsBetweenSpawn = 0.1f;

    public GameObject DronePrefab;

    [SerializeField] private Transform SpawnPoint1;

    [SerializeField] private Transform SpawnPoint2;

    [SerializeField] private float DroneSpeed = 5;

    [HideInInspector] public Xterminater_Drone[] Drones;

    private List<SplineWindow> AllValidPaths = new List<SplineWindow>();

    private List<GameObject> UseableLanes = new List<GameObject>();

    private UnitStats stats;

    public void Start()
    {
        Drones = new Xterminater_Drone[numberOfDrones];
        var availableLanes = FindObjectOfType<LevelSettings>().lanes;
        for (int i = 0; i < availableLanes.Length; i++)
        {
            if (availableLanes[i].transform.childCount > 1)
            {
                UseableLanes.Add(availableLanes[i]);
            }
        }
    }

    public override void Trigger()
    {
        if (isReady)
        {
            base.Trigger();
            StartCoroutine(CoolDown());
            SummonDrones();
        }
    }

    private void SummonDrones()
    {
        StartCoroutine(SpawnDrones());
    }

    IEnumerator SpawnDrones()
    {
        int i = 1;
        while (i <= numberOfDrones)
        {
            GameObject newDrone;
            // i runs from 1 to 7, so the four odd drones use SpawnPoint2 and the three even ones
            // use SpawnPoint1.
            if (i % 2 == 0)
            {
                newDrone = PoolingManager.spawn(DronePrefab, SpawnPoint1.position,
                    new Quaternion());
            }
            else
            {
                newDrone = PoolingManager.spawn(DronePrefab, SpawnPoint2.position,
                    new Quaternion());
            }

            // Uses slot i - 1 because i starts at 1. A drone from an earlier trigger in the same
            // slot is overwritten.
            Drones[i - 1] = newDrone.GetComponent<Xterminater_Drone>();

            AllValidPaths.Clear();

            // BestLane is recomputed for the loop check and for each add. It returns the same lane
            // each time because the position does not change.
            for (int lane = 0;
                lane < UseableLanes[BestLane(newDrone.transform.position)].transform.childCount;
                lane++)
            {
                AllValidPaths.Add(UseableLanes[BestLane(newDrone.transform.position)].transform.GetChild(lane)
                    .GetComponent<SplineWindow>());
            }

            // Both calls use i % AllValidPaths.Count, so the start index belongs to the spline
            // that is set next. With 3 splines, drone 4 gets spline 1.
            newDrone.GetComponent<FollowSpline>().originalStartIndex = ClosestWaypointIndex(i % AllValidPaths.Count);

            newDrone.GetComponent<FollowSpline>().SetSpline(
                AllValidPaths[i % AllValidPaths.Count]);

            newDrone.GetComponent<Xterminater_Drone>().SetReady(DroneSpeed, this);
            yield return new WaitForSecondsTimeManager(secondsBetweenSpawn);
            i++;
        }
    }

    private int ClosestWaypointIndex(int i)
    {
        int Index = 0;
        // Seeded with waypoint 0 and replaced only on a strictly smaller distance, so ties keep
        // the earlier waypoint.
        float SmallestDistance = Vector3.Distance(AllValidPaths[i].spline.waypoints[0].position, this.transform.position);
        for (int idx = 0; idx < AllValidPaths[i].spline.waypoints.Length; idx++)
        {
            float TempDistance = Vector3.Distance(AllValidPaths[i].spline.waypoints[idx].position,
                this.transform.position);
            if (SmallestDistance > TempDistance)
            {
                SmallestDistance = TempDistance;
                Index = idx;
            }
        }
        return Index;
    }

    private int BestLane(Vector3 position)
    {
        int index = 0;
        float BestDistance = 0f;
        
        // For each lane, takes the smallest distance from position to any waypoint of any of its
        // splines. The lane with the smallest of these wins, and ties go to the earlier lane.
        for (int idx = 0; idx < UseableLanes.Count; idx++)
        {
            float closestLaneDistance = 0;
            for (int childIdx = 0; childIdx < UseableLanes[idx].transform.childCount; childIdx++)
            {
                var spline = UseableLanes[idx].transform.GetChild(childIdx).GetComponent<SplineWindow>();
                for (int waypointIdx = 0; waypointIdx < spline.spline.waypoints.Length; waypointIdx++)
                {
                    var tempDistance = Vector3.Distance(spline.spline.waypoints[waypointIdx].position,
                        position);
                    if (childIdx == 0 && waypointIdx == 0)
                    {
                        closestLaneDistance = tempDistance;
                    }
                    else if (tempDistance < closestLaneDistance)
                    {
                        closestLaneDistance = tempDistance;
                    }
                }
            }

            // idx == 0 seeds BestDistance, so with one usable lane, index 0 is returned.
            if (idx == 0 || closestLaneDistance < BestDistance)
            {
                index = idx;
                BestDistance = closestLaneDistance;
            }
        }

        return index;
    }
}
