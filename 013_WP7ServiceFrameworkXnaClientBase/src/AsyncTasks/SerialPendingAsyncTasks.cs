using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;

namespace AsyncTasks
{
    /// <summary>
    /// Runs the pending tasks of one type one after another.
    /// A task that completes without error leaves the queue; one that fails stays for the next run.
    /// The pending tasks can be persisted to the isolated storage and are read back when the queue is first used.
    /// </summary>
    public class SerialPendingAsyncTasks<T> : IPendingAsyncTasks<T> where T : IAsyncTask
    {
        private static readonly SerialPendingAsyncTasks<T> _instance = new SerialPendingAsyncTasks<T>();

        private readonly string _storageFileName = "PendingAsyncTasks_" + typeof(T).FullName + ".xml";
        private readonly object _locker = new object();
        private List<T> _pendingTasks;
        private List<T> _failedTasks = new List<T>();
        private bool _isProcessing;

        /// <summary>
        /// Occurs when every pending task has been run once.
        /// </summary>
        public event EventHandler<PendingAsyncTasksExecutionCompletedEventArgs> PendingAsyncTasksExecutionCompleted;

        /// <summary>
        /// The queue of the tasks of type T.
        /// </summary>
        public static SerialPendingAsyncTasks<T> Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// When a new task would exceed this count, the oldest pending task is dropped.
        /// </summary>
        public int MaxPendingTasksCount { get; set; }

        private SerialPendingAsyncTasks()
        {
            MaxPendingTasksCount = int.MaxValue;
            _pendingTasks = ReadPendingTasksFromStorage();
        }

        public void AddPendingAsyncTask(T task)
        {
            lock (_locker)
            {
                _pendingTasks.Add(task);
                if (_pendingTasks.Count > MaxPendingTasksCount)
                {
                    _pendingTasks.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Starts running the pending tasks, unless they are already running.
        /// PendingAsyncTasksExecutionCompleted is raised once the queue has been run.
        /// </summary>
        public void ProcessPendingAsyncTasks()
        {
            lock (_locker)
            {
                if (_isProcessing)
                {
                    return;
                }
                _isProcessing = true;
            }

            StartNextTask();
        }

        private void StartNextTask()
        {
            T nextTask = default(T);
            bool found = false;
            EventHandler<PendingAsyncTasksExecutionCompletedEventArgs> handler = null;

            lock (_locker)
            {
                foreach (T task in _pendingTasks)
                {
                    if (!_failedTasks.Contains(task))
                    {
                        nextTask = task;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    _failedTasks.Clear();
                    _isProcessing = false;
                    // Taken with the last look at the queue: a handler added after it waits for the next run,
                    // which will also see any task added after that look.
                    handler = PendingAsyncTasksExecutionCompleted;
                }
            }

            if (!found)
            {
                if (handler != null)
                {
                    handler(this, new PendingAsyncTasksExecutionCompletedEventArgs());
                }
                return;
            }

            nextTask.AsyncExecutionCompleted += new EventHandler<AsyncExecutionCompletedEventArgs>(task_AsyncExecutionCompleted);
            nextTask.StartAsyncExecution();
        }

        private void task_AsyncExecutionCompleted(object sender, AsyncExecutionCompletedEventArgs e)
        {
            T task = (T)sender;
            task.AsyncExecutionCompleted -= new EventHandler<AsyncExecutionCompletedEventArgs>(task_AsyncExecutionCompleted);

            lock (_locker)
            {
                if ((e.Error != null) || e.Canceled)
                {
                    _failedTasks.Add(task);
                }
                else
                {
                    _pendingTasks.Remove(task);
                }
            }

            StartNextTask();
        }

        /// <summary>
        /// Saves the pending tasks to the isolated storage, to be read back on the next start.
        /// </summary>
        public void PersistPendingTasksToStorage()
        {
            List<T> tasks;
            lock (_locker)
            {
                tasks = new List<T>(_pendingTasks);
            }

            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream stream = store.CreateFile(_storageFileName))
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(List<T>));
                    serializer.WriteObject(stream, tasks);
                }
            }
        }

        private List<T> ReadPendingTasksFromStorage()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(_storageFileName))
                {
                    return new List<T>();
                }

                using (IsolatedStorageFileStream stream = store.OpenFile(_storageFileName, FileMode.Open))
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(List<T>));
                    return (List<T>)serializer.ReadObject(stream);
                }
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (_locker)
            {
                return new List<T>(_pendingTasks).GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
