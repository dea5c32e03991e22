using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide enemy events. Listeners subscribe to the static events; the Call methods raise them.
/// </summary>
public class EventManager
{
    public static readonly EventManager instance = new EventManager();

    public static event Action<EnemyAI> OnEnemyKilled;
    public static event Action<EnemyAI> OnEnemyReachedEndpoint;

    public static void CallOnEnemyKilled(EnemyAI enemy)
    {
        if (OnEnemyKilled != null)
            OnEnemyKilled(enemy);
    }

    public static void CallOnEnemyReachedEndpoint(EnemyAI enemy)
    {
        if (OnEnemyReachedEndpoint != null)
            OnEnemyReachedEndpoint(enemy);
    }

    /// <summary>
    /// The returned manager listens to enemy kills for the droids added to it.
    /// </summary>
    public DroidManager AddDroidManager()
    {
        var droidManager = new DroidManager();
        OnEnemyKilled += droidManager.OnEnemyKilled;
        return droidManager;
    }
}

/// <summary>
/// Droids scavenge parts from every killed enemy: each barracks with a living droid collects once
/// per kill, toward its ready droids.
/// </summary>
public class DroidManager
{
    private readonly List<DroidUnit> m_droids = new List<DroidUnit>();

    /// <summary>
    /// A soldier that is not a droid arrives as null and is ignored.
    /// </summary>
    public void AddDroid(DroidUnit droid)
    {
        if (droid != null)
            m_droids.Add(droid);
    }

    public void OnEnemyKilled(EnemyAI enemy)
    {
        // Droids destroyed with their level are dropped; a manager left without droids stops
        // listening.
        m_droids.RemoveAll(droid => droid == null);
        if (m_droids.Count == 0)
        {
            EventManager.OnEnemyKilled -= OnEnemyKilled;
            return;
        }

        var barracksCollected = new HashSet<Barracks>();
        foreach (DroidUnit droid in m_droids)
        {
            if (droid.IsAlive && droid.barracks != null && barracksCollected.Add(droid.barracks))
                droid.barracks.CollectScavangedParts();
        }
    }
}
