/// <summary>
/// A record of the player profile that is saved to local storage on its own and tracks unsaved changes.
/// </summary>
public interface IPlayerProfileData
{
    /// <summary>
    /// Restores the default values; onCreate leaves the record clean, otherwise it is marked dirty.
    /// </summary>
    void Reset(bool onCreate = false);
    bool Equals(IPlayerProfileData rhs);
    bool IsDirty();
}
