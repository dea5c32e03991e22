/*
 * Draws a curve between two scene objects each frame while isOn is set, using a LineRenderer that
 * Start adds. DrawLine spaces numberOfPoints samples along the straight start-to-end distance, and
 * curvedMovement turns each sample into a point whose height follows a quadratic Bézier curve with
 * the peak object as the control point.
 */
using System;
using UnityEngine;

public class DebugCurve : MonoBehaviour
{
    private LineRenderer line;
    public int numberOfPoints;
    public GameObject startPosition;
    public GameObject peakPosition;
    public GameObject endPosition;
    public bool isOn;
    private float distance;

    void Start()
    {
        line = gameObject.AddComponent<LineRenderer>();
        line.positionCount = numberOfPoints;
        line.startWidth = 0.1f;
        line.endWidth = 0.1f;
    }

    void Update()
    {
        if (isOn)
        {
            DrawLine();
        }
    }

    void DrawLine()
    {
        distance = Vector3.Distance(startPosition.transform.position, endPosition.transform.position);
        for (int i = 0; i < numberOfPoints; i++)
        {
            // The last sample sits at (n−1)/n of the distance. For example, n 4 and distance 8
            // give 0, 2, 4 and 6, so the end point itself is not drawn.
            float pos = (distance / numberOfPoints) * i;
            var point = curvedMovement(pos, endPosition.transform.position);
            line.SetPosition(i, point);
        }
    }

    private Vector3 curvedMovement(float position, Vector3 endPosition)
    {
        double num = position / distance;
        // With t = position / distance, startY 0, peakY 4 and endY 0, t 0.5 gives 0.5·4 = 2, which
        // is below the peak object's height.
        double height = (startPosition.transform.position.y) * Math.Pow((1 - num), 2) + 2 * num * (1 - num) * peakPosition.transform.position.y + endPosition.y * Math.Pow(num, 2);
        var start = Vector3.MoveTowards(startPosition.transform.position, endPosition, position);
        return new Vector3(start.x, (float)height, start.z);
    }
}
