// Stand-in for the SplineTool asset's SplineWindow: a path component holding its spline's waypoints in world space.
using System;
using UnityEngine;

namespace SplineTool
{
    public class SplineWindow : MonoBehaviour
    {
        public Spline spline = new Spline();
    }

    [Serializable]
    public class Spline
    {
        public Waypoint[] waypoints = new Waypoint[0];
    }

    [Serializable]
    public class Waypoint
    {
        public Vector3 position;
    }
}
