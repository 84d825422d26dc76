using System;

namespace AsyncTasks
{
    /// <summary>
    /// A task that runs asynchronously and carries its own state, so that it can be stored and started again later.
    /// </summary>
    public interface IAsyncTask
    {
        object State { get; set; }

        void StartAsyncExecution(object param);

        void StartAsyncExecution();

        event EventHandler<AsyncExecutionCompletedEventArgs> AsyncExecutionCompleted;
    }
}
