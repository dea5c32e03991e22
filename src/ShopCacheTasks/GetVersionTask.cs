using ShopCacheIO;
using System;
using System.IO;
using UnityEngine;

namespace ShopCacheTasks {
    /// <summary>
    /// <para>
    /// A <see cref="YieldableAsyncTask"/> capable of extracting the current
    /// <see cref="ShopCache"/> version.
    /// </para>
    /// </summary>
    public sealed class GetVersionTask : YieldableAsyncTask {
        /// <summary>
        /// Valid only after the task has completed without throwing.
        /// </summary>
        public uint version;
        private readonly MemoryStream buffer;

        public GetVersionTask(MemoryStream bufferToUse) {
            this.buffer = bufferToUse;
        }

        public GetVersionTask Execute() {
            ExecuteTask();
            return this; // Allows coroutine method of 'null' due to already having been called. (This instance is now yieldable).
        }

        public override void RunTask() {
            try {
                // Reading version.
                using (FileStream source = new FileStream(ShopCache.FilePath, FileMode.Open, FileAccess.Read, FileShare.None, 1024, false)) {
                    version = ShopCacheIO.Read.GetVersion(source, buffer);
                }
            }
            catch (Exception e) {
                Debug.LogException(e);
                throw;
            }
        }
    }
}
