/*
 * Tracks the Xbox Live sign-in state in a lock-guarded static field and reports outcomes through
 * three events. SignInToLive runs on the UI dispatcher: it re-reports an existing Live sign-in,
 * ignores calls while a sign-in is pending, or otherwise marks SigningIn, restarts a 20-second
 * timer and opens the sign-in prompt. The SignedIn handler attached in the static constructor
 * records Live or Local and stops the timer. If the timer fires first without Live status, the
 * state drops to Local and SignInToLiveFailed is raised.
 */
using System;
using System.Threading;
using System.Windows;
using Microsoft.Xna.Framework.GamerServices;
using System.Windows.Threading;

namespace Chicken
{
    // track sign in status
    internal static class XboxLiveSignInStatus
    {

        /// <summary>
        /// Guards _status, so every read and write through Status holds this lock.
        /// </summary>
        private static object _statusLock = new object();
        private static SigninStatus _status = SigninStatus.None;
        public static SigninStatus Status
        {
            get
            {
                bool lockWasTaken = false;
                SigninStatus ret;
                try
                {

                    // Passing the ref flag lets the finally block release the lock only if it was
                    // actually taken.
                    Monitor.Enter(_statusLock, ref lockWasTaken);

                    ret = _status;


                }
                finally
                {
                    if (lockWasTaken) Monitor.Exit(_statusLock);
                }
                return ret;


            }
            set
            {
                bool lockWasTaken = false;
                try
                {

                    Monitor.Enter(_statusLock, ref lockWasTaken);

                    _status = value;
                }
                finally
                {
                    if (lockWasTaken) Monitor.Exit(_statusLock);

                }
            }
        }


        /// <summary>
        /// A separate lock for the update flag, so it never waits on sign-in status access.
        /// </summary>
        private static object _updateNeededLock = new object();
        private static bool _updateNeeded;
        public static bool UpdateNeeded
        {
            get
            {
                bool lockWasTaken = false;
                bool ret;
                try
                {

                    Monitor.Enter(_updateNeededLock, ref lockWasTaken);

                    ret = _updateNeeded;


                }
                finally
                {
                    if (lockWasTaken) Monitor.Exit(_updateNeededLock);
                }
                return ret;


            }
            set
            {
                bool lockWasTaken = false;
                try
                {

                    Monitor.Enter(_updateNeededLock, ref lockWasTaken);

                    _updateNeeded = value;
                }
                finally
                {
                    if (lockWasTaken) Monitor.Exit(_updateNeededLock);

                }
            }
        }

        public static event EventHandler<SignedInEventArgs> SignedInToLive;

        public static event EventHandler<SignedInEventArgs> SignedInLocally;

        public static event EventHandler SignInToLiveFailed;

        /// <summary>
        /// How long to wait for a Live sign-in before reporting failure.
        /// </summary>
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

        public static readonly bool UseTimeout = true;
        /// <summary>
        /// Runs once, before the class is first used; it creates the timer and subscribes to the
        /// gamer sign-in and sign-out events.
        /// </summary>
        static XboxLiveSignInStatus()
        {
            if (UseTimeout)
            {
                _timer = new DispatcherTimer();
                _timer.Interval = Timeout;
                _timer.Tick += _timer_Tick;
            }


            SignedInGamer.SignedIn += (s, ea) =>
            {

                if (ea.Gamer.IsSignedInToLive)
                {
                    if (UseTimeout)
                    {
                        // Stopping the timer after a Live sign-in keeps a later tick from starting
                        // the failure path.
                        if (_timer.IsEnabled)
                            _timer.Stop();
                    }

                    Status = SigninStatus.Live;
                    if (SignedInToLive != null)
                    {
                        SignedInToLive(s, ea);
                    }


                }
                else
                {
                    Status = SigninStatus.Local;

                    if (SignedInLocally != null)
                    {
                        SignedInLocally(s, ea);
                    }

                }
            };

            SignedInGamer.SignedOut += (s, ea) =>
                                           {
                                               // Local, like any status other than Live or
                                               // SigningIn, makes the next SignInToLive open the
                                               // prompt again.
                                               Status = SigninStatus.Local;

                                           };

        }

        private static DispatcherTimer _timer;

        private static void _timer_Tick(object sender, EventArgs e)
        {
            // The sender is the timer that fired; stopping it gives at most one failure report per
            // start.
            var timer = sender as DispatcherTimer;
            timer.Stop();

            // If Live was reached before the tick, no failure is reported.
            if (Status == SigninStatus.Live)
                return;

            Status = SigninStatus.Local;
            
            if (SignInToLiveFailed != null)
            {
                // Raised with a null sender and null args, so handlers must not rely on either.
                SignInToLiveFailed(null, null);
            }

            

        }

        public static void SignInToLive()
        {

            //calling code must ensure that the review dialog is not currently open

            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // If ShowSignIn throws, Status stays SigningIn until the timer tick sets it to
                // Local and raises SignInToLiveFailed.
                try
                {
                    // When already on Live, handlers are notified again with the gamer at
                    // PlayerIndex.One and no prompt is shown.
                    if (Status == SigninStatus.Live)
                    {
                        if (SignedInToLive != null)
                        {
                            SignedInToLive(null,
                                           new SignedInEventArgs(
                                               Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[
                                                   (Microsoft.Xna.Framework.PlayerIndex) 0]));
                        }


                    }
                    else if (Status == SigninStatus.SigningIn)
                    {
                        // A sign-in is already pending; returning avoids a second prompt and a
                        // timer restart.
                        return;
                    }
                    else
                    {
                        Status = SigninStatus.SigningIn;

                        if (UseTimeout)
                        {
                            // Stopping and then starting restarts the full 20-second window, even
                            // if the timer was already running.
                            _timer.Stop();

                            _timer.Start();

                        }
                        // Opens the sign-in prompt with one pane; true limits it to online
                        // profiles.
                        Guide.ShowSignIn(1, true);
                    }
                }
                catch (InvalidOperationException)
                {

                }
            });
        }
    }
}
