/*
 * Holds the lookup cache and type model that derived tasks pass to the storage read and write
 * routines when they run.
 */
using JetBrains.Annotations;
using LocalStorageUtilities;
using ProtoBuf.Meta;

namespace LocalStorageTasks {
    public abstract class LocalStorageTask : YieldableAsyncTask {
        protected TypeModel serializer;
        /// <summary>
        /// Stored by reference, so offsets a task records stay visible to the caller.
        /// </summary>
        protected LookupCache lookupCache;

        protected LocalStorageTask([NotNull] LookupCache lookupCache, [NotNull] TypeModel serializer) {
            this.serializer = serializer;
            this.lookupCache = lookupCache;
        }
    }
}
