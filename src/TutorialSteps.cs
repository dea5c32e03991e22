/*
 * A single tutorial panel. If it has its own close or next controls, Start wires them to
 * TutorialBase.EvaluateTutorial. Otherwise the panel points at a matching TutorialMenuSteps
 * control in the scene: it places a marker over the control's 3D object and an arrow at its
 * anchor, enables the control, and makes its click close this step and open the next. Update
 * repeats the pointing every frame the panel is active.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TutorialSteps : MonoBehaviour
{
    public EnemyType m_enemyType;
    public TutorialStep m_currentTutorialStep;
    public TutorialStep m_nextTutorialStep;
    public Canvas TutorialCanvas;
    [SerializeField]
    private Transform m_menuButtonArrowGameobject;
    [SerializeField]
    private RectTransform m_menuElementUITo3DPosition;

    [SerializeField]
    private GameObject m_CloseTrigger;
    [SerializeField]
    private GameObject m_NextTrigger;
    Button m_closeButton;
    Button m_nextButton;

    public bool TimeFreeze = true;

    // The menu control's listeners are added once, by Start or by the first Update that finds it.
    bool m_menuListenersAdded;

    protected virtual void Start()
    {
        if (m_CloseTrigger != null)
        {
            m_closeButton = m_CloseTrigger.GetComponent<Button>();
        }

        if(m_NextTrigger != null)
        {
            m_nextButton = m_NextTrigger.GetComponent<Button>();
        }

        // Own buttons take priority: the scene search below runs only when neither trigger has a
        // Button.
        if (m_closeButton != null || m_nextButton != null)
        {
            if (m_closeButton != null)
            {
                m_closeButton.onClick.AddListener(() => { TutorialBase.instance.EvaluateTutorial(m_currentTutorialStep); });
            }
            else
            {
                Debug.LogWarning("no Close Button definition: "+ m_currentTutorialStep);
            }

            if (m_nextButton != null)
            {
                // The current step is already open, so this first call closes it and the second
                // opens the next. UnityEvent runs listeners in the order added, and this order
                // leaves TutorialDisplay remembering the next step as open, which is what gets
                // reshown after an additive load.
                m_nextButton.onClick.AddListener(() => { TutorialBase.instance.EvaluateTutorial(m_currentTutorialStep); });
                m_nextButton.onClick.AddListener(() => { TutorialBase.instance.EvaluateTutorial(m_nextTutorialStep); });
            }
            else
            {
                Debug.LogWarning("no Next Button definition: " + m_currentTutorialStep);
            }
        }
        else
        {
            // FindObjectsOfType returns only active objects, so a control that is inactive when
            // Start runs is picked up later by Update.
            var list = FindObjectsOfType<TutorialMenuSteps>().ToList();
            var menuElem = list.Find(e => e.m_tutorialStep == this.m_currentTutorialStep);

            if (menuElem != null)
            {
                if (menuElem.ObjectIn3D != null)
                {
                    ConvertCanvasToWorldPosition(TutorialCanvas, GameGlobals.MainCamera, menuElem.ObjectIn3D, m_menuElementUITo3DPosition);
                }

                if (menuElem.m_tutorialArrowAnker != null)
                {
                    // The arrow takes the anchor's world position and local scale.
                    m_menuButtonArrowGameobject.transform.position = menuElem.m_tutorialArrowAnker.position;
                    m_menuButtonArrowGameobject.transform.localScale = menuElem.m_tutorialArrowAnker.localScale;
                }

                menuElem.SetInteractable();

                var button = menuElem.GetComponent<Button>();
                if (button != null)
                {
                    button.onClick.AddListener(() => { TutorialBase.instance.EvaluateTutorial(m_currentTutorialStep); });
                }

                Debug.LogWarning("Panel: " + m_currentTutorialStep.ToString() + " Added to the target button");

                // With None as the next step, only the closing listener is added.
                if (m_nextTutorialStep != TutorialStep.None)
                {
                    menuElem.GetComponent<Button>().onClick.AddListener(() => { TutorialBase.instance.EvaluateTutorial(m_nextTutorialStep); });
                }
                m_menuListenersAdded = true;
            }
            else
            {
                Debug.LogError("Panel: " + m_currentTutorialStep.ToString() + " has no Button and no Element for Menu found");
            }
        }
    }
    /// <summary>
    /// Repeats the Start lookup every frame so the arrow and marker follow the control while it
    /// moves. The listeners are added only once, so one press closes this step and opens the next.
    /// </summary>
    void Update()
    {
        // Unity calls Update only while this panel is active and enabled, so the per-frame search
        // costs only while the panel is shown.
        var list = FindObjectsOfType<TutorialMenuSteps>().ToList();
        var menuElem = list.Find(e => e.m_tutorialStep == this.m_currentTutorialStep);

        if (menuElem != null)
        {
            if (menuElem.ObjectIn3D != null)
            {
                ConvertCanvasToWorldPosition(TutorialCanvas, GameGlobals.MainCamera, menuElem.ObjectIn3D, m_menuElementUITo3DPosition);
            }

            if (menuElem.m_tutorialArrowAnker != null)
            {
                m_menuButtonArrowGameobject.transform.position = menuElem.m_tutorialArrowAnker.position;
                m_menuButtonArrowGameobject.transform.localScale = menuElem.m_tutorialArrowAnker.localScale;
            }

            menuElem.SetInteractable();
            // SetInteractable above still runs every frame; only the listener wiring is skipped
            // once done.
            if (m_menuListenersAdded)
                return;
            var button = menuElem.GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(() => { TutorialBase.instance.EvaluateTutorial(m_currentTutorialStep); });
            }

            Debug.LogWarning("Panel: " + m_currentTutorialStep.ToString() + " Added to the target button");

            if (m_nextTutorialStep != TutorialStep.None)
            {
                menuElem.GetComponent<Button>().onClick.AddListener(() => { TutorialBase.instance.EvaluateTutorial(m_nextTutorialStep); });
            }
            m_menuListenersAdded = true;
        }
    }

    /// <summary>
    /// Maps a world object's position onto the canvas: the camera's viewport point (0 to 1 on each
    /// axis) is scaled by the canvas size and shifted so the centre is zero. With a 1920 by 1080
    /// canvas and viewport (0.75, 0.5), the result is (480, 0). It is written to anchoredPosition,
    /// so it lands correctly when the element's anchors sit at the canvas centre.
    /// </summary>
    public void ConvertCanvasToWorldPosition(Canvas canvas, Camera camera, Transform worldObject, RectTransform uiElement)
    {
        GameObject go = worldObject.gameObject;
        RectTransform myUIElement = uiElement;
        RectTransform CanvasRect = canvas.GetComponent<RectTransform>();

        Vector2 ViewportPosition = camera.WorldToViewportPoint(go.transform.position);
        Vector2 WorldObject_ScreenPosition = new Vector2(((ViewportPosition.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f)),
        ((ViewportPosition.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f)));

        myUIElement.anchoredPosition = WorldObject_ScreenPosition;
    }
}
