using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using JetBrains.Annotations;
using ShopCacheIO;
using ProtoBuf.Meta;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace ShopCacheTasks
{
	/// <summary>
	/// This task loads the locally cached shop data.
	/// </summary>
	public sealed class LoadTask : YieldableAsyncTask
	{
		/// <summary>
		/// Filled by RunTask from the deserialized container; stays null until a load has
		/// succeeded.
		/// </summary>
		public string realMoneySymbol;
		public ShopEntry[] entries;

		/// <summary>
		/// Shared scratch stream; Read.LoadEntries resizes it to the payload length, so it must not
		/// be used by another task at the same time.
		/// </summary>
		private readonly MemoryStream buffer;
		private readonly TypeModel serializer;

		public LoadTask(MemoryStream bufferToUse, TypeModel serializerToUse)
		{
			buffer = bufferToUse;
			serializer = serializerToUse;
		}

		public LoadTask Execute()
		{
			ExecuteTask();
			return this;
		}

		/// <summary>
		/// Opens the cache file with FileShare.None, so a concurrent WriteTask on the same file
		/// fails instead of interleaving. A missing or unreadable file is logged and rethrown to
		/// the task runner.
		/// </summary>
		public override void RunTask()
		{
			try
			{
				using (var sourceStream = new FileStream(ShopCache.FilePath, FileMode.Open, FileAccess.Read, FileShare.None, 1024, false))
				{
					// LoadEntries skips the 4-byte version header, so the version is expected to
					// be compared beforehand through Read.GetVersion.
					var container = Read.LoadEntries(sourceStream, buffer, serializer);

					entries = container.entries;
					realMoneySymbol = container.realMoneySymbol;
				}
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
				throw;
			}
		}
	}

	/// <summary>
	/// This task asynchronously writes/caches the shop entries.
	/// </summary>
	public sealed class WriteTask : YieldableAsyncTask
	{
		private readonly MemoryStream buffer;
		private readonly TypeModel serializer;

		// Thread sync variables.
		private uint version;
		private string realMoneySymbol;
		private ShopEntry[] entries;

		public WriteTask(MemoryStream bufferToUse, TypeModel serializerToUse)
		{
			buffer = bufferToUse;
			serializer = serializerToUse;
		}

		/// <summary>
		/// Arguments are copied to fields before ExecuteTask so RunTask can read them; the caller
		/// should not mutate the entries array until the task has finished.
		/// </summary>
		public WriteTask Execute(uint versionToWrite, string realMoneySymbolToWrite, ShopEntry[] entriesToWrite)
		{
			version = versionToWrite;
			realMoneySymbol = realMoneySymbolToWrite;
			entries = entriesToWrite;

			ExecuteTask();

			return this;
		}

		public override void RunTask()
		{
			try
			{
				// Recreate folder if previously deleted.
				Directory.CreateDirectory(ShopCache.PersistentPath);

				// FileMode.Create truncates any old cache, so a longer previous file leaves no
				// trailing bytes behind.
				using (var destinationStream = new FileStream(ShopCache.FilePath, FileMode.Create, FileAccess.Write, FileShare.None, 1024, false))
				{
					Write.WriteEntries(destinationStream, version, realMoneySymbol, entries, buffer, serializer);
				}
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
				throw;
			}
		}
	}
}

namespace ShopCacheIO
{
	/// <summary>
	/// Shop entries data container for binary serialization/deserialization of saved (cached) shop data.
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class ShopEntriesContainer
	{
		/// <summary>
		/// Array of shop entries.
		/// </summary>
		[ProtoBuf.ProtoMember(1, OverwriteList = true)]
		public ShopEntry[] entries;

		/// <summary>
		/// Real money symbol.
		/// </summary>
		[ProtoBuf.ProtoMember(2, IsRequired = true)]
		public string realMoneySymbol;
	}

	/// <summary>
	/// Static class to read binary serialized shop entries.
	/// </summary>
	public static class Read
	{
		/// <summary>
		/// Gets the currently entries cache version in the given source stream.
		/// </summary>
		/// <param name="source">Source that shop entries data is read from.</param>
		/// <param name="bufferToUse">Buffer to use for reading the version data.</param>
		/// <returns>Cache version.</returns>
		public static uint GetVersion([NotNull] Stream source, [NotNull] MemoryStream bufferToUse)
		{
			// File layout: 4-byte version (platform byte order from BitConverter) followed by the
			// protobuf payload.
			source.Position = 0;

			// The buffer's backing array must already hold at least 4 bytes. The return value of
			// Read is not checked, so a file shorter than 4 bytes yields whatever bytes were left
			// in the buffer.
			source.Read(bufferToUse.GetBuffer(), 0, 4);

			// The same byte order as NoAllocBitConverter in Write must be kept, or every cached
			// version will mismatch.
			return BitConverter.ToUInt32(bufferToUse.GetBuffer(), 0);
		}

		/// <summary>
		/// Loads all the cached shop entries in the given source stream.
		/// </summary>
		/// <param name="source">Source that shop entries data is read from.</param>
		/// <param name="bufferToUse">Buffer to use for reading shop entries.</param>
		/// <param name="serializerToUse">Serializer to use for reading shop entries.</param>
		/// <returns>Shop entries object if successful, otherwise null.</returns>
		public static ShopEntriesContainer LoadEntries([NotNull] Stream source, [NotNull] MemoryStream bufferToUse, [NotNull] TypeModel serializerToUse)
		{
			// Skip the cached version, we already compared it.
			source.Position = 4;

			// Read the rest of the byte[] data from the file with serialized data into the buffer.
			var bytesToReadCount = source.Length - source.Position;
			// SetLength grows the backing array when needed, so GetBuffer below is large enough
			// for the read.
			bufferToUse.SetLength(bytesToReadCount);
			// The cast to int limits the payload to 2 GB; a single Read call is relied on to fill
			// the whole range.
			source.Read(bufferToUse.GetBuffer(), 0, (int)bytesToReadCount);

			// Prepare buffer to deserialize its data.
			bufferToUse.Position = 0;

			// Returns null if the model produces a different type; callers dereference the result
			// directly.
			return serializerToUse.Deserialize(bufferToUse, null, typeof(ShopEntriesContainer)) as ShopEntriesContainer;
		}
	}

	/// <summary>
	/// Static class to write binary serialized shop entries.
	/// </summary>
	public static class Write
	{
		/// <summary>
		/// Serializes a shop entry to a destination target stream.
		/// </summary>
		/// <param name="destination">Destination to write shop entries to.</param>
		/// <param name="versionToWrite">Version number associated with shop entries so caches can be invalidated later automatically.</param>
		/// <param name="realMoneySymbolToWrite">String representation of the real money symbol.</param>
		/// <param name="entriesToWrite">Array of shop entries to write to destination.</param>
		/// <param name="bufferToUse">Buffer to use for writing shop entries.</param>
		/// <param name="serializerToUse">Serializer to use for writing shop entries.</param>
		public static void WriteEntries([NotNull] Stream destination, uint versionToWrite, [NotNull] string realMoneySymbolToWrite, [NotNull] ShopEntry[] entriesToWrite, [NotNull] MemoryStream bufferToUse, [NotNull] TypeModel serializerToUse)
		{
			// Starts at 0 so the version header always comes first, even if the stream had been
			// moved.
			destination.Position = 0;

			// Write the entries version.
			destination.Write(NoAllocBitConverter.GetBytes(versionToWrite), 0, 4);

			// Prepare buffer for serialization.
			bufferToUse.Position = 0;
			// Without truncating, bytes left from an earlier, longer serialization would be
			// written after the new payload.
			bufferToUse.SetLength(0);

			// Serialize the entries container into the buffer.
			ShopEntriesContainer.realMoneySymbol = realMoneySymbolToWrite;
			ShopEntriesContainer.entries = entriesToWrite;
			serializerToUse.Serialize(bufferToUse, ShopEntriesContainer);

			// Now write the serialized data (as one big byte[]) into the file.
			destination.Write(bufferToUse.GetBuffer(), 0, (int)bufferToUse.Length);
		}

		/// <summary>
		/// One shared container is reused to avoid allocations, which makes WriteEntries
		/// non-reentrant across threads.
		/// </summary>
		private static readonly ShopEntriesContainer ShopEntriesContainer = new ShopEntriesContainer();
	}
}
