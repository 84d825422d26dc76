using System;

namespace AsyncTasks
{
    /// <summary>
    /// The event args of the IAsyncTask.AsyncExecutionCompleted event.
    /// </summary>
    public class AsyncExecutionCompletedEventArgs : EventArgs
    {
        public bool Canceled { get; set; }

        public Exception Error { get; set; }
    }
}
