using System;
using PlayerProfileData;

namespace LocalStorageUtilities {
    /// <summary>
    /// The entries of the local storage file, one flag each, so several can be loaded at once.
    /// </summary>
    [Flags]
    public enum Entries {
        GameOptions = 1 << 0,
        AuthenticationData = 1 << 1,
        SharedGameData = 1 << 2,
        UniqueGameData = 1 << 3,
        All = GameOptions | AuthenticationData | SharedGameData | UniqueGameData
    }

    /// <summary>
    /// The profile records to save or the ones loaded; a null record is not saved (its stored copy is kept) or was not loaded.
    /// </summary>
    public sealed class EntriesContainer {
        public GameOptions gameOptions;
        public AuthenticationData authenticationData;
        public SharedGameData sharedGameData;
        public UniqueGameData uniqueGameData;
    }
}
