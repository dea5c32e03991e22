/*
 * Drives the login panel by starting a password, guest or Facebook sign-in through
 * GS_Authentication and showing the loading screen while it waits. Each entry point subscribes a
 * response handler to a named EventManager trigger before it sends the request. The handler then
 * either hides the loading screen or shows a red pop-up that leads back to the Login panel, and it
 * unsubscribes itself after that one reply. OnEnable fills the input fields from DataController's
 * stored details when remember-account was saved. The Facebook path first makes sure the SDK is
 * initialized, then asks for read permissions, and only then calls GameSparks.
 */
using GameSparks.Core;
using Facebook.Unity;
using GameSparks.Api.Requests;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameSparksModules
{
    public class Login : MonoBehaviour
    {

        [Header("Input Data")]
        [SerializeField] private InputField userName;
        [SerializeField] private InputField password;
        [SerializeField] private Toggle rememberAccount;

        [Header("User Data")]
        [SerializeField] private Image imageProfilePicture;
        private readonly string TRIGGER_LOGIN_RESPONSE = "loginResponse";
        private readonly string TRIGGER_GUEST_LOGIN_RESPONSE = "guestLoginResponse";
        public void UserLogin()
        {
            // The handler is attached before the request goes out, so it is already listening when
            // the trigger fires.
            EventManager.StartListening<bool>(this.TRIGGER_LOGIN_RESPONSE, LoginResponse);
            // A guest account signs in with the device's unique identifier as its user name
            // instead of the typed text.
            string _userName = DataController.UserDetails.isGuest ? SystemInfo.deviceUniqueIdentifier : userName.text;
            GS_Authentication.Login(TRIGGER_LOGIN_RESPONSE, _userName, password.text);
            UIController.SetLoadingScreenActive(true);
        }

        public void FacebookLogin()
        {
            Debug.Log("Connecting Facebook with GameSparks...");

            // FB.Init runs ConnectFacebookToGameSparks as its callback. If that callback still
            // finds the SDK uninitialized, it calls back into FacebookLogin, so the init attempt
            // repeats.
            if (!FB.IsInitialized)
            {
                Debug.Log("Initilizing Facebook...");
                FB.Init(ConnectFacebookToGameSparks);
            }
            else
            {
                FB.ActivateApp();
                ConnectFacebookToGameSparks();
            }
        }
        public void GoogleLogin()
        {
            Debug.Log("Google Login");
        }

        public void GuestLogin()
        {
            Debug.Log("Guest Login");
            EventManager.StartListening<bool, string>(this.TRIGGER_GUEST_LOGIN_RESPONSE, GuestLoginResponse);
            GS_Authentication.GuestLogin(this.TRIGGER_GUEST_LOGIN_RESPONSE);
            UIController.SetLoadingScreenActive(true);
        }


        public void RememberAccount()
        {
            DataController.SaveRememberAccount(rememberAccount.isOn);
        }

        /*-------------------------------------------------------------------------------------*/
        private void ConnectFacebookToGameSparks()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
                Debug.Log("Logging into Facebook...");
                var perms = new List<string>() { "public_profile", "email", "user_friends" };
                FB.LogInWithReadPermissions(perms, (result) =>
                {
                    // The login result is judged by FB.IsLoggedIn, so a cancelled or failed dialog
                    // ends in the warning branch.
                    if (FB.IsLoggedIn)
                    {
                        Debug.Log("Logged In, Connecting GS via FB...");
                        // Subscribing with the Sprite signature routes the reply to the overload
                        // that also sets the profile picture.
                        EventManager.StartListening<bool, Sprite>(TRIGGER_LOGIN_RESPONSE, LoginResponse);
                        GS_Authentication.FacebookLogin(TRIGGER_LOGIN_RESPONSE);
                    }
                    else
                    {
                        Debug.LogWarning("Facebook Login Failed: " + result.Error);
                    }
                });
            }
            else
            {
                FacebookLogin();
            }
        }

        private void LoginResponse(bool success)
        {
            ProcessLoginResponse(success);

            // The handler detaches after one reply, and the next UserLogin attaches it again.
            EventManager.StopListening<bool>(this.TRIGGER_LOGIN_RESPONSE, LoginResponse);
        }

        private void LoginResponse(bool success, Sprite profilePicture)
        {
            ProcessLoginResponse(success);
            // The sprite is assigned whether or not the login succeeded.
            imageProfilePicture.sprite = profilePicture;


            EventManager.StopListening<bool, Sprite>(this.TRIGGER_LOGIN_RESPONSE, LoginResponse);
        }

        /// <summary>
        /// On success the whole loading screen is hidden. On failure only the spinning circle is
        /// hidden, and a red pop-up (severity 2) appears whose button returns to the Login panel.
        /// </summary>
        private void ProcessLoginResponse(bool success)
        {
            if (success)
            {
                UIController.SetLoadingScreenActive(false);
            }
            else
            {
                UIController.Instance.LoadingCircle.SetActive(false);

                PopUpMessage.ActivatePopUp(
                    ()=>{
                        UIController.SetActivePanel(UI_Element.Login);
                    },
                    "The username or password you entered is incorrect.", 2
                    );
            }
        }

        /// <summary>
        /// displayName defaults to empty, and on success it is only logged.
        /// </summary>
        private void GuestLoginResponse(bool success, string displayName = "")
        {
            if (success)
            {
                Debug.Log(displayName);
                UIController.SetLoadingScreenActive(false);
            }
            else
            {
                UIController.Instance.LoadingCircle.SetActive(false);

                PopUpMessage.ActivatePopUp(
                    () => {
                        UIController.SetActivePanel(UI_Element.Login);
                    },
                    "The username or password you entered is incorrect.", 2
                    );

            }

            EventManager.StopListening<bool, string>(this.TRIGGER_GUEST_LOGIN_RESPONSE, GuestLoginResponse);
        }

        private void OnEnable()
        {
            UserDetails userDetails = DataController.UserDetails;
            // Nothing is prefilled when no details are stored or remember-account is off.
            if (userDetails != null && userDetails.rememberAccount)
            {
                userName.text = userDetails.isGuest ? SystemInfo.deviceUniqueIdentifier : userDetails.userName;
                // The stored password is copied back into the field as it was saved.
                password.text = userDetails.password;
                rememberAccount.isOn = true;
            }
        }
    }

}
