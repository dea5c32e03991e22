/*
 * Marks a scene control as the target of a tutorial step, with an optional arrow anchor and 3D
 * object for the panel to point at.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMenuSteps : MonoBehaviour
{
    public TutorialStep m_tutorialStep;

    public Transform m_tutorialArrowAnker;

    public Transform ObjectIn3D;

    public Canvas Canvas;

    private Button button;

    public bool DeactivateTillExecute;

    private bool Interacted = false;

    private void Start()
    {
        button = GetComponent<Button>();
    }

    void Update()
    {
        // Once SetInteractable has run, Update stops forcing the button's state.
        if (Interacted)
            return;

        if (button != null)
            button.interactable = !DeactivateTillExecute;
    }

    public void SetInteractable()
    {
        if (button != null)
            button.interactable = true;

        Interacted = true;
    }
}
