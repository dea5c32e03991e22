/*
 * Runs a single shared pop-up with a message, a background colour and a button. ActivatePopUp
 * attaches the caller's action to the button and remembers it. On click, the listener added in
 * Awake hides the pop-up, detaches that remembered action and turns off UIController's background
 * blur.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

namespace GameSparksModules
{
    public class PopUpMessage : AMonoBehaviourSingleton<PopUpMessage>
    {
        [SerializeField]
        private Text text;

        private Button button;
        private Image background;

        private Color POSITIVE_BACKGROUND = Color.green;
        private Color NEGATIVE_BACKGROUND = Color.red;
        private Color NEUTRAL_BACKGROUND = Color.white;
        private UnityEngine.Events.UnityAction lastAction;

        /// <summary>
        /// The background maps 0 to white and 2 to red; every other value, including the default 1,
        /// gives green.
        /// </summary>
        public static void ActivatePopUp(UnityAction action, string text, int background = 1)
        {

            Instance.button.onClick.AddListener(action);
            // Only the latest action is remembered, and it is the one DeactivatePopUpMessage
            // removes.
            Instance.lastAction = action;
            Instance.text.text = text;
            Color col = Instance.POSITIVE_BACKGROUND;
            switch (background)
            {
                case 0: col = Instance.NEUTRAL_BACKGROUND; break;
                case 2: col = Instance.NEGATIVE_BACKGROUND; break;
            }

            Instance.background.color = col;
            Instance.gameObject.SetActive(true);
        }

        private void DeactivatePopUpMessage()
        {
            Instance.gameObject.SetActive(false);
            Instance.button.onClick.RemoveListener(this.lastAction);
            UIController.Instance.BackgroundBlur.SetActive(false);
        }

        // Use this for initialization
        void Awake()
        {
            // The Button and Image must sit on the same GameObject as this component.
            Instance.button = Instance.GetComponent<Button>();
            Instance.background = Instance.GetComponent<Image>();

            // This listener stays attached for good, while the per-call actions come and go.
            Instance.button.onClick.AddListener(DeactivatePopUpMessage);

            // The pop-up starts hidden until ActivatePopUp shows it.
            Instance.gameObject.SetActive(false);
        }
    }

}
