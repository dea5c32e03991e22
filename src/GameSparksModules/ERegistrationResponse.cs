namespace GameSparksModules
{
    /// <summary>
    /// Outcome of GS_Authentication.Register. EmailIsTaken still registers the player, without the email.
    /// </summary>
    public enum ERegistrationResponse
    {
        Success,
        UserNameIsTaken,
        EmailIsTaken,
        Error
    }
}
