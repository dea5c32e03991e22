/*
 * Runs YieldableAsyncTask work on one background thread that Awake starts. EnqueueTask marks a
 * task not done, adds it to a queue guarded by a Mutex, and signals an AutoResetEvent. ThreadMain
 * then wakes and drains the queue, running each task and marking it done, which ends any coroutine
 * yielding on that task. OnDestroy raises the stop flag and wakes the thread, so tasks still
 * queued get OnRunTaskAsyncAborted instead of RunTask. It waits up to three seconds for the thread
 * to end and then releases the handles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using JetBrains.Annotations;
using UnityEngine;

/// <summary>
/// Task queue that runs <see cref="YieldableAsyncTask"/> instances on a dedicated background thread.
/// </summary>
public sealed class AsyncTaskQueue : SimpleSingleton<AsyncTaskQueue>
{
    Mutex taskQueueMutex = new Mutex();
    Queue<YieldableAsyncTask> taskQueue = new Queue<YieldableAsyncTask>(8);

    AutoResetEvent pollThreadSignal = new AutoResetEvent(false);
    Thread thread;
    volatile bool threadShouldStop;

    readonly StringBuilder taskIsQueuedAssertMsgStringBuilder = new StringBuilder(128);


    const string TaskIsQueuedAssertMsg = " is already queued for async execution!";



    [ThreadSafe]
    public void EnqueueTask<T>([NotNull] T asyncTask) where T : YieldableAsyncTask
    {
        EnqueueTaskToExecute(asyncTask);
    }



    protected override void Awake()
    {
        thread = new Thread(ThreadMain) { Priority = System.Threading.ThreadPriority.Normal };
        thread.Start();
    }

    protected override void OnDestroy()
    {
        if (thread != null)
        {
            threadShouldStop = true;

            if (pollThreadSignal != null)
                pollThreadSignal.Set();

            thread.Join(3 * 1000);
            thread = null;
        }

        if (pollThreadSignal != null)
        {
            pollThreadSignal.Close();
            pollThreadSignal = null;
        }


        if (taskQueue != null)
        {
            taskQueue.Clear();
            taskQueue = null;
        }

        if (taskQueueMutex != null)
        {
            taskQueueMutex.Close();
            taskQueueMutex = null;
        }
    }




    /// <summary>
    /// Clears and reuses the one shared builder, so for a type named MyTask it returns "\"MyTask\"
    /// is already queued for async execution!" plus a newline.
    /// </summary>
    string GetTaskIsQueuedMsg<T>()
    {
        taskIsQueuedAssertMsgStringBuilder.Length = 0;

        taskIsQueuedAssertMsgStringBuilder.Append('\"');
        taskIsQueuedAssertMsgStringBuilder.Append(typeof(T).Name);
        taskIsQueuedAssertMsgStringBuilder.Append('\"');
        taskIsQueuedAssertMsgStringBuilder.AppendLine(TaskIsQueuedAssertMsg);

        return taskIsQueuedAssertMsgStringBuilder.ToString();
    }

    [ThreadSafe]
    void EnqueueTaskToExecute<T>([NotNull] T asyncTask) where T : YieldableAsyncTask
    {
        // The flag is cleared before the task is queued. If it were cleared afterwards, the worker
        // could finish first, and the reset to false would leave the waiter stuck.
        asyncTask.SetIsTaskDone(false);

        taskQueueMutex.WaitOne();
        taskQueue.Enqueue(asyncTask);
        taskQueueMutex.ReleaseMutex();

        // Data enqueued, awake thread
        pollThreadSignal.Set();
    }

    void ThreadMain()
    {
        try
        {
            // Several Set calls collapse into a single wake, which is why each wake drains the
            // queue until GetTask returns null.
            while (pollThreadSignal.WaitOne())
            {
                while (!threadShouldStop)
                {
                    YieldableAsyncTask task = GetTask();
                    if (task == null)
                        break;

                    task.RunTask();
                    task.SetIsTaskDone(true);
                }

                // After a stop request, leftover tasks are flushed as aborted and marked done, so
                // coroutines waiting on them are released.
                while (threadShouldStop)
                {
                    YieldableAsyncTask task = GetTask();
                    if (task == null)
                        break;

                    task.OnRunTaskAsyncAborted();
                    task.SetIsTaskDone(true);
                }

                if (threadShouldStop)
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            throw;
        }
    }

    [ThreadSafe, CanBeNull]
    YieldableAsyncTask GetTask()
    {
        YieldableAsyncTask task = null;

        taskQueueMutex.WaitOne();
        if (taskQueue.Any())
            task = taskQueue.Dequeue();

        taskQueueMutex.ReleaseMutex();
        return task;
    }
}
