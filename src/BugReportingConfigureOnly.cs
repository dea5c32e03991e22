/*
 * Sets up the Unity bug reporting client only if none exists yet, so it is not set up a second
 * time.
 */
using Unity.Cloud.BugReporting.Plugin;
using UnityEngine;

public class BugReportingConfigureOnly : MonoBehaviour
{
    private void Start()
    {
        if (UnityBugReporting.CurrentClient == null)
        {
            UnityBugReporting.Configure();
        }
    }
}
