using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A next-wave button at a lane's start; it must be active in the scene at load so it can sign up
/// with the level settings, and hides itself until a wave can be called. While shown, its circle
/// fills over GameController's nextWaveButtonTime of game time; rewardProcentage is the part still
/// unfilled, which calling the wave early pays out. Pressing the button calls the next wave.
/// </summary>
public class WaveCircleLoader : MonoBehaviour
{
    public Image fillImage;

    [HideInInspector]
    public int rewardProcentage;

    private Button m_button;
    private float m_fillTime;
    private float m_elapsed;
    private bool m_filling;
    private bool m_paused;

    private void Awake()
    {
        m_button = GetComponent<Button>();
    }

    private void Start()
    {
        FindObjectOfType<LevelSettings>().nextWaveButtons.Add(this);
        m_button.onClick.AddListener(Waves.instance.StartNextWaveButton);
        SetActive(false);
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void StartFill()
    {
        m_fillTime = GameController.instance.nextWaveButtonTime;
        m_elapsed = 0;
        m_filling = true;
        UpdateFill();
    }

    public void SetButtonInteractable(bool interactable)
    {
        m_button.interactable = interactable;
    }

    public void Pause(bool pause)
    {
        m_paused = pause;
    }

    private void Update()
    {
        if (!m_filling || m_paused)
        {
            return;
        }

        m_elapsed += Time.deltaTime * Singleton<TimeManager>.instance.GetSet_ScaleTimeGame;
        UpdateFill();
        if (m_elapsed >= m_fillTime)
        {
            m_filling = false;
        }
    }

    /// <summary>
    /// E.g. 2 s into an 8 s fill shows a quarter of the circle and a reward of 75 percent.
    /// </summary>
    private void UpdateFill()
    {
        float filled = m_fillTime > 0 ? Mathf.Clamp01(m_elapsed / m_fillTime) : 1f;
        if (fillImage != null)
        {
            fillImage.fillAmount = filled;
        }
        rewardProcentage = Mathf.RoundToInt((1f - filled) * 100f);
    }
}
