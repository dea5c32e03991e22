/*
 * Builds one ChangeUserDetailsRequest, sets only the arguments that are non-empty, and sends it.
 * The reply triggers the caller's event with success and a message: empty on success, otherwise
 * the first matching error text.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;

namespace GameSparksModules
{
    /// <summary>
    /// Changes the signed-in player's account on GameSparks.
    /// </summary>
    public static class GS_UserDetails
    {
        /// <summary>
        /// Triggers (bool success, string message). Empty arguments are left unchanged; the current password is checked
        /// by the backend. The email goes as script data.
        /// </summary>
        public static void ChangeUserDetails(string eventName, string password, string displayName, string newPassword, string userName, string email, string language)
        {
            ChangeUserDetailsRequest request = new ChangeUserDetailsRequest();
            if (!string.IsNullOrEmpty(password)) request.SetOldPassword(password);
            if (!string.IsNullOrEmpty(displayName)) request.SetDisplayName(displayName);
            if (!string.IsNullOrEmpty(newPassword)) request.SetNewPassword(newPassword);
            if (!string.IsNullOrEmpty(userName)) request.SetUserName(userName);
            if (!string.IsNullOrEmpty(language)) request.SetLanguage(language);
            // The email is not a request field; it reaches the backend only as script data under
            // the key "email".
            if (!string.IsNullOrEmpty(email)) request.SetScriptData(new GSRequestData().AddString("email", email));

            // The message is built only when the response has errors, so a success always carries
            // an empty string.
            request.Send(response => EventManager.TriggerEvent(eventName, !response.HasErrors, response.HasErrors ? GetErrorMessage(response.Errors) : ""));
        }

        private static string GetErrorMessage(GSData errors)
        {
            // The checks run in a fixed order. Given both DETAILS=UNRECOGNISED and USERNAME=TAKEN,
            // the wrong-password text wins.
            if (errors.GetString("DETAILS") == "UNRECOGNISED") return "The password you entered is incorrect.";
            if (errors.GetString("USERNAME") == "TAKEN") return "The user name is already taken!";
            if (errors.GetString("EMAIL") == "TAKEN") return "The email is already taken.";
            if (errors.GetString("authentication") == "NOTAUTHORIZED") return "Please log in first.";
            // Any unrecognised error falls back to the raw JSON of the errors object.
            return "ERROR: " + errors.JSON;
        }
    }
}
