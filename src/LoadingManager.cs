/*
 * Runs scene changes behind a fading overlay and a loading screen matched to the screen aspect.
 * Static LoadScene calls only record the target and raise a shared flag. The single instance, kept
 * across scenes, sees the flag in Update and starts one LoadAsync coroutine. That coroutine fades
 * to opaque and shows the loading screen, and on the name path it also waits for any storyboard.
 * It loads the scene asynchronously with activation held back in Single mode, then activates it or
 * unloads the old scene in Additive mode. Finally it hides the screen and fades in once the target
 * scene is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour {

    private static LoadingManager m_instance = null;

    /// <summary>
    /// Static so the static LoadScene methods can raise it; cleared only at the end of LoadAsync.
    /// NewSceneLoading keeps Update from starting a second coroutine while one runs.
    /// </summary>
    private static bool LoadNewScene = false;
    private bool NewSceneLoading;

    [Header("StoryObjects")]
    [SerializeField]
    private List<GameObject> m_storyBoards;

    [HideInInspector]
    public bool m_storyFinished = false;

    [Header("Gui Visuals")]
    [SerializeField]
    private Image m_fadeOverlay = null;

    [SerializeField]
    GameObject[] LoadingScreen = null;

    int currentRatio;
    [SerializeField]
    private Camera cam = null;

    [Header("Timeings")]
    public float m_waitOnLoadEnd = 0.25f;
    public float m_fadeDuration = 0.25f;

    [Header("Settings")]
    public LoadSceneMode m_loadSceneMode;
    public ThreadPriority m_loadThreadPriority;

    [Header("Other")]
    public AudioListener m_audioListener = null;

    private AsyncOperation m_operation = null;
    private Scene m_currentScene;

    public static int sceneToLoad = -1;
    public static string sceneToLoadString = "";
    private static string setSceneToLoad = null; 
    public static LoadingManager instance
    {
        get { return m_instance; }
    }

    public static void LoadScene(int levelNum)
    {
        // The High priority here is replaced by m_loadThreadPriority once the load operation
        // starts.
        Application.backgroundLoadingPriority = ThreadPriority.High;
        sceneToLoad = levelNum;
        LoadNewScene = true;
    }

    public static void LoadScene(string levelString)
    {
        Application.backgroundLoadingPriority = ThreadPriority.High;
        // 1309 is the marker Update checks to load by sceneToLoadString instead of a build index.
        sceneToLoad = 1309;
        sceneToLoadString = levelString;
        LoadNewScene = true;       
    }

    /// <summary>
    /// Requests a name load of whatever sceneToLoadString still holds from an earlier call.
    /// </summary>
    public static void LoadScene()
    {
        Application.backgroundLoadingPriority = ThreadPriority.High;
        sceneToLoad = 1309;
        LoadNewScene = true;       
    }

    void Awake()
    {
        if (m_instance == null)
            m_instance = this;
        else if (m_instance != this)
        {
            Destroy(gameObject);
        }
        // currentRatio is still 0 here, since it is computed at the end of Awake, so this hides
        // the first loading screen.
        LoadingScreen[currentRatio].SetActive(false);
        cam.gameObject.SetActive(false);

        /*
         * Story
        */
        if (m_storyBoards != null)
        {
            if (m_storyBoards.Count > 0)
            {
                // The storyboard follows the scene name as it stands when Awake runs: Level1,
                // Level5 and Level10 use slots 0, 1 and 2 as children of this object. Any other
                // name adds nothing and leaves m_storyFinished false, which LoadAsync(string)
                // passes through because no ComicButton child exists.
                if (sceneToLoadString.Equals("Level1"))
                {
                    if (m_storyBoards[0] != null)
                    {
                        Instantiate(m_storyBoards[0], this.transform);
                    }
                }
                else if (sceneToLoadString.Equals("Level5"))
                {
                    if (m_storyBoards[1] != null)
                    {
                        Instantiate(m_storyBoards[1], this.transform);
                    }
                }
                else if (sceneToLoadString.Equals("Level10"))
                {
                    if (m_storyBoards[2] != null)
                    {
                        Instantiate(m_storyBoards[2], this.transform);
                    }
                }
            }
            else
            {
                m_storyFinished = true;
            }
        }
        else
        {
            m_storyFinished = true;
        }

        //cam prep for loading screen
        if (cam.aspect <= 1.4f)
        {
            // Aspect is width over height. 4:3 (1.33) gives 0, 3:2 (1.5) gives 1, 16:10 (1.6)
            // gives 2, 16:9 (1.78) gives 4 and 18:9 (2.0) gives 5. Anything above 2.1 falls back
            // to 0.
            currentRatio = 0;
        }
        else if (cam.aspect <= 1.51f)
        {
            currentRatio = 1;
        }
        else if (cam.aspect <= 1.61f)
        {
            currentRatio = 2;
        }
        else if (cam.aspect <= 1.71f)
        {
            currentRatio = 3;
        }
        else if (cam.aspect <= 1.81f)
        {
            currentRatio = 4;
        }
        else if (cam.aspect <= 2.01f)
        {
            Debug.Log("18 9");
            currentRatio = 5;
        }
        else if (cam.aspect <= 2.1f)
        {
            Debug.Log("18 5 9");
            currentRatio = 5;
        }
        else
            currentRatio = 0;
    }

    void Start()
    {
        // Keeps the manager and its running coroutine alive while the scene it started in is
        // replaced.
        DontDestroyOnLoad(gameObject);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Update()
    {
        if (LoadNewScene)
        {
            if (!NewSceneLoading)
            {
                // WaitForSeconds runs on scaled time, so without resetting timeScale a paused game
                // would never get past the first wait.
                Time.timeScale = 1;
                m_fadeOverlay.gameObject.SetActive(true);
                // Captured before loading so Additive mode can unload this scene afterwards.
                m_currentScene = SceneManager.GetActiveScene();
                NewSceneLoading = true;

                if (sceneToLoad != 1309)
                    StartCoroutine(LoadAsync(sceneToLoad));
                else
                    StartCoroutine(LoadAsync(sceneToLoadString));
            }
        }
    }
    
    /// <summary>
    /// Each fade takes half of m_fadeDuration. The overlay turns opaque, the loading screen and its
    /// camera switch on behind it, and the overlay clears before loading starts.
    /// </summary>
    IEnumerator LoadAsync(int levelString)
    {
        FadeOut();
        yield return new WaitForSeconds(m_fadeDuration/2);
        LoadingScreen[currentRatio].SetActive(true);
        cam.gameObject.SetActive(true);
        FadeIn();
        yield return new WaitForSeconds(m_fadeDuration/2);

        // Start Async Operation
        StartOperation(levelString);

        // Wait until the level finish loading
        while (!DoneSceneLoading())
        {
            yield return null;
        }

        // Disable the default Audio Listener in the scene during Additive level loadings
        if (m_loadSceneMode == LoadSceneMode.Additive)
        {
            m_audioListener.enabled = false;
        }

        yield return new WaitForSeconds(m_waitOnLoadEnd);

        // Deactivate Gui and unload if it's Additive
        if (m_loadSceneMode == LoadSceneMode.Additive)
        {
            SceneManager.UnloadSceneAsync(m_currentScene.name);
        }
        else
        {
            // Releases the held Single-mode activation so the loaded scene replaces the current
            // one.
            m_operation.allowSceneActivation = true;
        }
        FadeOut();
        // Wait until current level finish unloading
        yield return new WaitForSeconds(m_fadeDuration);

        // Allow to load levels again
        NewSceneLoading = false;
        // Flags are cleared before the final wait, so a new request can start while this coroutine
        // still waits to fade in.
        LoadNewScene = false;
        LoadingScreen[currentRatio].SetActive(false);
        cam.gameObject.SetActive(false);

        // The overlay stays opaque until the scene at the requested build index is active.
        yield return new WaitWhile(() => SceneManager.GetSceneByBuildIndex(levelString).name != SceneManager.GetActiveScene().name);
        FadeIn();
    }

    /// <summary>
    /// Same sequence as the build-index version, plus a storyboard wait before loading and an extra
    /// half-fade wait before activation.
    /// </summary>
    IEnumerator LoadAsync(string levelString)
    {
        FadeOut();
        yield return new WaitForSeconds(m_fadeDuration/2);
        LoadingScreen[currentRatio].SetActive(true);
        cam.gameObject.SetActive(true);
        FadeIn();
        yield return new WaitForSeconds(m_fadeDuration/2);

        //Story: waits while a page of the storyboard shown under this object is up
        while(!m_storyFinished && GetComponentInChildren<ComicButton>() != null)
        {

            // Polled each fixed step; ends when the story is marked finished or no ComicButton
            // remains under this object.
            yield return new WaitForFixedUpdate();
        }
        
        // Start Async Operation
        StartOperation(levelString);

        // Wait until the level finish loading
        while (!DoneSceneLoading())
        {
            yield return null;
        }

        // Disable the default Audio Listener in the scene during Additive level loadings
        if (m_loadSceneMode == LoadSceneMode.Additive)
        {
            m_audioListener.enabled = false;
        }

        yield return new WaitForSeconds(m_waitOnLoadEnd);

        FadeOut(); 
        yield return new WaitForSeconds(m_fadeDuration/2);
        // Deactivate Gui and unload if it's Additive
        if (m_loadSceneMode == LoadSceneMode.Additive)
        {
            SceneManager.UnloadSceneAsync(m_currentScene.name);
        }
        else
        {
            m_operation.allowSceneActivation = true;
        }
        FadeOut();
        // Wait until current level finish unloading
        yield return new WaitForSeconds(m_fadeDuration);

        // Allow to load levels again
        NewSceneLoading = false;
        LoadNewScene = false;
        LoadingScreen[currentRatio].SetActive(false);
        cam.gameObject.SetActive(false);

        yield return new WaitWhile(() => levelString != SceneManager.GetActiveScene().name);
        FadeIn();
    }

    private void StartOperation(int levelString)
    {
        Application.backgroundLoadingPriority = m_loadThreadPriority;

        m_operation = SceneManager.LoadSceneAsync(levelString, m_loadSceneMode);

        // Don't let the Scene activate if it's Single, LoadAsync() allows the activation once the loading screen is done
        if (m_loadSceneMode == LoadSceneMode.Single)
        {
            m_operation.allowSceneActivation = false;
        }
    }

    private void StartOperation(string levelString)
    {
        Application.backgroundLoadingPriority = m_loadThreadPriority;

        m_operation = SceneManager.LoadSceneAsync(levelString, m_loadSceneMode);

        // Don't let the Scene activate if it's Single, LoadAsync() allows the activation once the loading screen is done
        if (m_loadSceneMode == LoadSceneMode.Single)
        {
            m_operation.allowSceneActivation = false;
        }
    }

    private bool DoneSceneLoading()
    {
        // When loading scenes Additively we need to use a different check
        // When loaded in Single mode with activation held back, the m_operation.progress stops at 0.9
        return (m_loadSceneMode == LoadSceneMode.Additive && m_operation.isDone) ||
            (m_loadSceneMode == LoadSceneMode.Single && m_operation.progress >= 0.9f);
    }

    /// <summary>
    /// ignoreTimeScale is true, so fades run in real time: FadeIn clears the overlay to alpha 0 and
    /// FadeOut makes it opaque at alpha 1.
    /// </summary>
    private void FadeIn()
    {
        m_fadeOverlay.CrossFadeAlpha(0.0f, m_fadeDuration / 2, true);
    }

    private void FadeOut()
    {
        m_fadeOverlay.CrossFadeAlpha(1.0f, m_fadeDuration / 2, true);
    }
}
