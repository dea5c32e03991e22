/*
 * Submits a recovery token and a new password to GS_Authentication and reports the outcome in a
 * pop-up that returns to the Login panel. The reset button stays disabled until both fields are
 * non-empty. The handler listens for exactly one reply per request.
 */
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;

namespace GameSparksModules
{
    public class PasswordReset : MonoBehaviour
    {
        private readonly string TRIGGER_RESET_RESPONSE = "resetResponse";

        [Header("Input Data")]
        [SerializeField] private InputField token;
        [SerializeField] private InputField newPassword;

        [Header("Toggle Active State")]
        [SerializeField] private Button resetButton;

        public void ResetPassword()
        {
            // The handler is named RecoveryResponse but listens on the reset trigger.
            EventManager.StartListening<bool>(this.TRIGGER_RESET_RESPONSE, RecoveryResponse);
            GS_Authentication.PasswordResetRequest(TRIGGER_RESET_RESPONSE, newPassword.text, token.text);
            UIController.SetLoadingScreenActive(true);
        }

        public void CheckValidInput()
        {
            // The check is only for non-empty fields; the token's format is left to the server.
            resetButton.interactable = newPassword.text.Length > 0 && token.text.Length > 0;
        }

        /*-------------------------------------------------------------------------------------*/

        private void RecoveryResponse(bool success)
        {
            UIController.Instance.LoadingCircle.SetActive(false);

            if (success)
            {
                PopUpMessage.ActivatePopUp(
                    () => {

                        UIController.SetActivePanel(UI_Element.Login);
                    },
                    "Successful password reset.", 1
                    );
                // The new password is stored locally only after the server confirms the reset.
                DataController.SavePlayerPassword(newPassword.text);
            }
            else
            {
                // Any failure is reported as an invalid token, and the red pop-up leads back to
                // Login.
                PopUpMessage.ActivatePopUp(
                    () => {

                        UIController.SetActivePanel(UI_Element.Login);
                    },
                    "Please enter a valid token.", 2
                    );
            }
            EventManager.StopListening<bool>(this.TRIGGER_RESET_RESPONSE, RecoveryResponse);
        }

        private void OnEnable()
        {
            // Running the check on enable stops the button from keeping a stale state from an
            // earlier visit.
            CheckValidInput();
        }
    }
}
