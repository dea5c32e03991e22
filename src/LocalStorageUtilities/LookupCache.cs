using JetBrains.Annotations;
using System;
using System.IO;

namespace LocalStorageUtilities {
    /// <summary>
    /// <para>
    /// A fundamental storage component which allows access
    /// toward the cached entry offsets and lengths and other information
    /// regarding the stored data, such as <see cref="LookupCache.UniqueGameDataEntryHeader"/>
    /// and the current active game data key.
    /// </para>
    /// </summary>
    public sealed class LookupCache : IDisposable {
        /// <summary>
        /// Written as the first byte of every saved file; the header layout that follows (offsets
        /// 1, 13, 25, 37, ending at 49) is tied to this version.
        /// </summary>
        public const byte FileVersion = 1;
        /// <summary>
        /// Describes the per-slot table at the start of the unique game data section: a count byte,
        /// then per slot an 8-byte offset relative to the section start and a 4-byte length.
        /// </summary>
        public struct UniqueGameDataEntryHeader {
            public byte uniqueGameDataCount;
            public long[] uniqueGameDataRelativeOffsets;
            public int[] uniqueGameDataLengths;
        }
        public long gameOptionsEntryOffset;
        public int gameOptionsEntryLength; // <- Stored as an Int32 for simplified access.
        public long authenticationDataEntryOffset;
        public int authenticationDataEntryLength; // <- Stored as an Int32 for simplified access.
        public long sharedGameDataEntryOffset;
        public int sharedGameDataEntryLength; // <- Stored as an Int32 for simplified access.
        public long uniqueGameDataEntryOffset;
        public int uniqueGameDataEntryLength; // <- Stored as an Int32 for simplified access.
        public UniqueGameDataEntryHeader uniqueGameDataEntryHeader;
        /// <summary>
        /// Used directly as an array index into the slot tables, so it must be below the slot count
        /// whenever unique game data is read; byte.MaxValue would index slot 255.
        /// </summary>
        public byte activeUniqueGameData = byte.MaxValue; // <- Contains 'byte.MaxValue' when invalid.
        /// <summary>
        /// Shared scratch buffer for header reads, entry reads, serialization and file copying, so
        /// only one task may use a cache at a time.
        /// </summary>
        public MemoryStream entryBuffer = new MemoryStream(512);

        public void Dispose() {
            // Disposing of entry buffer if not already disposed.
            if (entryBuffer != null) {
                entryBuffer.Dispose();
                entryBuffer = null;
            }
        }
    }
}
