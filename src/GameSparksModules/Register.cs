/*
 * Registers a new account from the typed user name, password and optional email, then chooses a
 * pop-up from the ERegistrationResponse result. The register button is enabled only when a user
 * name is present and both password fields match. An invalid email is cleared instead of blocking
 * the form, so registration then goes ahead without one. On Success and on EmailIsTaken the
 * details are saved through DataController and the pop-up leads to Login. A taken user name or an
 * error leads back to the Register panel.
 */
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;

namespace GameSparksModules
{
    public class Register : MonoBehaviour
    {
        private readonly string TRIGGER_REGISTRATION_RESPONSE = "registrationResponse";

        [Header("Input Data")]
        [SerializeField] private InputField UserName;
        [SerializeField] private InputField Password;
        [SerializeField] private InputField RepeatPassword;
        [SerializeField] private InputField Email;

        [Header("Toggle Active State")]
        [SerializeField] private Button RegisterButton;

        [SerializeField] private GameObject RegistrationResponseButton;

        [Header("User Response")]
        [SerializeField] private GameObject MustMatchPreviousPassword;

        public void UserRegistration()
        {
            string userName = this.UserName.text;

            string password = this.Password.text;

            string email = this.Email.text;

            EventManager.StartListening<ERegistrationResponse>(this.TRIGGER_REGISTRATION_RESPONSE, RegistrationResponse);
            // The same user name value fills two arguments of the request.
            GS_Authentication.Register(TRIGGER_REGISTRATION_RESPONSE, userName, userName, password, email);
            UIController.SetLoadingScreenActive(true);
        }

        public void EnableRegisterButton()
        {
            // The email is not part of this condition.
            RegisterButton.interactable = UserName.text.Length > 0 && CheckValidPassword();
        }

        public void CheckValidEmail()
        {
            // Clearing the invalid text, rather than disabling the button, lets registration
            // continue with an empty email.
            if (!Utilities.IsValidEmail(Email.text))
            {
                Email.text = "";
            }
        }

        /*-------------------------------------------------------------------------------------*/

        private void RegistrationResponse(ERegistrationResponse response)
        {
            // The fields are read again at reply time, so edits made while waiting would be the
            // values saved.
            string userName = this.UserName.text;

            string password = this.Password.text;

            string email = this.Email.text;

            string text;

            switch (response)
            {
                // A taken email still counts as a registered account: the details are saved and a
                // green pop-up leads to Login.
                case ERegistrationResponse.EmailIsTaken:
                    DataController.SaveUserDetails(userName, userName, password, false, email);
                    text = "Registration successful, but the email is already taken.";
                    PopUpMessage.ActivatePopUp(
                        () => {
                            UIController.SetActivePanel(UI_Element.Login);
                        },
                        text, 1
                        );
                    break;

                case ERegistrationResponse.UserNameIsTaken:
                    text = "The user name is already taken!";
                    PopUpMessage.ActivatePopUp(
                        () => {
                            UIController.SetActivePanel(UI_Element.Register);
                        },
                        text, 2
                        );
                    break;

                case ERegistrationResponse.Success:
                    DataController.SaveUserDetails(userName, userName, password, false, email);
                    text = "Registration successful.";
                    // The email reminder is added only when an address was entered; for example,
                    // an empty field gives just "Registration successful.".
                    if (email.Length > 0)
                    {
                        text += " Please check your email.";
                    }
                    PopUpMessage.ActivatePopUp(
                        () => {
                            UIController.SetActivePanel(UI_Element.Login);
                        },
                        text, 1
                        );
                    break;

                case ERegistrationResponse.Error:
                    text = "ERROR: Registration Response";
                    PopUpMessage.ActivatePopUp(
                        () => {
                            UIController.SetActivePanel(UI_Element.Register);
                        },
                        text, 2
                        );
                    break;
            }

            // These steps run after every case, once the pop-up is set up.
            UIController.Instance.LoadingCircle.SetActive(false);
            RegistrationResponseButton.SetActive(true);
            EventManager.StopListening<ERegistrationResponse>(this.TRIGGER_REGISTRATION_RESPONSE, RegistrationResponse);
        }

        private bool CheckValidPassword()
        {
            // For example, "abc" and "abd" give false, and two empty fields also give false.
            bool isValidPassword = Password.text == RepeatPassword.text && Password.text.Length > 0;
            // The mismatch hint changes only once both fields hold text, so it stays as it was
            // while the repeat field is still empty.
            if (Password.text.Length > 0 && RepeatPassword.text.Length > 0)
            {
                MustMatchPreviousPassword.SetActive(!isValidPassword);
            }

            return isValidPassword;
        }
    }

}
