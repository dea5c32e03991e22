using System;
using Facebook.Unity;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

namespace GameSparksModules
{
    /// <summary>
    /// Sends the account requests to GameSparks; each answer is passed on by triggering the event named by the caller.
    /// </summary>
    public static class GS_Authentication
    {
        private const string GUEST_DISPLAY_NAME = "Guest";

        /// <summary>Triggers (bool success). A successful login is kept as the device's account.</summary>
        public static void Login(string eventName, string userName, string password)
        {
            new AuthenticationRequest()
                .SetUserName(userName)
                .SetPassword(password)
                .Send(response =>
                {
                    bool success = !response.HasErrors;
                    if (success)
                    {
                        UserDetails saved = DataController.UserDetails;
                        bool sameAccount = string.Equals(saved.userName, userName, StringComparison.OrdinalIgnoreCase);
                        DataController.SaveUserDetails(userName, response.DisplayName, password, sameAccount && saved.isGuest, sameAccount ? saved.email : "");
                    }
                    EventManager.TriggerEvent(eventName, success);
                });
        }

        /// <summary>
        /// Triggers (bool success, string displayName). A guest is an account named after the device with a generated
        /// password: it is registered on the first guest login and signed in with the kept password afterwards.
        /// </summary>
        public static void GuestLogin(string eventName)
        {
            string deviceId = SystemInfo.deviceUniqueIdentifier;
            UserDetails saved = DataController.UserDetails;

            if (saved.isGuest && saved.userName == deviceId && !string.IsNullOrEmpty(saved.password))
            {
                new AuthenticationRequest()
                    .SetUserName(deviceId)
                    .SetPassword(saved.password)
                    .Send(response => GuestLoginResponse(eventName, response.HasErrors, response.DisplayName, deviceId, saved.password));
                return;
            }

            string password = Guid.NewGuid().ToString("N");
            new RegistrationRequest()
                .SetUserName(deviceId)
                .SetDisplayName(GUEST_DISPLAY_NAME)
                .SetPassword(password)
                .Send(response => GuestLoginResponse(eventName, response.HasErrors, response.DisplayName, deviceId, password));
        }

        /// <summary>Triggers (bool success, Sprite profilePicture); the Facebook sign-in gives no picture here, so it is null.</summary>
        public static void FacebookLogin(string eventName)
        {
            AccessToken accessToken = AccessToken.CurrentAccessToken;
            if (accessToken == null)
            {
                Debug.LogWarning("Facebook is not logged in.");
                EventManager.TriggerEvent<bool, Sprite>(eventName, false, null);
                return;
            }

            new FacebookConnectRequest()
                .SetAccessToken(accessToken.TokenString)
                .Send(response => EventManager.TriggerEvent<bool, Sprite>(eventName, !response.HasErrors, null));
        }

        /// <summary>Triggers (ERegistrationResponse). The email goes to the backend as script data.</summary>
        public static void Register(string eventName, string userName, string displayName, string password, string email)
        {
            RegistrationRequest request = new RegistrationRequest()
                .SetUserName(userName)
                .SetDisplayName(displayName)
                .SetPassword(password);

            if (!string.IsNullOrEmpty(email))
            {
                request.SetScriptData(new GSRequestData().AddString("email", email));
            }

            request.Send(response => EventManager.TriggerEvent(eventName, GetRegistrationResponse(response)));
        }

        /// <summary>Triggers (bool success): the backend sends a reset token to the account with this email.</summary>
        public static void PasswordRecoveryRequest(string eventName, string email)
        {
            new AuthenticationRequest()
                .SetUserName("")
                .SetPassword("")
                .SetScriptData(new GSRequestData()
                    .AddString("action", "passwordRecoveryRequest")
                    .AddString("email", email))
                .Send(response => EventManager.TriggerEvent(eventName, IsScriptComplete(response)));
        }

        /// <summary>Triggers (bool success): sets the new password of the account the token was sent to.</summary>
        public static void PasswordResetRequest(string eventName, string password, string token)
        {
            new AuthenticationRequest()
                .SetUserName("")
                .SetPassword("")
                .SetScriptData(new GSRequestData()
                    .AddString("action", "resetPassword")
                    .AddString("token", token)
                    .AddString("password", password))
                .Send(response => EventManager.TriggerEvent(eventName, IsScriptComplete(response)));
        }

        /*-------------------------------------------------------------------------------------*/

        private static void GuestLoginResponse(string eventName, bool hasErrors, string displayName, string deviceId, string password)
        {
            if (!hasErrors)
            {
                DataController.SaveUserDetails(deviceId, displayName, password, true, "");
            }
            EventManager.TriggerEvent(eventName, !hasErrors, hasErrors ? "" : displayName);
        }

        private static ERegistrationResponse GetRegistrationResponse(RegistrationResponse response)
        {
            if (!response.HasErrors)
            {
                return ERegistrationResponse.Success;
            }

            GSData errors = response.Errors;
            if (errors.GetString("USERNAME") == "TAKEN")
            {
                return ERegistrationResponse.UserNameIsTaken;
            }
            // The player is registered (and signed in) even when only the email is taken.
            if (errors.GetString("EMAIL") == "TAKEN" && errors.BaseData.Count == 1 && response.AuthToken != null)
            {
                return ERegistrationResponse.EmailIsTaken;
            }
            return ERegistrationResponse.Error;
        }

        private static bool IsScriptComplete(AuthenticationResponse response)
        {
            return !response.HasErrors && response.ScriptData != null && response.ScriptData.GetString("action") == "complete";
        }
    }
}
