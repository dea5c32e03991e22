/*
 * Keeps one UserDetails record as JSON under a single PlayerPrefs key. Each setter reads the
 * current record through the UserDetails getter, changes only its own fields and writes the whole
 * record back, so fields it does not set keep their saved values. Each write is followed by
 * PlayerPrefs.Save.
 */
using UnityEngine;

namespace GameSparksModules
{
    /// <summary>
    /// Keeps the user's details, the remember-me choice and the password on the device (PlayerPrefs).
    /// </summary>
    public static class DataController
    {
        private const string USER_DETAILS_KEY = "GameSparksModules.UserDetails";

        /// <summary>
        /// A fresh copy of the saved details; empty details when nothing is saved yet.
        /// </summary>
        public static UserDetails UserDetails
        {
            get
            {
                string json = PlayerPrefs.GetString(USER_DETAILS_KEY, "");
                // An empty string means nothing has been saved yet, so parsing is skipped and the
                // null becomes a default record on the next line.
                UserDetails userDetails = json.Length > 0 ? JsonUtility.FromJson<UserDetails>(json) : null;
                return userDetails ?? new UserDetails();
            }
        }

        public static void SaveUserDetails(UserDetails userDetails)
        {
            PlayerPrefs.SetString(USER_DETAILS_KEY, JsonUtility.ToJson(userDetails));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// rememberAccount is not among these fields, so it keeps its saved value; a saved true
        /// stays true after a login overwrites the other five fields.
        /// </summary>
        public static void SaveUserDetails(string userName, string displayName, string password, bool isGuest, string email)
        {
            UserDetails userDetails = UserDetails;
            userDetails.userName = userName;
            userDetails.displayName = displayName;
            userDetails.password = password;
            userDetails.isGuest = isGuest;
            userDetails.email = email;
            SaveUserDetails(userDetails);
        }

        public static void SaveRememberAccount(bool rememberAccount)
        {
            UserDetails userDetails = UserDetails;
            userDetails.rememberAccount = rememberAccount;
            SaveUserDetails(userDetails);
        }

        /// <summary>
        /// Only password changes; userName, isGuest, rememberAccount and the other fields are
        /// written back as they were read.
        /// </summary>
        public static void SavePlayerPassword(string password)
        {
            UserDetails userDetails = UserDetails;
            userDetails.password = password;
            SaveUserDetails(userDetails);
        }
    }
}
