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
    /// A <see cref="YieldableAsyncTask"/> capable of saving an <see cref="EntriesContainer"/>
    /// while also populating the <see cref="LookupCache"/> with up-to-date
    /// information.
    /// </para>
    /// </summary>
    public sealed class SaveEntriesTask : LocalStorageTask {
        private EntriesContainer entriesToSave;

        public SaveEntriesTask([NotNull] LookupCache lookupCache, [NotNull] TypeModel serializer) : base(lookupCache, serializer) { }
        /// <summary>
        /// Null entries in the container are copied unchanged from the current file instead of
        /// being serialized again.
        /// </summary>
        public SaveEntriesTask Execute(EntriesContainer entries) {
            // Recording entries to use internally on 'RunTask()'.
            this.entriesToSave = entries;

            ExecuteTask();
            return this; // Allows coroutine method of 'null' due to already having been called. (This instance is now yieldable).
        }

        public override void RunTask() {
            try {
                // Creating temporary folder if not already created.
                Directory.CreateDirectory(LocalStorage.TemporaryPath);

                // Creating a temporary file, where the save process will take place.
                // When file is successfully saved, its contents are copied over the existing file.
                using (var destination = new FileStream(LocalStorage.TmpFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 1024, false))
                // Opening existing file to allow partial transfer of existing data.
                using (var existingStream = new FileStream(LocalStorage.FilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None, 1024, false)) {
                    // Saving entries, while also setting the length of the stream to the saved data and transferring skipped existing entries.
                    Write.SaveEntries(destination, entriesToSave, existingStream, lookupCache, serializer);
                    // Once it's done saving, overwriting existing file using temporary file by copying all data to the existing stream.
                    Write.ReplaceStream(existingStream, destination, lookupCache.entryBuffer.GetBuffer(), lookupCache.entryBuffer.Capacity);
                }
            }
            catch (Exception e) { Debug.LogException(e); throw; }
        }
    }
}
