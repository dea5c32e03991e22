/*
 * Base for background work that a coroutine can yield on. ExecuteTask queues the task on the
 * global AsyncTaskQueue and returns it, and keepWaiting stays true until the worker sets the done
 * flag under a mutex.
 */
using System;
using System.Threading;
using UnityEngine;

public abstract class YieldableAsyncTask : CustomYieldInstruction, IDisposable
{
    Mutex isDoneMutex = new Mutex();
    /// <summary>
    /// Starting true means yielding on a task that was never queued does not block.
    /// </summary>
    bool isDone = true;



    public abstract void RunTask();

    protected YieldableAsyncTask ExecuteTask()
    {
        GameGlobals.AsyncTaskQueue.EnqueueTask(this);
        return this;
    }

    public override bool keepWaiting => !isDone;


    public virtual void Dispose()
    {
        if (isDoneMutex == null)
            return;

        isDoneMutex.Close();
        isDoneMutex = null;
    }

    public virtual void OnRunTaskAsyncAborted()
    {
    }


    [ThreadSafe]
    public void SetIsTaskDone(bool isTaskDone)
    {
        isDoneMutex.WaitOne();
        isDone = isTaskDone;
        isDoneMutex.ReleaseMutex();
    }

    public bool IsDone()
    {
        return isDone;
    }
}
