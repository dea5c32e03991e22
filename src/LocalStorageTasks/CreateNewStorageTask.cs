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
    /// A <see cref="YieldableAsyncTask"/> capable of creating a new storage
    /// while also populating the <see cref="LookupCache"/> with up-to-date
    /// information.
    /// </para>
    /// </summary>
    public sealed class CreateNewStorageTask : LocalStorageTask {
        private EntriesContainer newEntries;

        public CreateNewStorageTask([NotNull] LookupCache lookupCache, [NotNull] TypeModel serializer) : base(lookupCache, serializer) { }
        /// <summary>
        /// Entries left null are not written, and with no existing file to copy them from, creating
        /// a storage needs every entry set.
        /// </summary>
        public CreateNewStorageTask Execute(EntriesContainer entries) {
            // Recording entries to use internally on 'RunTask()'.
            this.newEntries = entries;

            ExecuteTask();
            return this; // Allows coroutine method of 'null' due to already having been called. (This instance is now yieldable).
        }

        public override void RunTask() {
            try {
                // Creating persistent folder if not already created.
                Directory.CreateDirectory(LocalStorage.PersistentPath);

                //After creating file, saving entries.
                using (var destination = new FileStream(LocalStorage.FilePath, FileMode.Create, FileAccess.Write, FileShare.None, 1024, false)) {
                    // Passing no existing stream means any null entry has nothing to be copied
                    // from, and the slot table starts from an empty previous count.
                    Write.SaveEntries(destination, newEntries, null, lookupCache, serializer);
                }
            }
            catch (Exception e) { Debug.LogException(e); throw; }
        }
    }
}
