using System;
using System.Collections.Generic;

namespace AsyncTasks
{
    /// <summary>
    /// A queue of asynchronous tasks waiting to be run.
    /// </summary>
    public interface IPendingAsyncTasks<T> : IEnumerable<T> where T : IAsyncTask
    {
        int MaxPendingTasksCount { get; set; }

        void AddPendingAsyncTask(T task);

        void ProcessPendingAsyncTasks();

        event EventHandler<PendingAsyncTasksExecutionCompletedEventArgs> PendingAsyncTasksExecutionCompleted;
    }
}
