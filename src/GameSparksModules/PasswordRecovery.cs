/*
 * Sends a password-recovery email request for the typed address and shows the result in a pop-up.
 * The recovery button is enabled only while the address passes Utilities.IsValidEmail. The
 * response handler subscribes before each request and unsubscribes after one reply.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine.UI;

namespace GameSparksModules
{
    public class PasswordRecovery : MonoBehaviour
    {
        private readonly string TRIGGER_RECOVERY_RESPONSE = "recoveryResponse";

        [Header("Input Data")]
        [SerializeField] private InputField email;

        [Header("Toggle Active State")]
        [SerializeField] private Button RecoveryButton;

        public void RecoverPassword()
        {
            EventManager.StartListening<bool>(this.TRIGGER_RECOVERY_RESPONSE, RecoveryResponse);
            GS_Authentication.PasswordRecoveryRequest(TRIGGER_RECOVERY_RESPONSE, email.text);
            UIController.SetLoadingScreenActive(true);
        }

        /// <summary>
        /// A typed value such as "abc" fails the check: the button is disabled and the field is
        /// cleared.
        /// </summary>
        public void CheckValidEmail()
        {
            bool isValidEmail = Utilities.IsValidEmail(email.text);
            RecoveryButton.interactable = isValidEmail;

            if (!isValidEmail)
            {
                email.text = "";
            }
        }

        /*-------------------------------------------------------------------------------------*/

        private void RecoveryResponse(bool success)
        {

            // Only the circle is hidden here, and the pop-up then decides which panel comes next.
            UIController.Instance.LoadingCircle.SetActive(false);

            if (success)
            {
                // A green pop-up leads on to the PasswordReset panel, where the emailed token is
                // entered.
                PopUpMessage.ActivatePopUp(
                    () => {

                        UIController.SetActivePanel(UI_Element.PasswordReset);
                    },
                    "We send you a recovery email.", 1
                    );

            }
            else
            {
                PopUpMessage.ActivatePopUp(
                    () => {

                        UIController.SetActivePanel(UI_Element.Login);
                    },
                    "Can not recognize email.", 2
                    );

            }
            EventManager.StopListening<bool>(this.TRIGGER_RECOVERY_RESPONSE, RecoveryResponse);
        }

        private void OnEnable()
        {
            // The field is prefilled with the stored email and checked at once, so the button
            // state matches it.
            email.text = DataController.UserDetails.email;
            CheckValidEmail();
        }
    }
}
