namespace GameSparksModules
{
    /// <summary>
    /// The account panels UIController switches between; the value indexes UIController's panel list.
    /// </summary>
    public enum UI_Element
    {
        Login,
        PasswordReset,
        Register
    }
}
