// Plain stand-in for Unity Cloud Diagnostics' bug reporting (UnityBugReporting, BugReportingMonitor; outside code on no registry): reports are recorded on the client, not sent.
using System;
using System.Collections.Generic;
using Unity.Cloud.BugReporting.Plugin;
using UnityEngine;

namespace Unity.Cloud.BugReporting.Plugin
{
    public sealed class BugReport
    {
        public string Summary;
        public DateTime Timestamp;
    }

    public sealed class BugReportClient
    {
        public readonly List<BugReport> SentReports = new List<BugReport>();

        public void SendBugReport(BugReport report)
        {
            SentReports.Add(report);
            Debug.Log("Bug report recorded: " + report.Summary);
        }
    }

    public static class UnityBugReporting
    {
        public static BugReportClient CurrentClient { get; private set; }

        public static void Configure()
        {
            CurrentClient = new BugReportClient();
        }
    }
}

/// <summary>
/// Base of a monitor that files a bug report when it triggers.
/// </summary>
public class BugReportingMonitor : MonoBehaviour
{
    public string Summary;

    public void Trigger()
    {
        if (UnityBugReporting.CurrentClient == null)
        {
            UnityBugReporting.Configure();
        }
        UnityBugReporting.CurrentClient.SendBugReport(new BugReport
        {
            Summary = string.IsNullOrEmpty(Summary) ? GetType().Name + " triggered" : Summary,
            Timestamp = DateTime.UtcNow
        });
    }
}
