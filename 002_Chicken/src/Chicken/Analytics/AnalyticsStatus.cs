/*
 * Holds a lock-guarded flag for whether analytics setup has finished. TrackFeature runs an action
 * at once when the flag is set, and otherwise subscribes the action to SetupDone, which the setter
 * raises when the flag changes from false to true.
 */
using System;

namespace Chicken.Analytics
{
    static class AnalyticsSetupStatus
    {
        private static object _lock = new object();

        public static event EventHandler SetupDone;
        private static bool _isSetupDone;
        public static bool IsSetupDone
        {
            get 
            {
                lock (_lock)
                {
                    return _isSetupDone;
                }
            }
            set
            {
                lock (_lock)
                {
                    // Setting the current value again returns early, so setting true twice raises
                    // SetupDone only once.
                    if (value == _isSetupDone)
                        return;

                    _isSetupDone = value;

                    if (_isSetupDone && SetupDone != null)
                    {
                        // Handlers run while the lock is still held, and receive a null sender and
                        // null arguments.
                        SetupDone(null, null);
                    }
                }
            }
        }

    }

    static class AnalyticsHelper
    {
        public static void TrackFeature(Action action)
        {
            if (AnalyticsSetupStatus.IsSetupDone)
            {
                action();
            }
            else
            {
                EventHandler e = null;
                e = (s, ea) =>
                {
                    action();
                };
                AnalyticsSetupStatus.SetupDone += e;
            }
        }
    }
}
