namespace AsyncTasks
{
    /// <summary>
    /// An asynchronous operation that can be canceled.
    /// </summary>
    public interface ICancelable
    {
        void CancelAsync();

        bool IsBusy { get; }
    }
}
