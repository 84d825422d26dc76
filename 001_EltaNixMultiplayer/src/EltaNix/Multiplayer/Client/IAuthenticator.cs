using System;

namespace EltaNix.Multiplayer.Client
{
    /// <summary>
    /// The contract for authenticator classes.
    /// </summary>
    internal interface IAuthenticator
    {
        /// <summary>
        /// Initiate an asynchronous authentication request for the given URI.
        /// </summary>
        /// <param name="audienceUri">The URI to authenticate for.</param>
        /// <param name="state">The asynchronous state object to return to the caller when the operation completes.</param>
        void AuthenticateAsync(Uri audienceUri, object state = null);

        /// <summary>
        /// Invoked when an "Authenticate" call completes asynchronously.
        /// </summary>
        /// <remarks>
        /// If the Result object in the args is null, then authentication failed.
        /// See the Error and TimedOut properties on AuthenticatedEventArgs
        /// for more information about reasons for failure.
        /// </remarks>
        event EventHandler<AuthenticationEventArgs> Authenticated;
    }
}
