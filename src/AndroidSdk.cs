// Plain stand-in for the Android device API the game reads its instance id from: a GUID made once per install and kept in its own file in the persistent data folder, where the game's reset of its data doesn't reach.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Device information from the Android SDK.
/// </summary>
public static class AndroidSdk
{
    private const string InstanceIdKey = "AndroidSdk.InstanceId";

    /// <summary>
    /// The id of this install of the game; it stays the same until the game is reinstalled.
    /// </summary>
    public static string GetInstanceId()
    {
        string path = Path.Combine(Application.persistentDataPath, InstanceIdKey);
        string instanceId = File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        if (string.IsNullOrEmpty(instanceId))
        {
            instanceId = Guid.NewGuid().ToString("N");
            File.WriteAllText(path, instanceId);
        }

        return instanceId;
    }
}
