using System;

namespace GameSparksModules
{
    /// <summary>
    /// The account this device signs in with, as DataController keeps it.
    /// </summary>
    [Serializable]
    public class UserDetails
    {
        public string userName = "";
        public string displayName = "";
        public string email = "";
        public string password = "";
        public bool isGuest;
        public bool rememberAccount;
    }
}
