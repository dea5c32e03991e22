/*
 * Lets a signed-in player change display name, user name, email or password. Changed values go to
 * GS_UserDetails, and the same changes are then written to the locally stored UserDetails.
 * OnEnable caches DataController's details and prefills the fields from them. ChangeUserDetails
 * compares against that cache, so OnEnable has to run before it. The current password is required
 * for every change. The response handler runs once per request and then unsubscribes.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine.UI;
using System;

namespace GameSparksModules
{
    public class Settings : MonoBehaviour
    {
        private readonly string TRIGGER_CHANGEUSERDETAILS_RESPONSE = "changeUserDetailsResponse";

        [Header("Input Data")]
        [SerializeField] private InputField displayName;
        [SerializeField] private InputField userName;
        [SerializeField] private InputField email;
        [SerializeField] private Dropdown language;
        [SerializeField] private InputField password;
        [SerializeField] private InputField newPassword;

        [Header("Toggle Active State")]
        [SerializeField] private Button changeUserDetailsButton;

        /// <summary>
        /// This is the details object taken in OnEnable; it is edited in place and saved back after
        /// success.
        /// </summary>
        private UserDetails userDetails;

        public void ChangeUserDetails()
        {
            UIController.SetLoadingScreenActive(true);

            EventManager.StartListening<bool, string>(this.TRIGGER_CHANGEUSERDETAILS_RESPONSE, ChangeUserDetailsResponse);
            // Only changed values are sent, and each unchanged field goes as an empty string.
            string _displayName = displayName.text != userDetails.displayName ? displayName.text : "";
            string _email = email.text != userDetails.email ? email.text : "";
            // The user name comparison ignores case, so changing "Bob" to "bob" sends an empty
            // string and no rename happens.
            string _userName = (String.Equals(userName.text, userDetails.userName, StringComparison.OrdinalIgnoreCase)) ? "" : userName.text;
            // The new password text is sent as typed, empty when it is not being changed, and the
            // last argument is always empty.
            GS_UserDetails.ChangeUserDetails(TRIGGER_CHANGEUSERDETAILS_RESPONSE, password.text, _displayName, newPassword.text, _userName, _email, "");
        }

        public void CheckValidInput()
        {
            // The current password is required, plus at least one other non-empty field; the
            // prefilled fields usually meet that second part.
            changeUserDetailsButton.interactable =
                password.text.Length > 0 &&
                (displayName.text.Length > 0 || userName.text.Length > 0 || email.text.Length > 0 || newPassword.text.Length > 0);
        }


        /*-------------------------------------------------------------------------------------*/

        private void ChangeUserDetailsResponse(bool success, string message)
        {
            UIController.Instance.LoadingCircle.SetActive(false);

            if (success)
            {
                PopUpMessage.ActivatePopUp(
                    () => {
                        UIController.SetActivePanel(UI_Element.Login);
                    },
                    "Success.", 1
                    );

                // Every non-empty field is copied into the cache, changed or not, and then the
                // whole record is saved.
                if (displayName.text.Length > 0)
                {
                    userDetails.displayName = displayName.text;
                }
                if (userName.text.Length > 0)
                {
                    userDetails.userName = userName.text;
                }
                if (email.text.Length > 0)
                {
                    userDetails.email = email.text;
                }
                if (newPassword.text.Length > 0)
                {
                    userDetails.password = newPassword.text;
                }
                DataController.SaveUserDetails(userDetails);
            }
            else
            {
                // After a failure the new password is cleared and the server's message is shown in
                // red.
                newPassword.text = "";
                PopUpMessage.ActivatePopUp(
                    () => {
                        UIController.SetActivePanel(UI_Element.Login);
                    },
                    message, 2
                    );
            }
            EventManager.StopListening<bool, string>(this.TRIGGER_CHANGEUSERDETAILS_RESPONSE, ChangeUserDetailsResponse);
        }

        private void OnEnable()
        {
            userDetails = DataController.UserDetails;
            displayName.text = userDetails.displayName;
            userName.text = userDetails.userName;
            email.text = userDetails.email;

        }

    }

}
