using System;
using System.IO;
using LocalStorageTasks;
using LocalStorageUtilities;
using ProtoBuf.Meta;
using UnityEngine;

/// <summary>
/// The player profile's file in persistent storage. Each call queues its task on the game's async
/// task queue and returns it to be yielded on; all tasks share one lookup cache and serializer.
/// </summary>
public sealed class LocalStorage : IDisposable
{
    /// <summary>
    /// Set when a LocalStorage is made, on the main thread, because Unity's paths and the settings
    /// asset can't be read from the task queue's thread, where the tasks read these.
    /// </summary>
    public static string PersistentPath { get; private set; }
    public static string FilePath { get; private set; }
    public static string TemporaryPath { get; private set; }
    /// <summary>
    /// Where a save is written first, before it is copied over FilePath.
    /// </summary>
    public static string TmpFilePath { get; private set; }

    private LookupCache lookupCache = new LookupCache();
    private readonly TypeModel serializer = ProtobufPrecompiler.CreatePrecompiledSerializerOrGetDefault();

    private CreateNewStorageTask createNewStorageTask;
    private LoadEntriesTask loadEntriesTask;
    private SaveEntriesTask saveEntriesTask;

    public LocalStorage()
    {
        PersistentPath = Application.persistentDataPath;
        FilePath = Path.Combine(PersistentPath, GameSettings.LocalStorageFileName);
        TemporaryPath = Application.temporaryCachePath;
        TmpFilePath = Path.Combine(TemporaryPath, GameSettings.LocalStorageFileName);
    }

    public bool DoesStorageExist()
    {
        return File.Exists(FilePath);
    }

    /// <summary>
    /// Writes a new file holding every entry of the container.
    /// </summary>
    public CreateNewStorageTask CreateNewStorage(EntriesContainer entries)
    {
        if (NeedsNewTask(createNewStorageTask))
        {
            createNewStorageTask = new CreateNewStorageTask(lookupCache, serializer);
        }
        return createNewStorageTask.Execute(entries);
    }

    /// <summary>
    /// Reads the given entries; the task's GetLoadedEntries holds them once it is done.
    /// </summary>
    public LoadEntriesTask LoadEntries(Entries entries)
    {
        if (NeedsNewTask(loadEntriesTask))
        {
            loadEntriesTask = new LoadEntriesTask(lookupCache, serializer);
        }
        return loadEntriesTask.Execute(entries);
    }

    /// <summary>
    /// Writes the container's non-null entries and keeps the stored copy of the others.
    /// </summary>
    public CustomYieldInstruction SaveEntries(EntriesContainer entries)
    {
        if (NeedsNewTask(saveEntriesTask))
        {
            saveEntriesTask = new SaveEntriesTask(lookupCache, serializer);
        }
        return saveEntriesTask.Execute(entries);
    }

    /// <summary>
    /// A task is reused once it is done; one still queued or running gets a fresh one beside it,
    /// which the queue runs after it.
    /// </summary>
    private static bool NeedsNewTask(YieldableAsyncTask task)
    {
        return task == null || task.keepWaiting;
    }

    public void Dispose()
    {
        createNewStorageTask?.Dispose();
        loadEntriesTask?.Dispose();
        saveEntriesTask?.Dispose();
        createNewStorageTask = null;
        loadEntriesTask = null;
        saveEntriesTask = null;

        if (lookupCache != null)
        {
            lookupCache.Dispose();
            lookupCache = null;
        }
    }
}
