// Stand-in for the SplineTool asset's FollowSpline: moves its object along a SplineWindow's waypoints and reports by message.
using System;
using System.Reflection;
using UnityEngine;

namespace SplineTool
{
    /// <summary>
    /// Each frame the next waypoint is sent as "Move(Vector3)" to the object's components, which step
    /// the object themselves; an object without such a receiver is moved here at speed. Every waypoint
    /// reached is reported as "ReachedWaypoint(int)", the end of the path as "reachedEndPoint" and
    /// "OnFinish". Disabling the component halts it where it is; enabling it again goes on.
    /// </summary>
    public class FollowSpline : MonoBehaviour
    {
        public SplineWindow splineWindow;
        public int originalStartIndex;
        /// <summary>
        /// Units per second, used only when no component takes "Move".
        /// </summary>
        public float speed = 1f;
        /// <summary>
        /// A waypoint counts as reached within this distance, or within the last step's length.
        /// </summary>
        public float reachDistance = 0.1f;
        /// <summary>
        /// Walks the waypoints from the start index down to the first one.
        /// </summary>
        public bool reverse;

        // The path is copied when movement starts, so a spline destroyed later does not strand its
        // followers.
        private Vector3[] m_points = new Vector3[0];
        private int m_index;
        private bool m_moving;
        private bool m_hasMoveReceiver;

        /// <summary>
        /// A follower placed in the scene with its spline set starts out by itself.
        /// </summary>
        private void Start()
        {
            if (splineWindow != null && !m_moving)
                StartMoving(originalStartIndex);
        }

        public void SetSpline(SplineWindow window)
        {
            splineWindow = window;
            StartMoving(originalStartIndex);
        }

        public void StartMoving(int startIndex)
        {
            m_points = new Vector3[0];
            if (splineWindow != null && splineWindow.spline != null && splineWindow.spline.waypoints != null)
            {
                Waypoint[] waypoints = splineWindow.spline.waypoints;
                m_points = new Vector3[waypoints.Length];
                for (int i = 0; i < waypoints.Length; i++)
                    m_points[i] = waypoints[i].position;
            }
            m_index = Mathf.Clamp(startIndex, 0, Math.Max(0, m_points.Length - 1));
            m_moving = m_points.Length > 0;
            m_hasMoveReceiver = FindMoveReceiver();
        }

        public void Resume()
        {
            if (m_index >= 0 && m_index < m_points.Length)
            {
                m_moving = true;
                m_hasMoveReceiver = FindMoveReceiver();
            }
        }

        private bool FindMoveReceiver()
        {
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                if (behaviour == this)
                    continue;
                for (Type t = behaviour.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo method = t.GetMethod("Move", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, new[] { typeof(Vector3) }, null);
                    if (method != null)
                        return true;
                }
            }
            return false;
        }

        private void Update()
        {
            if (!m_moving)
                return;

            Vector3 target = m_points[m_index];
            Vector3 before = transform.position;
            if (m_hasMoveReceiver)
                SendMessage("Move", target, SendMessageOptions.DontRequireReceiver);
            else
                transform.position = Vector3.MoveTowards(before, target, speed * Time.deltaTime);

            // The step may have killed and pooled the object, or restarted its path.
            if (!m_moving || !gameObject.activeInHierarchy || m_points.Length == 0 || target != m_points[m_index])
                return;

            float step = (transform.position - before).magnitude;
            if (Vector3.Distance(transform.position, target) > Mathf.Max(reachDistance, step))
                return;

            int reached = m_index;
            m_index += reverse ? -1 : 1;
            if (m_index < 0 || m_index >= m_points.Length)
            {
                m_moving = false;
                m_index = reached;
            }
            SendMessage("ReachedWaypoint", reached, SendMessageOptions.DontRequireReceiver);
            if (!m_moving && reached == m_index)
            {
                SendMessage("reachedEndPoint", SendMessageOptions.DontRequireReceiver);
                SendMessage("OnFinish", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
