/*
 * Wraps Xbox Live sign-in as an initializer. Init looks at the current sign-in status: it either
 * starts a sign-in and waits for the success or failure event, or reports done at once. Both
 * events and the immediate path raise InitDone. The failure event and an Error status record the
 * error that makes IsInitialized false.
 */
using System;
using Microsoft.Xna.Framework.GamerServices;

namespace Chicken.Score.Initializers
{
    /// <summary>
    /// The initializer for the purposes of signing in to XBL
    /// </summary>
    class XboxLiveInitializer : IInitializer
    {
        public XboxLiveInitializer()
        {
            XboxLiveSignInStatus.SignedInToLive += new EventHandler<SignedInEventArgs>(XboxLiveSignInStatus_SignedInToLive);
            XboxLiveSignInStatus.SignInToLiveFailed += new EventHandler(XboxLiveSignInStatus_SignInToLiveFailed);
        }

        /// <summary>
        /// Success records no error, so IsInitialized becomes true once the status is Live.
        /// </summary>
        void XboxLiveSignInStatus_SignedInToLive(object sender, SignedInEventArgs e)
        {
            if(InitDone!=null)
                InitDone(this);
        }

        #region IInitializer Members

        public void Init()
        {
            // None and Local start a sign-in and return, leaving InitDone to the events. SigningIn
            // restarts sign-in only when UseTimeout is false. Error records a failure, and any
            // status not listed, such as Live, falls through to report done immediately.
            switch (XboxLiveSignInStatus.Status)
            {
                case SigninStatus.None:
                    XboxLiveSignInStatus.SignInToLive();
                    return;

                case SigninStatus.SigningIn:
                    if (!XboxLiveSignInStatus.UseTimeout)
                        XboxLiveSignInStatus.SignInToLive();
                    return;

                case SigninStatus.Local:
                    XboxLiveSignInStatus.SignInToLive();
                    return;

                case SigninStatus.Error:
                    InitializationError = new XBLSignInInitializationException();
                    break;
            }

            if (InitDone != null)
                InitDone(this);
        }

        void XboxLiveSignInStatus_SignInToLiveFailed(object sender, System.EventArgs e)
        {
            // This overwrites any earlier error, and InitDone fires even if Init already reported
            // done.
            InitializationError = new XBLSignInInitializationException();
            if (InitDone != null)
                InitDone(this);
        }

        public bool IsInitialized
        {
            get
            {
                return InitializationError == null && XboxLiveSignInStatus.Status == SigninStatus.Live;
            }
        }

        public event InitDoneHandler InitDone;
        public InitializationException InitializationError { get; private set; }

        #endregion
    }
}
