using System;

namespace AsyncTasks
{
    /// <summary>
    /// The event args of the IPendingAsyncTasks.PendingAsyncTasksExecutionCompleted event.
    /// </summary>
    public class PendingAsyncTasksExecutionCompletedEventArgs : EventArgs
    {
    }
}
