using System.Collections.Generic;
using SplineTool;
using UnityEngine;

/// <summary>
/// Runs the level's waves. Between waves the next-wave buttons fill for GameController's
/// nextWaveButtonTime; the next master wave starts when they are full or when one is pressed, which
/// pays an energy reward for the time left. A sub-wave waits its timer, then spawns its enemies
/// unitTimer seconds apart at the start of a path of its lane; they follow that path to its end.
/// </summary>
public class Waves : MonoBehaviour
{
    public static Waves instance;

    /// <summary>
    /// One prefab per enemy type; each prefab's EnemyAI type says which.
    /// </summary>
    public List<GameObject> enemyPrefabs = new List<GameObject>();

    /// <summary>
    /// Energy for calling a wave at once; less is paid the more the buttons have filled.
    /// </summary>
    public int maxNextWaveReward = 20;

    /// <summary>
    /// Master waves started so far: 0 before the first one, wavesToWin once the last has started.
    /// </summary>
    [HideInInspector]
    public int currentWaveNumber;

    /// <summary>
    /// The master waves to clear to win; 0 or more than the level holds means all of them.
    /// </summary>
    public int wavesToWin;

    public HashSet<EnemyAI> currentAliveEnemies = new HashSet<EnemyAI>();

    private class SubWaveRun
    {
        public SubWave subWave;
        public float timeLeft;
        public int spawned;
    }

    private readonly List<SubWaveRun> m_runs = new List<SubWaveRun>();
    private readonly Dictionary<EnemyType, GameObject> m_prefabs = new Dictionary<EnemyType, GameObject>();
    private readonly Dictionary<GameObject, int> m_nextPathOfLane = new Dictionary<GameObject, int>();
    private List<MasterWave> m_masterWaves;
    private LevelSettings m_levelSettings;
    private bool m_waitingForNextWave;
    private float m_waitTimeLeft;
    private bool m_paused;

    private void Awake()
    {
        instance = this;

        foreach (GameObject prefab in enemyPrefabs)
        {
            if (prefab != null)
            {
                m_prefabs[prefab.GetComponent<EnemyAI>().type] = prefab;
            }
        }
    }

    /// <summary>
    /// Read on first use, after every Awake, since the level session sets the difficulty there.
    /// The difficulty picks the wave asset; one missing for it falls back to the first.
    /// </summary>
    private List<MasterWave> MasterWaves
    {
        get
        {
            if (m_masterWaves == null)
            {
                m_levelSettings = FindObjectOfType<LevelSettings>();
                int difficulty = (int)m_levelSettings.m_currentDifficult;
                WaveTemplate template = difficulty < m_levelSettings.waveAsset.Count
                    ? m_levelSettings.waveAsset[difficulty]
                    : m_levelSettings.waveAsset[0];
                m_masterWaves = template.masterWaves ?? new List<MasterWave>();

                if (wavesToWin <= 0 || wavesToWin > m_masterWaves.Count)
                {
                    wavesToWin = m_masterWaves.Count;
                }
            }
            return m_masterWaves;
        }
    }

    private void Start()
    {
        // Loads the waves, so wavesToWin is set before any Update reads it.
        GetMasterWavesCount();
    }

    public int GetMasterWavesCount()
    {
        return MasterWaves.Count;
    }

    /// <summary>
    /// Enemies of the waves to win, whose deaths (or arrivals at the end) win the level.
    /// </summary>
    public int GetTotalNumberOfEnemies()
    {
        return CountEnemies(wavesToWin);
    }

    /// <summary>
    /// Enemies of the waves started so far; once they are all gone the next wave may come at once.
    /// </summary>
    public int GetEnemiesToWinWave()
    {
        return CountEnemies(currentWaveNumber);
    }

    private int CountEnemies(int masterWaveCount)
    {
        List<MasterWave> masterWaves = MasterWaves;
        int count = 0;
        for (int i = 0; i < masterWaveCount && i < masterWaves.Count; i++)
        {
            count += masterWaves[i].GetNumberOfEnemies();
        }
        return count;
    }

    /// <summary>
    /// Holds spawning, the wait for the next wave and the next-wave buttons' fill.
    /// </summary>
    public void Pause(bool pause)
    {
        m_paused = pause;
        m_levelSettings.SetWaveButtonsPaused(pause);
    }

    /// <summary>
    /// The next-wave button: starts the next master wave now. Pressed while the buttons are up, it
    /// pays the part of maxNextWaveReward that the buttons still show.
    /// </summary>
    public void StartNextWaveButton()
    {
        if (currentWaveNumber >= MasterWaves.Count)
        {
            return;
        }

        if (m_waitingForNextWave)
        {
            int reward = Mathf.RoundToInt(maxNextWaveReward * m_levelSettings.GetWaveButtonsRewardPercentage() / 100f);
            if (reward > 0)
            {
                GameController.instance.GetWaveReward(reward);
            }
        }

        StartNextWave();
    }

    private void StartNextWave()
    {
        m_waitingForNextWave = false;
        m_levelSettings.SetWaveButtonsActive(false);

        // The wave text shows the number of the wave being started, before it is counted.
        GameController.instance.NewWave();

        foreach (SubWave subWave in MasterWaves[currentWaveNumber].subWaves)
        {
            m_runs.Add(new SubWaveRun { subWave = subWave, timeLeft = subWave.timer });
        }
        currentWaveNumber++;
    }

    private void Update()
    {
        if (m_paused)
        {
            return;
        }

        float deltaTime = Time.deltaTime * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame;

        if (m_waitingForNextWave)
        {
            m_waitTimeLeft -= deltaTime;
            if (m_waitTimeLeft <= 0)
            {
                StartNextWave();
            }
        }

        for (int i = 0; i < m_runs.Count; i++)
        {
            SubWaveRun run = m_runs[i];
            run.timeLeft -= deltaTime;
            while (run.timeLeft <= 0 && run.spawned < run.subWave.number)
            {
                SpawnEnemy(run.subWave);
                run.spawned++;
                run.timeLeft += run.subWave.unitTimer;
            }
        }
        m_runs.RemoveAll(run => run.spawned >= run.subWave.number);

        // Once the started waves have spawned everything, the buttons call the next one.
        if (!m_waitingForNextWave && m_runs.Count == 0 && currentWaveNumber < MasterWaves.Count)
        {
            m_waitingForNextWave = true;
            m_waitTimeLeft = GameController.instance.nextWaveButtonTime;
            m_levelSettings.SetWaveButtonsActive(true);
        }
    }

    private void SpawnEnemy(SubWave subWave)
    {
        GameObject prefab;
        if (!m_prefabs.TryGetValue(subWave.type, out prefab))
        {
            Debug.LogError("Waves has no prefab for enemy type " + subWave.type);
            return;
        }

        SplineWindow path = GetPath(subWave.lane);
        if (path == null)
        {
            Debug.LogError("Waves found no path for lane " + subWave.lane);
            return;
        }

        GameObject enemy = PoolingManager.spawn(prefab, path.spline.waypoints[0].position, Quaternion.identity);
        FollowSpline follow = enemy.GetComponent<FollowSpline>();
        follow.originalStartIndex = 0;
        follow.SetSpline(path);
    }

    /// <summary>
    /// Lanes are counted from 1. The paths of a lane are its children with a spline, taken in turn;
    /// a lane whose paths are all gone hands its enemies to the first lane that still has one.
    /// </summary>
    private SplineWindow GetPath(int lane)
    {
        GameObject[] lanes = m_levelSettings.lanes;
        int laneIndex = Mathf.Clamp(lane - 1, 0, lanes.Length - 1);
        SplineWindow path = NextPathOfLane(lanes[laneIndex]);
        for (int i = 0; path == null && i < lanes.Length; i++)
        {
            path = NextPathOfLane(lanes[i]);
        }
        return path;
    }

    private SplineWindow NextPathOfLane(GameObject lane)
    {
        if (lane == null)
        {
            return null;
        }

        List<SplineWindow> paths = new List<SplineWindow>();
        for (int i = 0; i < lane.transform.childCount; i++)
        {
            SplineWindow path = lane.transform.GetChild(i).GetComponent<SplineWindow>();
            if (path != null && path.spline.waypoints.Length > 0)
            {
                paths.Add(path);
            }
        }
        if (paths.Count == 0)
        {
            return null;
        }

        int next;
        m_nextPathOfLane.TryGetValue(lane, out next);
        m_nextPathOfLane[lane] = next + 1;
        return paths[next % paths.Count];
    }
}
