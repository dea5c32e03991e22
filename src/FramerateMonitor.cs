/*
 * Calls Trigger when the frame rate stays below MinimumFramerate for more than
 * MaximumDurationInSeconds (15 fps and 10 s by default). A single frame at or above the minimum
 * starts the count over. At a steady 10 fps, with deltaTime 0.1, it triggers after about 100
 * frames and then counts again.
 */
using UnityEngine;

public class FramerateMonitor : BugReportingMonitor
{
    private float duration;
    public float MaximumDurationInSeconds;
    public float MinimumFramerate;

    public FramerateMonitor()
    {
        MaximumDurationInSeconds = 10f;
        MinimumFramerate = 15f;
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        if (1f / deltaTime < MinimumFramerate)
        {
            duration += deltaTime;
        }
        else
        {
            duration = 0f;
        }
        if (duration > MaximumDurationInSeconds)
        {
            duration = 0f;
            Trigger();
        }
    }
}
