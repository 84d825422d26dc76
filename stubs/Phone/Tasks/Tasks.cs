// Stands in for the phone's Microsoft.Phone.Tasks launchers: the marketplace, e-mail, share-link and save-ringtone
// tasks. They open phone applications that don't exist here, so Show returns without doing anything; the
// save-ringtone task then reports, as the phone does when no ringtone was saved, that it was cancelled.
namespace Microsoft.Phone.Tasks
{
    using System;

    public enum MarketplaceContentType
    {
        Applications
    }

    public enum TaskResult
    {
        OK,
        Cancel
    }

    public class TaskEventArgs : EventArgs
    {
        public Exception Error { get; set; }

        public TaskResult TaskResult { get; set; }
    }

    public class MarketplaceDetailTask
    {
        public MarketplaceContentType ContentType { get; set; }

        public void Show()
        {
        }
    }

    public class EmailComposeTask
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public string To { get; set; }

        public void Show()
        {
        }
    }

    public abstract class ShareTaskBase
    {
        public void Show()
        {
        }
    }

    public class ShareLinkTask : ShareTaskBase
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public Uri LinkUri { get; set; }
    }

    public class ShareStatusTask : ShareTaskBase
    {
    }

    public class SaveRingtoneTask
    {
        public event EventHandler<TaskEventArgs> Completed;

        public string DisplayName { get; set; }

        public Uri Source { get; set; }

        public bool IsShareable { get; set; }

        public void Show()
        {
            if (Completed != null)
            {
                Completed(this, new TaskEventArgs { TaskResult = TaskResult.Cancel });
            }
        }
    }
}
