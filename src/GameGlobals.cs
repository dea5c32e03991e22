/*
 * Keeps the game's shared services in static properties. A single instance, made before the first
 * scene loads, creates the services, initializes them in the same order, and then subscribes
 * itself to GlobalMonoBehaviour. On each scene load it looks up the tagged main camera and audio
 * manager. On application quit it nulls the services, destroys the hidden host object and clears
 * the instance.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameGlobals : IOnApplicationQuitSubscriber, IEventSubscriber, IOnSceneLoadedSubscriber {
    public static LevelSession levelSession;
    public static bool IsMainMenu => levelSession == null;
    public static Camera MainCamera { get; private set; }
    public static GlobalMonoBehaviour GlobalMonoBehaviour { get; private set; }
    public static LocalizedTextFormatter LocalizedTextFormatter { get; private set; }
    public static SpriteAtlasResourceDatabase SpriteAtlasResourceDatabase { get; private set; }
    public static PlayerProfile PlayerProfile { get; private set; }
    public static AudioManager AudioManager { get; private set; }
    /// <summary>
    /// Unlike the other properties, this one is not created here; other code in the assembly
    /// assigns it.
    /// </summary>
    public static createScores ScoreManager { get; internal set; }
    public static Platform.Platform<Platform.GameSparksPlatform, Platform.GameSparksAuthentication,
        Platform.GameSparksShop> Platform { get; private set; }
    public static GameSession GameSession { get; private set; }
    public static AsyncTaskQueue AsyncTaskQueue { get; private set; }
    
    private readonly int cachedHashCode;
    private static GameGlobals instance;

    private static void CreateInstances() {
        // The hidden host must exist before InitializeInstances and Subscribe, which both use
        // GlobalMonoBehaviour.
        CreateGlobalMonoBehaviour();
        
        AsyncTaskQueue = new AsyncTaskQueue();
        LocalizedTextFormatter = new LocalizedTextFormatter();
        SpriteAtlasResourceDatabase = new SpriteAtlasResourceDatabase();
        GameSession = new GameSession();
        Platform = new Platform.Platform<Platform.GameSparksPlatform, Platform.GameSparksAuthentication, Platform.GameSparksShop>();
        PlayerProfile = new PlayerProfile();
    }

    private static void InitializeInstances() {
        ((IGameGlobalsMemeber) GlobalMonoBehaviour).Initialize();
        ((IGameGlobalsMemeber) AsyncTaskQueue).Initialize();
        ((IGameGlobalsMemeber) LocalizedTextFormatter).Initialize();
        ((IGameGlobalsMemeber) SpriteAtlasResourceDatabase).Initialize();
        ((IGameGlobalsMemeber) GameSession).Initialize();
        ((IGameGlobalsMemeber) Platform).Initialize();
        ((IGameGlobalsMemeber) PlayerProfile).Initialize();
    }

    void IOnSceneLoadedSubscriber.OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode) {
        // Each loaded scene needs objects tagged MainCamera and AudioManager; if one is missing,
        // the lookup yields null and GetComponent throws.
        MainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        AudioManager = GameObject.FindGameObjectWithTag("AudioManager").GetComponent<AudioManager>();
    }
    
    /// <summary>
    /// Services are nulled first and the host is destroyed last; MainCamera, AudioManager,
    /// ScoreManager and levelSession keep their values.
    /// </summary>
    private static void CleanupInstances() {
        Platform = null;
        PlayerProfile = null;
        GameSession = null;
        SpriteAtlasResourceDatabase = null;
        LocalizedTextFormatter = null;
        AsyncTaskQueue = null;
        
        DestroyGlobalMonoBehaviour();
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void OnBeforeSceneLoad() {
        // A second call finds the instance and does nothing; quitting clears it, so a later call
        // builds everything anew.
        if (instance != null) {
            return;
        }

        instance = new GameGlobals();
    }

    private static void CreateGlobalMonoBehaviour() {
        // HideAndDontSave keeps the object out of the hierarchy and out of saved scenes, and
        // DontDestroyOnLoad keeps it across scene changes.
        var gameObject = new GameObject {
            name = "GlobalMonoBehaviour",
            hideFlags = HideFlags.HideAndDontSave
        };
                
        Object.DontDestroyOnLoad(gameObject);
        GlobalMonoBehaviour = gameObject.AddComponent<GlobalMonoBehaviour>();
    }

    private static void DestroyGlobalMonoBehaviour() {
        GlobalMonoBehaviour.hideFlags = HideFlags.None;
        Object.DestroyImmediate(GlobalMonoBehaviour.gameObject);
        GlobalMonoBehaviour = null;
    }

    private GameGlobals() {
        // This identity-based code is set before Subscribe because the subscriber set's comparer
        // hashes and compares by this value.
        cachedHashCode = RuntimeHelpers.GetHashCode(this);

        CreateInstances();
        InitializeInstances();
        
        GlobalMonoBehaviour.Subscribe(this);
    }

    void IOnApplicationQuitSubscriber.OnApplicationQuit() {
        CleanupInstances();
        instance = null;
    }

    int IEventSubscriber.GetCachedHashCode() {
        return cachedHashCode;
    }
}
