using JetBrains.Annotations;
using LocalStorageUtilities;
using PlayerProfileData;
using ProtoBuf.Meta;
using System;
using System.IO;

namespace LocalStorageIO {
    public static class Write {
        #region SingleFileIO | High-Level | Save entries, save game options entry, save authentication data entry, save shared game data entry and save unique game data entry.
        /// <summary>
        /// Orchestrates the saving of entries within a specific stream to another stream
        /// with the necessary instructions.
        /// </summary>
        /// <param name="destination">File to save information to.</param>
        /// <param name="entriesToSave">Entries to save to target <paramref name="destination"/> stream.</param>
        /// <param name="existingStream">Stream to partially transfer entries from if needed.</param>
        /// <param name="lookupCacheToUpdate">Monitoring class that will be updated to conform to the save process.</param>
        /// <param name="serializerToUse">Type to use for serialization.</param>
        public static void SaveEntries([NotNull] Stream destination, EntriesContainer entriesToSave, [CanBeNull] Stream existingStream, [NotNull] LookupCache lookupCacheToUpdate, [NotNull] TypeModel serializerToUse) {
            // Reserving necessary space to store Header Entry.
            // Header entry will be encompassed by:
            // -> '_fileVersion': 1 Bytes.
            // -> Game Options: 8 Bytes + 4 Bytes.
            // -> Authentication Data: 8 Bytes + 4 Bytes.
            // -> Shared Game Data: 8 Bytes + 4 Bytes.
            // -> 'UniqueGameData' Intro: 8 Bytes + 4 Bytes.
            ReserveSpaceForHeaderEntries(destination);

            // Serializing IPlayerProfileData entries and transferring existing entries to complete the operation.
            // New entries must be saved in the following positions:
            // -> Game Options.
            // -> Authentication Data.
            // -> Shared Game Data.
            // -> Unique Game Data. (Intro and entries).

            if (entriesToSave.gameOptions != null) {
                // Runs before the unique data step, which takes the active slot from the cache;
                // this keeps the slot table in step with the options just written.
                SerializeAndWriteGameOptions(destination, entriesToSave.gameOptions, out lookupCacheToUpdate.gameOptionsEntryOffset, out lookupCacheToUpdate.gameOptionsEntryLength, out lookupCacheToUpdate.activeUniqueGameData, serializerToUse, lookupCacheToUpdate.entryBuffer);
            }
            else {
                TransferExistingGameOptions(existingStream, destination, out lookupCacheToUpdate.gameOptionsEntryOffset, out lookupCacheToUpdate.gameOptionsEntryLength, lookupCacheToUpdate.entryBuffer);
            }

            if (entriesToSave.authenticationData != null) {
                SerializeAndWriteAuthenticationData(destination, entriesToSave.authenticationData, out lookupCacheToUpdate.authenticationDataEntryOffset, out lookupCacheToUpdate.authenticationDataEntryLength, serializerToUse, lookupCacheToUpdate.entryBuffer);
            }
            else {
                TransferExistingAuthenticationData(existingStream, destination, out lookupCacheToUpdate.authenticationDataEntryOffset, out lookupCacheToUpdate.authenticationDataEntryLength, lookupCacheToUpdate.entryBuffer);
            }

            if (entriesToSave.sharedGameData != null) {
                SerializeAndWriteSharedGameData(destination, entriesToSave.sharedGameData, out lookupCacheToUpdate.sharedGameDataEntryOffset, out lookupCacheToUpdate.sharedGameDataEntryLength, serializerToUse, lookupCacheToUpdate.entryBuffer);
            }
            else {
                TransferExistingSharedGameData(existingStream, destination, out lookupCacheToUpdate.sharedGameDataEntryOffset, out lookupCacheToUpdate.sharedGameDataEntryLength, lookupCacheToUpdate.entryBuffer);
            }

            if (entriesToSave.uniqueGameData != null) {
                // When game options are null, the active slot is whatever the cache already held
                // from an earlier load or save.
                SerializeAndWriteUniqueGameData(destination, entriesToSave.uniqueGameData, out lookupCacheToUpdate.uniqueGameDataEntryOffset, out lookupCacheToUpdate.uniqueGameDataEntryLength, out lookupCacheToUpdate.uniqueGameDataEntryHeader, lookupCacheToUpdate.activeUniqueGameData, lookupCacheToUpdate.entryBuffer, serializerToUse, existingStream);
            }
            else {
                // The whole unique section, table and slots, is copied as one block; relative
                // offsets stay valid because they are measured from the section start.
                TransferExistingUniqueGameData(existingStream, destination, out lookupCacheToUpdate.uniqueGameDataEntryOffset, out lookupCacheToUpdate.uniqueGameDataEntryLength, lookupCacheToUpdate.entryBuffer);
            }

            // By now all data should have been saved. Storing Header Entries information in White Space.
            WriteHeaderEntriesInReservedSpace(destination, lookupCacheToUpdate);

            // After all is complete, planning on replacing existing storage for the new one.
            // Shortening new storage's stream by setting the its length directly.
            destination.SetLength(destination.Position);
        }
        #endregion

        #region ReserveSpaceForEntries
        /// <summary>
        /// Reserves space to write '_fileVersion', '_gameOptionsEntryOffset', '_gameOptionsEntryLength',
        /// '_authenticationDataEntryOffset', '_authenticationDataEntryLength', '_sharedGameDataEntryOffset',
        /// '_sharedGameDataEntryLength', '_uniqueGameDataEntryOffset' and '_uniqueGameDataEntryLength' and moving
        /// position to the first entry's offset (GameOptions).
        /// </summary>
        /// <param name="destination">Stream to reserve space in.</param>
        public static void ReserveSpaceForHeaderEntries(Stream destination) {
            // 1 version byte plus four 12-byte fields: 1 + 4 × 12 = 49.
            destination.Position = 49;
        }

        /// <summary>
        /// Reserves space to to store unique game data intro and all unique game data entries
        /// and moving the target stream to the begining of the first unique game data entry (starting at index 0).
        /// <para><paramref name="uniqueGameDataHeaderOffset"/> will be populated with the offset where unique game data intro
        /// begins within the stream.</para>
        /// </summary>
        /// <param name="destination">Stream to reserve space in.</param>
        /// <param name="uniqueGameDataCount">Amount of indexes to store.</param>
        /// <param name="uniqueGameDataHeaderOffset">Position where index intro begins.</param>
        public static void ReserveSpaceForUniqueGameDataHeader(Stream destination, byte uniqueGameDataCount, out long uniqueGameDataHeaderOffset) {
            // Calculating necessary space to store unique game data intro.
            int reservedSpaceForUniqueGameDataHeader = sizeof(byte) + sizeof(long) * uniqueGameDataCount + sizeof(int) * uniqueGameDataCount;

            // Storing position.
            uniqueGameDataHeaderOffset = destination.Position;

            // Seeking new position.
            destination.Position = uniqueGameDataHeaderOffset + reservedSpaceForUniqueGameDataHeader;
        }

        /// <summary>
        /// Writes the unique game data header entry in a previously reserved
        /// space and restores position to where it was before.
        /// </summary>
        /// <param name="destination">Stream to store information in.</param>
        /// <param name="uniqueGameDataHeaderOffset">Position where unique game data intro begins.</param>
        /// <param name="uniqueGameDataEntryHeader">Unique game data intro to write.</param>
        public static void WriteUniqueGameDataHeaderInReservedSpace(Stream destination, long uniqueGameDataHeaderOffset, LookupCache.UniqueGameDataEntryHeader uniqueGameDataEntryHeader) {
            // Storing current position.
            long currentPosition = destination.Position;

            // Seeking check position.
            destination.Position = uniqueGameDataHeaderOffset;

            // Writing unique game data intro header.
            destination.WriteByte(uniqueGameDataEntryHeader.uniqueGameDataCount);

            // Records are written back to back in the same 12-byte layout that
            // CacheUniqueGameDataEntryHeader reads.
            for (int i = 0; i < uniqueGameDataEntryHeader.uniqueGameDataCount; ++i) {
                // Only the first 8 and 4 bytes of the returned array are written, matching the
                // fixed sizes read back by ReadEntryOffset and ReadEntryLength.
                destination.Write(NoAllocBitConverter.GetBytes(uniqueGameDataEntryHeader.uniqueGameDataRelativeOffsets[i]), 0, sizeof(long));
                destination.Write(NoAllocBitConverter.GetBytes(uniqueGameDataEntryHeader.uniqueGameDataLengths[i]), 0, sizeof(int));
            }

            // Restoring current position.
            destination.Position = currentPosition;
        }

        /// <summary>
        /// Writes all data in header entry within a previously reserved space and restores position to where it was before.
        /// </summary>
        /// <param name="destination">Stream to store information in.</param>
        /// <param name="lookupCache">Cache containing header information to write.</param>
        public static void WriteHeaderEntriesInReservedSpace(Stream destination, LookupCache lookupCache) {
            // Storing current position.
            long currentPosition = destination.Position;

            // Seeking header position.
            destination.Position = 0;

            // '_fileVersion' is always one byte of length, store it directly instead.
            destination.WriteByte(LookupCache.FileVersion);

            // Seeking game options entry offset position.
            destination.Position = 1;

            // Writing game options entry offset.
            destination.Write(NoAllocBitConverter.GetBytes(lookupCache.gameOptionsEntryOffset), 0, sizeof(long));

            // Writing game options entry length.
            destination.Write(NoAllocBitConverter.GetBytes(lookupCache.gameOptionsEntryLength), 0, sizeof(int));

            // Seeking authentication data entry offset position.
            destination.Position = 13;

            // Writing authentication data entry offset.
            destination.Write(NoAllocBitConverter.GetBytes(lookupCache.authenticationDataEntryOffset), 0, sizeof(long));

            // Writing authentication data entry length.
            destination.Write(NoAllocBitConverter.GetBytes(lookupCache.authenticationDataEntryLength), 0, sizeof(int));

            // Seeking shared game data entry offset position.
            destination.Position = 25;

            // Writing shared game data entry offset.
            destination.Write(NoAllocBitConverter.GetBytes(lookupCache.sharedGameDataEntryOffset), 0, sizeof(long));

            // Writing shared game data entry length.
            destination.Write(NoAllocBitConverter.GetBytes(lookupCache.sharedGameDataEntryLength), 0, sizeof(int));

            // Seeking unique game data entry offset.
            destination.Position = 37;

            // Writing unique game data entry offset.
            destination.Write(NoAllocBitConverter.GetBytes(lookupCache.uniqueGameDataEntryOffset), 0, sizeof(long));

            // Writing unique game data entry length.
            destination.Write(NoAllocBitConverter.GetBytes(lookupCache.uniqueGameDataEntryLength), 0, sizeof(int));

            // Restoring current position.
            destination.Position = currentPosition;
        }
        #endregion

        #region SerializeAndWriteGameOptions
        /// <summary>
        /// Provides the necessary information to write the selected entry.
        /// Also records the active unique game data to insert in the unique game data entry header.
        /// </summary>
        /// <param name="destination">Stream to write entry to.</param>
        /// <param name="gameOptionsToSerialize">Entry to serialize and write.</param>
        /// <param name="writtenGameOptionsOffset">Output to populate with written offset.</param>
        /// <param name="writtenGameOptionsLength">Output to populate with written length.</param>
        /// <param name="activeUniqueGameData">Currently active unique game data.</param>
        /// <param name="serializerToUse">Type to use for serialization.</param>
        /// <param name="bufferToUse">Buffer to use for serialization. Must not have been disposed.</param>
        public static void SerializeAndWriteGameOptions(Stream destination, GameOptions gameOptionsToSerialize, out long writtenGameOptionsOffset, out int writtenGameOptionsLength, out byte activeUniqueGameData, TypeModel serializerToUse, MemoryStream bufferToUse) {
            // Recording active unique game data.
            activeUniqueGameData = gameOptionsToSerialize.uniqueGameDataSelection.ActiveUniqueGameData;

            // Serializing game options.
            SerializeEntry(bufferToUse, gameOptionsToSerialize, serializerToUse);

            // Saving offset position to later record, to fit data stored in header.
            // Also storing data with a 'MemoryStream' to obtain used length, since it's required to know that information beforehand.
            WriteEntry(destination, bufferToUse, out writtenGameOptionsOffset, out writtenGameOptionsLength);
        }

        /// <summary>
        /// Orchestrates the transference of game options entry from an existing stream
        /// to a destination stream while also informing about the newly copied entries' data.
        /// </summary>
        /// <param name="existingStream">Existing source which must contain entry information.</param>
        /// <param name="destination">Target destination where data will be copied to.</param>
        /// <param name="writtenGameOptionsOffset">Output to populate with written offset.</param>
        /// <param name="writtenGameOptionsLength">Output to populate with written length.</param>
        /// <param name="bufferToUse">Buffer to use for serialization. Must not have been disposed.</param>
        public static void TransferExistingGameOptions(Stream existingStream, Stream destination, out long writtenGameOptionsOffset, out int writtenGameOptionsLength, MemoryStream bufferToUse) {
            // Reads the existing file's own header, so section positions in the old and new files
            // can differ freely.
            long existingGameOptionsOffset;
            int existingGameOptionsLength;

            // Reading existing game options entry's offset and length.
            Read.ReadGameOptionsEntryFromHeader(existingStream, out existingGameOptionsOffset, out existingGameOptionsLength, bufferToUse);

            // Transfering existing entry to destination stream.
            TransferExistingEntry(existingStream, existingGameOptionsOffset, existingGameOptionsLength, destination, out writtenGameOptionsOffset, out writtenGameOptionsLength, bufferToUse);
        }
        #endregion

        #region SerializeAndWriteAuthenticationData
        /// <summary>
        /// Provides the necessary information to write the selected entry.
        /// </summary>
        /// <param name="destination">Stream to write entry to.</param>
        /// <param name="authenticationDataToSerialize">Entry to serialize and write.</param>
        /// <param name="writtenAuthenticationDataOffset">Output to populate with written offset.</param>
        /// <param name="writtenAuthenticationDataLength">Output to populate with written length.</param>
        /// <param name="serializerToUse">Type to use for serialization.</param>
        /// <param name="bufferToUse">Buffer to use for serialization. Must not have been disposed.</param>
        public static void SerializeAndWriteAuthenticationData(Stream destination, AuthenticationData authenticationDataToSerialize, out long writtenAuthenticationDataOffset, out int writtenAuthenticationDataLength, TypeModel serializerToUse, MemoryStream bufferToUse) {
            // Serializing authentication data.
            SerializeEntry(bufferToUse, authenticationDataToSerialize, serializerToUse);

            // Saving offset position to later record, to fit data stored in header.
            // Also storing data with a 'MemoryStream' to obtain used length, since it's required to know that information beforehand.
            WriteEntry(destination, bufferToUse, out writtenAuthenticationDataOffset, out writtenAuthenticationDataLength);
        }

        /// <summary>
        /// Orchestrates the transference of authentication data entry from an existing stream
        /// to a destination stream while also informing about the newly copied entries' data.
        /// </summary>
        /// <param name="existingStream">Existing source which must contain entry information.</param>
        /// <param name="destination">Target destination where data will be copied to.</param>
        /// <param name="writtenAuthenticationDataOffset">Output to populate with written offset.</param>
        /// <param name="writtenAuthenticationDataLength">Output to populate with written length.</param>
        /// <param name="bufferToUse">Buffer to use for serialization. Must not have been disposed.</param>
        public static void TransferExistingAuthenticationData(Stream existingStream, Stream destination, out long writtenAuthenticationDataOffset, out int writtenAuthenticationDataLength, MemoryStream bufferToUse) {
            long existingAuthenticationDataOffset;
            int existingAuthenticationDataLength;

            // Reading existing authentication data entry's offset and length.
            Read.ReadAuthenticationDataEntryFromHeader(existingStream, out existingAuthenticationDataOffset, out existingAuthenticationDataLength, bufferToUse);

            // Transfering existing entry to destination stream.
            TransferExistingEntry(existingStream, existingAuthenticationDataOffset, existingAuthenticationDataLength, destination, out writtenAuthenticationDataOffset, out writtenAuthenticationDataLength, bufferToUse);
        }
        #endregion

        #region SerializeAndWriteSharedGameData
        /// <summary>
        /// Provides the necessary information to write the selected entry.
        /// </summary>
        /// <param name="destination">Stream to write entry to.</param>
        /// <param name="sharedGameDataToSerialize">Entry to serialize and write.</param>
        /// <param name="writtenSharedGameDataOffset">Output to populate with written offset.</param>
        /// <param name="writtenSharedGameDataLength">Output to populate with written length.</param>
        /// <param name="serializerToUse">Type to use for serialization.</param>
        /// <param name="bufferToUse">Buffer to use for serialization. Must not have been disposed.</param>
        public static void SerializeAndWriteSharedGameData(Stream destination, SharedGameData sharedGameDataToSerialize, out long writtenSharedGameDataOffset, out int writtenSharedGameDataLength, TypeModel serializerToUse, MemoryStream bufferToUse) {
            // Serializing shared game data.
            SerializeEntry(bufferToUse, sharedGameDataToSerialize, serializerToUse);

            // Saving offset position to later record, to fit data stored in header.
            // Also storing data with a 'MemoryStream' to obtain used length, since it's required to know that information beforehand.
            WriteEntry(destination, bufferToUse, out writtenSharedGameDataOffset, out writtenSharedGameDataLength);
        }

        /// <summary>
        /// Orchestrates the transference of shared game data entry from an existing stream
        /// to a destination stream while also informing about the newly copied entries' data.
        /// </summary>
        /// <param name="existingStream">Existing source which must contain entry information.</param>
        /// <param name="destination">Target destination where data will be copied to.</param>
        /// <param name="writtenSharedGameDataOffset">Output to populate with written offset.</param>
        /// <param name="writtenSharedGameDataLength">Output to populate with written length.</param>
        /// <param name="bufferToUse">Buffer to use for serialization. Must not have been disposed.</param>
        public static void TransferExistingSharedGameData(Stream existingStream, Stream destination, out long writtenSharedGameDataOffset, out int writtenSharedGameDataLength, MemoryStream bufferToUse) {
            long existingSharedGameDataOffset;
            int existingSharedGameDataLength;

            // Reading existing shared game data entry's offset and length.
            Read.ReadSharedGameDataEntryFromHeader(existingStream, out existingSharedGameDataOffset, out existingSharedGameDataLength, bufferToUse);

            // Transfering existing entry to destination stream.
            TransferExistingEntry(existingStream, existingSharedGameDataOffset, existingSharedGameDataLength, destination, out writtenSharedGameDataOffset, out writtenSharedGameDataLength, bufferToUse);
        }
        #endregion

        #region SerializeAndWriteUniqueGameData
        /// <summary>
        /// Orchestrates the transference of unique game data entry and intro from an existing stream
        /// to a destination stream while also informing about the newly copied entries' data.
        /// </summary>
        /// <param name="destination">Target destination where data will be copied to.</param>
        /// <param name="uniqueGameDataToSerialize">Entry to serialize and write.</param>
        /// <param name="writtenUniqueGameDataOffset">Output to populate with intro written offset.</param>
        /// <param name="writtenUniqueGameDataLength">Output to populate with intro written length.</param>
        /// <param name="uniqueGameDataEntryHeaderToPopulate">Output to populate with written index information.</param>
        /// <param name="activeUniqueGameData">Currently active unique game data.</param>
        /// <param name="bufferToUse">Buffer to use for serialization. Must not have been disposed.</param>
        /// <param name="serializerToUse">Type to use for serialization.</param>
        /// <param name="existingStream">Existing source to read unique game data intro from. Can be <see langword="null"/> when overwriting file.</param>
        public static void SerializeAndWriteUniqueGameData(Stream destination, UniqueGameData uniqueGameDataToSerialize, out long writtenUniqueGameDataOffset, out int writtenUniqueGameDataLength, out LookupCache.UniqueGameDataEntryHeader uniqueGameDataEntryHeaderToPopulate, byte activeUniqueGameData, MemoryStream bufferToUse, TypeModel serializerToUse, [CanBeNull] Stream existingStream) {
            // With no existing stream, the empty header has a count of 0 and null arrays, so every
            // slot except the active one is left empty.
            long existingUniqueGameDataOffset = 0;
            LookupCache.UniqueGameDataEntryHeader existingUniqueGameDataEntryHeader = new LookupCache.UniqueGameDataEntryHeader();

            // If true, reading the existing unique game data intro to transfer its data.
            if (existingStream != null) {
                int existingUniqueGameDataLength;

                // Reading existing unique game data offset and length.
                Read.ReadUniqueGameDataEntryFromHeader(existingStream, out existingUniqueGameDataOffset, out existingUniqueGameDataLength, bufferToUse);

                // Caching existing unique game data entry header.
                Read.CacheUniqueGameDataEntryHeader(existingStream, existingUniqueGameDataOffset, out existingUniqueGameDataEntryHeader, bufferToUse);
            }

            // Creating new header with proper lenght of 'uniqueGameData' containers if 'existingStream' was '_uniqueGameDataCount'
            // exceeds the amount of unique game data entries stored on memory.
            uniqueGameDataEntryHeaderToPopulate = new LookupCache.UniqueGameDataEntryHeader {
                uniqueGameDataCount = Math.Max(existingUniqueGameDataEntryHeader.uniqueGameDataCount, (byte)(activeUniqueGameData + 1))
            };

            // Initializing containers with the updated unique game data count.
            uniqueGameDataEntryHeaderToPopulate.uniqueGameDataRelativeOffsets = new long[uniqueGameDataEntryHeaderToPopulate.uniqueGameDataCount];
            // Slots neither active nor copied keep offset 0 and length 0; readers can treat a zero
            // length as an empty slot.
            uniqueGameDataEntryHeaderToPopulate.uniqueGameDataLengths = new int[uniqueGameDataEntryHeaderToPopulate.uniqueGameDataCount];

            // Reserving enough space to store unique game data intro within 'destination' stream.
            ReserveSpaceForUniqueGameDataHeader(destination, uniqueGameDataEntryHeaderToPopulate.uniqueGameDataCount, out writtenUniqueGameDataOffset);

            // Slots are written in index order right after the reserved table, so each relative
            // offset is at least the table size.
            for (int i = 0; i < uniqueGameDataEntryHeaderToPopulate.uniqueGameDataCount; i++) {
                // Boolean to determine if save operation is executable when going through a new index.
                bool writeEntry = false;

                // Serializing entry only if it's the active one.
                if (i == activeUniqueGameData) {
                    SerializeEntry(bufferToUse, uniqueGameDataToSerialize, serializerToUse);
                    writeEntry = true;
                }
                // Else, transfering memory from 'existingStream' to 'destination' file.
                else if (i < existingUniqueGameDataEntryHeader.uniqueGameDataCount && existingUniqueGameDataEntryHeader.uniqueGameDataLengths != null && existingUniqueGameDataEntryHeader.uniqueGameDataLengths[i] > 0) {
                    // Reading entry and filling buffer.
                    Read.ReadEntry(existingStream, existingUniqueGameDataOffset + existingUniqueGameDataEntryHeader.uniqueGameDataRelativeOffsets[i], existingUniqueGameDataEntryHeader.uniqueGameDataLengths[i], bufferToUse);
                    writeEntry = true;
                }

                if (writeEntry) {
                    // Writing entry to 'destination' stream then recording offsets relative to the written index intro.
                    WriteEntry(destination, bufferToUse, out uniqueGameDataEntryHeaderToPopulate.uniqueGameDataRelativeOffsets[i], out uniqueGameDataEntryHeaderToPopulate.uniqueGameDataLengths[i]);
                    // Stored relative to the section start so the whole section can later be
                    // copied elsewhere without rewriting the table. For example written at 337
                    // with the section at 300 gives 37.
                    uniqueGameDataEntryHeaderToPopulate.uniqueGameDataRelativeOffsets[i] -= writtenUniqueGameDataOffset;
                }
            }

            // Knowing index intro's length by now, since related entries have already been serialized and saved in file within a reserved space.
            writtenUniqueGameDataLength = Convert.ToInt32(destination.Position - writtenUniqueGameDataOffset);

            // Once all index offsets and lengths are updated, need to seek back the intro position to write it
            // and restore original position.
            WriteUniqueGameDataHeaderInReservedSpace(destination, writtenUniqueGameDataOffset, uniqueGameDataEntryHeaderToPopulate);
        }

        /// <summary>
        /// Orchestrates the transference of unique game data entry from an existing stream
        /// to a destination stream while also informing about the newly copied entries' data.
        /// </summary>
        /// <param name="existingStream">Existing source which must contain entry information.</param>
        /// <param name="destination">Target destination where data will be copied to.</param>
        /// <param name="writtenUniqueGameDataOffset">Output to populate with written offset.</param>
        /// <param name="writtenUniqueGameDataLength">Output to populate with written length.</param>
        /// <param name="bufferToUse">Buffer to use for serialization. Must not have been disposed.</param>
        public static void TransferExistingUniqueGameData(Stream existingStream, Stream destination, out long writtenUniqueGameDataOffset, out int writtenUniqueGameDataLength, MemoryStream bufferToUse) {
            // Copied verbatim, keeping the stored slot table as it is.
            long existingUniqueGameDataOffset;
            int existingUniqueGameDataLength;

            // Reading existing unique game data offset and length.
            Read.ReadUniqueGameDataEntryFromHeader(existingStream, out existingUniqueGameDataOffset, out existingUniqueGameDataLength, bufferToUse);

            // Transfering existing entry to destination stream.
            TransferExistingEntry(existingStream, existingUniqueGameDataOffset, existingUniqueGameDataLength, destination, out writtenUniqueGameDataOffset, out writtenUniqueGameDataLength, bufferToUse);
        }
        #endregion

        #region SerializeEntry
        /// <summary>
        /// Converts entry from specified object to an <see cref="MemoryStream"/> by using a serializer.
        /// </summary>
        /// <typeparam name="T">Type to serialize.</typeparam>
        /// <param name="serializerToUse">Type to use for serialization.</param>
        /// <param name="entryToSerialize">Entry to serialize using the serializer above.</param>
        /// <param name="bufferToFill">Buffer to fill serialized data into. Can already contain data or be empty.</param>
        public static void SerializeEntry<T>(MemoryStream bufferToFill, T entryToSerialize, TypeModel serializerToUse) where T : IPlayerProfileData {
            // Preparing destination buffer.
            bufferToFill.Position = 0;
            // Clearing the length matters because a shorter entry would otherwise keep trailing
            // bytes from the previous use, and WriteEntry writes the full Length.
            bufferToFill.SetLength(0);

            // Serializing data with type 'T'.
            serializerToUse.Serialize(bufferToFill, entryToSerialize);
        }
        #endregion

        #region WriteEntry
        /// <summary>
        /// Writes buffer to destination stream while also providing the buffer's
        /// written offset and length.
        /// </summary>
        /// <param name="destination">Stream to write buffer in.</param>
        /// <param name="serializedEntry">Buffer to write into specified stream.</param>
        /// <param name="writtenEntryOffset">Output to populate with data.</param>
        /// <param name="writtenEntryLength">Output to populate with data.</param>
        public static void WriteEntry(Stream destination, MemoryStream serializedEntry, out long writtenEntryOffset, out int writtenEntryLength) {
            // Saving offset position to later transfer entry back to memory.
            writtenEntryOffset = destination.Position;

            // Storing data with a 'MemoryStream' to obtain used length, since it's required to know that information beforehand.
            writtenEntryLength = (int)serializedEntry.Length;

            // Writing entry into 'destination'.
            destination.Write(serializedEntry.GetBuffer(), 0, writtenEntryLength);
        }

        /// <summary>
        /// Reads and writes memory from existing source to destination stream.
        /// </summary>
        /// <param name="existingStream">Existing source which must contain entry to transfer.</param>
        /// <param name="existingEntryOffset">Offset from where to start reading from.</param>
        /// <param name="existingEntryLength">Amount of bytes to read from <paramref name="existingEntryOffset"/>position.</param>
        /// <param name="destination">Target where entry will be transferred to.</param>
        /// <param name="writtenEntryOffset">Output to populate with written offset.</param>
        /// <param name="writtenEntryLength">Output to populate with written length.</param>
        /// <param name="bufferToUse">Buffer to use as an intermediary for data flow. Can be empty.</param>
        public static void TransferExistingEntry(Stream existingStream, long existingEntryOffset, int existingEntryLength, Stream destination, out long writtenEntryOffset, out int writtenEntryLength, MemoryStream bufferToUse) {
            // Reading existing entry.
            Read.ReadEntry(existingStream, existingEntryOffset, existingEntryLength, bufferToUse);

            // Writing existing entry to new destination.
            WriteEntry(destination, bufferToUse, out writtenEntryOffset, out writtenEntryLength);
        }
        #endregion

        #region UtilitaryFunctions
        /// <summary>
        /// Replaces <paramref name="destination"/> stream with information from <paramref name="existingStream"/> stream.
        /// </summary>
        /// <param name="destination">Target destination to overwrite information within.</param>
        /// <param name="existingStream">Donor containing information to transfer from.</param>
        /// <param name="bufferToUse">Buffer to use as an intermediary for data flow. Can be empty.</param>
        /// <param name="bufferSize">Amount of data to transfer at a time.</param>
        public static void ReplaceStream(Stream destination, Stream existingStream, byte[] bufferToUse, int bufferSize) {
            // Seeking stream to overwrite to begining.
            destination.Position = 0;

            // Setting stream length to the amount of data to transfer from existing to stream.
            destination.SetLength(existingStream.Length);

            // Seeking stream to transfer data from to begining.
            existingStream.Position = 0;

            // Looping as long as there's data to transfer.
            int bytesLeft = (int)existingStream.Length;

            // Files of 2 GB or more do not fit the int count. Each chunk writes only the bytes
            // that Read actually returned.
            while (bytesLeft > 0) {
                // Storing minimum value between bytes left to read and buffer size.
                int finalSize = Math.Min(bytesLeft, bufferSize);

                // Transfering data from source to buffer.
                finalSize = existingStream.Read(bufferToUse, 0, finalSize);
                if (finalSize <= 0) {
                    break;
                }

                // Transfering data from buffer to destination.
                destination.Write(bufferToUse, 0, finalSize);

                // Subtracting final size from size left.
                bytesLeft -= finalSize;
            }
        }
        #endregion
    }
}
