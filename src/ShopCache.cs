using System.IO;
using UnityEngine;

/// <summary>
/// Where the shop catalogue is cached between runs (read and written by ShopCacheTasks).
/// </summary>
public static class ShopCache
{
    public static string PersistentPath
    {
        get { return Application.persistentDataPath; }
    }

    public static string FilePath
    {
        get { return Path.Combine(PersistentPath, GameSettings.ShopCacheFileName); }
    }
}
