using System;
using System.Net.NetworkInformation;
using Microsoft.Phone.Net.NetworkInformation;
using System.Threading;

namespace Chicken.Utils
{
    /// <summary>
    /// Monitor network connection changes.
    /// </summary>
    internal sealed class NetworkChecker
    {
        object _locker = new object();

        /// <summary>
        /// Triggered when either network availability or network interface type change.
        /// </summary>
        public event EventHandler<NetworkAvailabilityChangedEventArgs> NetworkAvailabilityChanged;

        /// <summary>
        /// Initializes a new instance of NetworkChecker class.
        /// </summary>
        internal NetworkChecker()
        {
            // The first read is queued on the thread pool; until it runs, CheckNetworkConnection
            // returns false.
            OnNetworkChange();
            NetworkChange.NetworkAddressChanged += NetworkChange_NetworkAddressChanged;
        }

        /// <summary>
        /// Gets a value which indicates whether there is an active network connection.
        /// </summary>
        /// <returns>True if there is an active network connection, false otherwise.</returns>
        internal bool CheckNetworkConnection()
        {
            lock (_locker)
            {
                return _hasActiveNetworkConnection;
            }
        }

        /// <summary>
        /// Gets the network interface type.
        /// </summary>
        internal NetworkInterfaceType NetworkInterface
        {
            get
            {
                lock (_locker)
                {
                    return _networkInterface;
                }
            }
        }


        #region Private members

        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            OnNetworkChange();
        }

        private void OnNetworkChange()
        {
            try
            {
                WaitCallback networkChangeWaitCallback = (object s) =>
                {
                    // The read and the event raise both happen under _locker on a thread pool
                    // thread, so CheckNetworkConnection and NetworkInterface block until handlers
                    // return.
                    lock (_locker)
                    {
                        NetworkAvailabilityChangedEventArgs eventArgs = new NetworkAvailabilityChangedEventArgs();

                        _hasActiveNetworkConnection = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
                        _networkInterface = Microsoft.Phone.Net.NetworkInformation.NetworkInterface.NetworkInterfaceType;

                        eventArgs.NetworkInterfaceType = _networkInterface;
                        eventArgs.IsNetworkAvailable = _hasActiveNetworkConnection;

                        if (NetworkAvailabilityChanged != null)
                        {
                            // Raised on every address change, even when availability and interface
                            // type stay the same.
                            NetworkAvailabilityChanged(this, eventArgs);
                        }
                    }
                };

                // The threadpool thread acquires the _locker so we could use this specifically for the thread.
                if (!ThreadPool.QueueUserWorkItem(networkChangeWaitCallback))
                {
                    // If the work cannot be queued, assume a connection so network-dependent steps
                    // are tried rather than skipped.
                    _hasActiveNetworkConnection = true;
                }
            }
            catch (NotSupportedException)
            {
                // Same fallback when threading or the network APIs are not supported.
                _hasActiveNetworkConnection = true;
            }
        }

        private bool _hasActiveNetworkConnection;
        private NetworkInterfaceType _networkInterface;

        #endregion

      
    }

    /// <summary>
    /// Helper cass for NetworkChanged events.
    /// </summary>
    internal class NetworkAvailabilityChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Indicates if we currently have access to the network.
        /// </summary>
        public bool IsNetworkAvailable;

        /// <summary>
        /// Returns the type of the current used network interface.
        /// </summary>
        public NetworkInterfaceType NetworkInterfaceType;
    }

}
