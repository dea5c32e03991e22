using JetBrains.Annotations;
using LocalStorageUtilities;
using PlayerProfileData;
using ProtoBuf.Meta;
using System;
using System.IO;

namespace LocalStorageIO {
    public static class Read {
        #region SingleFileIO | High-Level | Cache header entries, read game options entry, read authentication data entry, read shared game entry and read unique game data entry.
        /// <summary>
        /// Orchestrates the loading of entries from a source file to specific
        /// outputs with the necessary instructions.
        /// </summary>
        /// <param name="source">Source file to extract information from.</param>
        /// <param name="entriesToLoad">Entries to cache, load from the <paramref name="source"/> file and populate internally.</param>
        /// <param name="entriesToPopulate">Output to populate with the loaded entries. Parameter can safely contain an output already allocated.</param>
        /// <param name="lookupCacheToUpdate">Monitoring class that will be updated to conform to the cache process.</param>
        /// <param name="serializerToUse">Type to use for deserialization.</param>
        public static void LoadEntries([NotNull] Stream source, Entries entriesToLoad, out EntriesContainer entriesToPopulate, [NotNull] LookupCache lookupCacheToUpdate, [NotNull] TypeModel serializerToUse) {
            // Initializing entries container since every option is expected to be re-populated entirely.
            entriesToPopulate = new EntriesContainer();

            // Caching header entries as needed.
            CacheHeaderEntries(source, entriesToLoad, lookupCacheToUpdate);

            // Loading intricate entries using information from the header.
            if ((entriesToLoad & Entries.GameOptions) != 0) {
                // Besides the options, this refreshes the active slot index, which the unique game
                // data step below uses as its array index.
                ReadAndDeserializeGameOptions(source, lookupCacheToUpdate.gameOptionsEntryOffset, lookupCacheToUpdate.gameOptionsEntryLength, out entriesToPopulate.gameOptions, out lookupCacheToUpdate.activeUniqueGameData, serializerToUse, lookupCacheToUpdate.entryBuffer);
            }

            if ((entriesToLoad & Entries.AuthenticationData) != 0) {
                ReadAndDeserializeAuthenticationData(source, lookupCacheToUpdate.authenticationDataEntryOffset, lookupCacheToUpdate.authenticationDataEntryLength, out entriesToPopulate.authenticationData, serializerToUse, lookupCacheToUpdate.entryBuffer);
            }

            if ((entriesToLoad & Entries.SharedGameData) != 0) {
                ReadAndDeserializeSharedGameData(source, lookupCacheToUpdate.sharedGameDataEntryOffset, lookupCacheToUpdate.sharedGameDataEntryLength, out entriesToPopulate.sharedGameData, serializerToUse, lookupCacheToUpdate.entryBuffer);
            }

            // The header position is read first and then the slot table at that position, because
            // each slot's place is stored relative to the section start.
            if ((entriesToLoad & Entries.UniqueGameData) != 0) {
                // '_uniqueGameDataEntryHeader' must be cached due to each entry being variable dependent.
                CacheUniqueGameDataEntryHeader(source, lookupCacheToUpdate.uniqueGameDataEntryOffset, out lookupCacheToUpdate.uniqueGameDataEntryHeader, lookupCacheToUpdate.entryBuffer);

                // The only entry to be read and deserialized is the one currently active, as indicated by '_activeUniqueGameData'.
                ReadAndDeserializeUniqueGameData(source, lookupCacheToUpdate.uniqueGameDataEntryOffset + lookupCacheToUpdate.uniqueGameDataEntryHeader.uniqueGameDataRelativeOffsets[lookupCacheToUpdate.activeUniqueGameData], lookupCacheToUpdate.uniqueGameDataEntryHeader.uniqueGameDataLengths[lookupCacheToUpdate.activeUniqueGameData], out entriesToPopulate.uniqueGameData, serializerToUse, lookupCacheToUpdate.entryBuffer);
            }
        }
        #endregion

        #region ReadHeaderData
        /// <summary>
        /// Orchestrates the caching of header entries from a source file to a target cache.
        /// </summary>
        /// <param name="stream">Source file to extract information from.</param>
        /// <param name="entriesToCache">Entries to cache from the <paramref name="stream"/> file.</param>
        /// <param name="lookupCacheToPopulate">Cache to populate with the extracted information.</param>
        public static void CacheHeaderEntries(Stream stream, Entries entriesToCache, LookupCache lookupCacheToPopulate) {
            if ((entriesToCache & Entries.GameOptions) != 0) {
                ReadGameOptionsEntryFromHeader(stream, out lookupCacheToPopulate.gameOptionsEntryOffset, out lookupCacheToPopulate.gameOptionsEntryLength, lookupCacheToPopulate.entryBuffer);
            }

            if ((entriesToCache & Entries.AuthenticationData) != 0) {
                ReadAuthenticationDataEntryFromHeader(stream, out lookupCacheToPopulate.authenticationDataEntryOffset, out lookupCacheToPopulate.authenticationDataEntryLength, lookupCacheToPopulate.entryBuffer);
            }

            if ((entriesToCache & Entries.SharedGameData) != 0) {
                ReadSharedGameDataEntryFromHeader(stream, out lookupCacheToPopulate.sharedGameDataEntryOffset, out lookupCacheToPopulate.sharedGameDataEntryLength, lookupCacheToPopulate.entryBuffer);
            }

            if ((entriesToCache & Entries.UniqueGameData) != 0) {
                ReadUniqueGameDataEntryFromHeader(stream, out lookupCacheToPopulate.uniqueGameDataEntryOffset, out lookupCacheToPopulate.uniqueGameDataEntryLength, lookupCacheToPopulate.entryBuffer);
            }
        }

        /// <summary>
        /// Reads the according entry from target stream.
        /// </summary>
        /// <param name="source">Stream to read entry from.</param>
        /// <param name="fileVersion">Output to populate with the extracted information.</param>
        public static void ReadFileVersionEntryFromHeader(Stream source, out byte fileVersion) {
            // The version byte always comes first in the file, regardless of the current stream
            // position.
            source.Position = 0;
            fileVersion = (byte)source.ReadByte();
        }

        /// <summary>
        /// Reads the according entry from target stream.
        /// </summary>
        /// <param name="source">Stream to read entry from.</param>
        /// <param name="gameOptionsEntryOffset">Output to populate with the extracted information.</param>
        /// <param name="gameOptionsEntryLength">Output to populate with the extracted information.</param>
        /// <param name="bufferToUse">Buffer to use for conversion. Must not have been disposed.</param>
        public static void ReadGameOptionsEntryFromHeader(Stream source, out long gameOptionsEntryOffset, out int gameOptionsEntryLength, MemoryStream bufferToUse) {
            // Header field for game options starts at byte 1, right after the version byte: 8
            // bytes of offset, then 4 of length.
            gameOptionsEntryOffset = ReadEntryOffset(source, 1, bufferToUse);
            gameOptionsEntryLength = ReadEntryLength(source, 1, bufferToUse);
        }

        /// <summary>
        /// Reads the according entry from target stream.
        /// </summary>
        /// <param name="source">Stream to read entry from.</param>
        /// <param name="authenticationDataEntryOffset">Output to populate with the extracted information.</param>
        /// <param name="authenticationDataEntryLength">Output to populate with the extracted information.</param>
        /// <param name="bufferToUse">Buffer to use for conversion. Must not have been disposed.</param>
        public static void ReadAuthenticationDataEntryFromHeader(Stream source, out long authenticationDataEntryOffset, out int authenticationDataEntryLength, MemoryStream bufferToUse) {
            // Second header field: 1 + 12 = 13.
            authenticationDataEntryOffset = ReadEntryOffset(source, 13, bufferToUse);
            authenticationDataEntryLength = ReadEntryLength(source, 13, bufferToUse);
        }

        /// <summary>
        /// Reads the according entry from target stream.
        /// </summary>
        /// <param name="source">Stream to read entry from.</param>
        /// <param name="sharedGameDataEntryOffset">Output to populate with the extracted information.</param>
        /// <param name="sharedGameDataEntryLength">Output to populate with the extracted information.</param>
        /// <param name="bufferToUse">Buffer to use for conversion. Must not have been disposed.</param>
        public static void ReadSharedGameDataEntryFromHeader(Stream source, out long sharedGameDataEntryOffset, out int sharedGameDataEntryLength, MemoryStream bufferToUse) {
            // Third header field: 13 + 12 = 25.
            sharedGameDataEntryOffset = ReadEntryOffset(source, 25, bufferToUse);
            sharedGameDataEntryLength = ReadEntryLength(source, 25, bufferToUse);
        }

        /// <summary>
        /// Reads the according entry from target stream.
        /// </summary>
        /// <param name="source">Stream to read entry from.</param>
        /// <param name="uniqueGameDataEntryOffset">Output to populate with the extracted information.</param>
        /// <param name="uniqueGameDataEntryLength">Output to populate with the extracted information.</param>
        /// <param name="bufferToUse">Buffer to use for conversion. Must not have been disposed.</param>
        public static void ReadUniqueGameDataEntryFromHeader(Stream source, out long uniqueGameDataEntryOffset, out int uniqueGameDataEntryLength, MemoryStream bufferToUse) {
            // Fourth header field: 25 + 12 = 37; it ends at 49, where the first entry begins.
            uniqueGameDataEntryOffset = ReadEntryOffset(source, 37, bufferToUse);
            uniqueGameDataEntryLength = ReadEntryLength(source, 37, bufferToUse);
        }
        #endregion

        #region ReadAndDeserializeEntries
        /// <summary>
        /// Orchestrates the reading and deserialization of an entry
        /// from a source file to a specific output.
        /// </summary>
        /// <param name="source">Source file to extract information from.</param>
        /// <param name="gameOptionsOffset">Offset to read entry from.</param>
        /// <param name="gameOptionsLength">Amount of bytes to read from <paramref name="gameOptionsOffset"/>.</param>
        /// <param name="gameOptionsToPopulate">Output to populate with the loaded entry.</param>
        /// <param name="activeUniqueGameData">Output to record active unique game data.</param>
        /// <param name="serializerToUse">Type to use for deserialization.</param>
        /// <param name="bufferToUse">Buffer to use for conversion. Must not have been disposed.</param>
        public static void ReadAndDeserializeGameOptions(Stream source, long gameOptionsOffset, int gameOptionsLength, out GameOptions gameOptionsToPopulate, out byte activeUniqueGameData, TypeModel serializerToUse, MemoryStream bufferToUse) {
            // Reading entry.
            ReadEntry(source, gameOptionsOffset, gameOptionsLength, bufferToUse);

            // Deserializing entry.
            DeserializeEntry(bufferToUse, out gameOptionsToPopulate, serializerToUse);

            // The active slot is stored inside game options rather than in the header, so it is
            // only known after this entry is deserialized.
            activeUniqueGameData = gameOptionsToPopulate.uniqueGameDataSelection.ActiveUniqueGameData;
        }

        /// <summary>
        /// Orchestrates the reading and deserialization of an entry
        /// from a source file to a specific output.
        /// </summary>
        /// <param name="source">Source file to extract information from.</param>
        /// <param name="authenticationDataOffset">Offset to read entry from.</param>
        /// <param name="authenticationDataLength">Amount of bytes to read from <paramref name="authenticationDataOffset"/>.</param>
        /// <param name="authenticationDataToPopulate">Output to populate with the loaded entry.</param>
        /// <param name="serializerToUse">Type to use for deserialization.</param>
        /// <param name="bufferToUse">Buffer to use for conversion. Must not have been disposed.</param>
        public static void ReadAndDeserializeAuthenticationData(Stream source, long authenticationDataOffset, int authenticationDataLength, out AuthenticationData authenticationDataToPopulate, TypeModel serializerToUse, MemoryStream bufferToUse) {
            // Reading entry.
            ReadEntry(source, authenticationDataOffset, authenticationDataLength, bufferToUse);

            // Deserializing entry.
            DeserializeEntry(bufferToUse, out authenticationDataToPopulate, serializerToUse);
        }

        /// <summary>
        /// Orchestrates the reading and deserialization of an entry
        /// from a source file to a specific output.
        /// </summary>
        /// <param name="source">Source file to extract information from.</param>
        /// <param name="sharedGameDataOffset">Offset to read entry from.</param>
        /// <param name="sharedGameDataLength">Amount of bytes to read from <paramref name="sharedGameDataOffset"/>.</param>
        /// <param name="sharedGameDataToPopulate">Output to populate with the loaded entry.</param>
        /// <param name="serializerToUse">Type to use for deserialization.</param>
        /// <param name="bufferToUse">Buffer to use for conversion. Must not have been disposed.</param>
        public static void ReadAndDeserializeSharedGameData(Stream source, long sharedGameDataOffset, int sharedGameDataLength, out SharedGameData sharedGameDataToPopulate, TypeModel serializerToUse, MemoryStream bufferToUse) {
            // Reading entry.
            ReadEntry(source, sharedGameDataOffset, sharedGameDataLength, bufferToUse);

            // Deserializing entry.
            DeserializeEntry(bufferToUse, out sharedGameDataToPopulate, serializerToUse);
        }

        /// <summary>
        /// Reads according entry from source file and caches to target cache.
        /// </summary>
        /// <param name="source">Source file to extract information from.</param>
        /// <param name="uniqueGameDataEntryOffset">Offset to read entry from.</param>
        /// <param name="uniqueGameDataEntryHeader">Cache to populate with the extracted information.</param>
        /// <param name="bufferToUse">Buffer to use for conversion. Must not have been disposed.</param>
        public static void CacheUniqueGameDataEntryHeader(Stream source, long uniqueGameDataEntryOffset, out LookupCache.UniqueGameDataEntryHeader uniqueGameDataEntryHeader, MemoryStream bufferToUse) {
            // Jumping to start of entry.
            source.Position = uniqueGameDataEntryOffset;

            // Reading first byte which will inform length of arrays.
            int uniqueGameDataCount = source.ReadByte();

            // Initializing UniqueGameDataHeader type with information about it's array lengths.
            uniqueGameDataEntryHeader = new LookupCache.UniqueGameDataEntryHeader() {
                uniqueGameDataCount = (byte)uniqueGameDataCount,
                uniqueGameDataRelativeOffsets = new long[uniqueGameDataCount],
                uniqueGameDataLengths = new int[uniqueGameDataCount]
            };

            // Reading each offset and length while also filling its array until reaching '_uniqueGameDataCount' length of each array.
            for (int i = 0; i < uniqueGameDataCount; i++) {
                // Each table record is 12 bytes and the helpers seek by absolute position, so the
                // start of each record is captured before reading. Offset is read at start, length
                // at start + 8, leaving the stream at the next record.
                long sourcePositionAtStart = source.Position;

                // Reading index offset.
                uniqueGameDataEntryHeader.uniqueGameDataRelativeOffsets[i] = ReadEntryOffset(source, sourcePositionAtStart, bufferToUse);

                // Reading index length.
                uniqueGameDataEntryHeader.uniqueGameDataLengths[i] = ReadEntryLength(source, sourcePositionAtStart, bufferToUse);
            }
        }

        /// <summary>
        /// Orchestrates the reading and deserialization of an entry
        /// from a source file to a specific output.
        /// </summary>
        /// <param name="source">Source file to extract information from.</param>
        /// <param name="uniqueGameDataOffset">Offset to read entry from.</param>
        /// <param name="uniqueGameDataLength">Amount of bytes to read from <paramref name="uniqueGameDataOffset"/>.</param>
        /// <param name="uniqueGameDataToPopulate">Output to populate with the loaded entry.</param>
        /// <param name="serializerToUse">Type to use for deserialization.</param>
        /// <param name="bufferToUse">Buffer to use for conversion. Must not have been disposed.</param>
        public static void ReadAndDeserializeUniqueGameData(Stream source, long uniqueGameDataOffset, int uniqueGameDataLength, out UniqueGameData uniqueGameDataToPopulate, TypeModel serializerToUse, MemoryStream bufferToUse) {
            // Reading entry.
            ReadEntry(source, uniqueGameDataOffset, uniqueGameDataLength, bufferToUse);

            // Deserializing entry.
            DeserializeEntry(bufferToUse, out uniqueGameDataToPopulate, serializerToUse);
        }
        #endregion

        #region ReadEntry
        /// <summary>
        /// Reads and converts according entry from source to a <see langword="long"/>.
        /// </summary>
        /// <param name="source">Source file to read entry from.</param>
        /// <param name="entryOffset">Offset to start reading from.</param>
        /// <param name="bufferToUse">Buffer to use for conversion. Must not have been disposed.</param>
        /// <returns>Entry's offset within the <paramref name="source"/> file.</returns>
        public static long ReadEntryOffset(Stream source, long entryOffset, MemoryStream bufferToUse) {
            // Preparing destination buffer.
            // No need to clear due to always having the same length.

            // Seeking position.
            source.Position = entryOffset;

            // Reading first 8 bytes.
            source.Read(bufferToUse.GetBuffer(), 0, 8);

            // Returning converted information.
            return BitConverter.ToInt64(bufferToUse.GetBuffer(), 0);
        }

        /// <summary>
        /// Reads and converts according entry from source to an <see langword="int"/>.
        /// </summary>
        /// <param name="source">Source file to read entry from.</param>
        /// <param name="entryOffset">Offset to start reading from.</param>
        /// <param name="bufferToUse">Buffer to use for conversion. Must not have been disposed.</param>
        /// <returns>Entry's length within the <paramref name="source"/> file.</returns>
        public static int ReadEntryLength(Stream source, long entryOffset, MemoryStream bufferToUse) {
            // Preparing destination buffer.
            // No need to clear due to always having the same length.

            // Seeking position.
            source.Position = entryOffset + 8;

            // Reading next 4 bytes.
            source.Read(bufferToUse.GetBuffer(), 0, 4);

            // Returning converted information.
            return BitConverter.ToInt32(bufferToUse.GetBuffer(), 0);
        }

        /// <summary>
        /// Reads entry and fills buffer.
        /// </summary>
        /// <param name="source">Source file to read entry from.</param>
        /// <param name="entryOffset">Offset to start reading from.</param>
        /// <param name="entryLength">Amount of bytes to read from <paramref name="entryOffset"/>.</param>
        /// <param name="bufferToFill">Buffer to read entry to. Can already contain data or be empty.</param>
        public static void ReadEntry(Stream source, long entryOffset, int entryLength, MemoryStream bufferToFill) {
            // Preparing destination buffer.
            bufferToFill.SetLength(entryLength);

            // Seeking position.
            source.Position = entryOffset;

            // Reading into buffer, filling buffer to the brim.
            int totalRead = 0;
            while (totalRead < entryLength) {
                int read = source.Read(bufferToFill.GetBuffer(), totalRead, entryLength - totalRead);
                if (read <= 0) {
                    throw new EndOfStreamException();
                }
                totalRead += read;
            }
        }
        #endregion

        #region DeserializeEntry
        /// <summary>
        /// Converts entry from a stream to the specified object by using a serializer.
        /// </summary>
        /// <typeparam name="T">Targeted 'PlayerProfileData' type.</typeparam>
        /// <param name="serializedEntry">Serialized entry to deserialize into an object.</param>
        /// <param name="entryToPopulate">Output to populate with deserialized data of type 'T'.</param>
        /// <param name="serializerToUse">Type to use for deserialization.</param>
        public static void DeserializeEntry<T>(MemoryStream serializedEntry, out T entryToPopulate, TypeModel serializerToUse) where T : class, IPlayerProfileData {
            // Seeking position for deserializer.
            serializedEntry.Position = 0;

            // Deserializing game data from memory stream into output.
            entryToPopulate = serializerToUse.Deserialize(serializedEntry, null, typeof(T)) as T;
        }
        #endregion
    }
}
