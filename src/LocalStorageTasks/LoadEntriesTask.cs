using JetBrains.Annotations;
using LocalStorageIO;
using LocalStorageUtilities;
using ProtoBuf.Meta;
using System;
using System.IO;
using UnityEngine;

namespace LocalStorageTasks {
    /// <summary>
    /// <para>
    /// A <see cref="YieldableAsyncTask"/> capable of loading an <see cref="EntriesContainer"/>
    /// while also populating the <see cref="LookupCache"/> with up-to-date
    /// information.
    /// </para>
    /// </summary>
    public sealed class LoadEntriesTask : LocalStorageTask {
        private Entries entriesToLoad;
        private EntriesContainer loadedEntries;

        public LoadEntriesTask([NotNull] LookupCache lookupCache, [NotNull] TypeModel serializer) : base(lookupCache, serializer) { }
        /// <summary>
        /// The active slot comes from game options, so loading unique game data without game
        /// options depends on the value left by an earlier load or save.
        /// </summary>
        public LoadEntriesTask Execute(Entries entries) {
            // Recording entries to use internally on 'RunTask()'.
            this.entriesToLoad = entries;

            ExecuteTask();
            return this; // Allows coroutine method of 'null' due to already having been called. (This instance is now yieldable).
        }

        public override void RunTask() {
            try {
                // Loading entries.
                using (var source = new FileStream(LocalStorage.FilePath, FileMode.Open, FileAccess.Read, FileShare.None, 1024, false)) {
                    // Overwrites the cache's offsets and lengths only for the requested entries;
                    // the rest keep their earlier values.
                    Read.LoadEntries(source, entriesToLoad, out loadedEntries, lookupCache, serializer);
                }
            }
            catch (Exception e) { Debug.LogException(e); throw; }
        }

        /// <summary>
        /// Returns null before the task has run, and holds only the entries that were requested.
        /// </summary>
        public EntriesContainer GetLoadedEntries() { return loadedEntries; } // <- Meant to be called once the task has completed successfully.
    }
}
