// Plain stand-in for the Android device API the game reads its instance id from: a GUID made once per install and kept in PlayerPrefs.
using System;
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
        string instanceId = PlayerPrefs.GetString(InstanceIdKey, string.Empty);
        if (string.IsNullOrEmpty(instanceId))
        {
            instanceId = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(InstanceIdKey, instanceId);
            PlayerPrefs.Save();
        }

        return instanceId;
    }
}
