/*
 * Fetches a partner token from gamer services for an audience URI and reports it through the
 * Authenticated event. AuthenticateAsync starts the asynchronous request and passes the caller's
 * state through. The callback then copies that state into the event data, trims the token, and
 * raises the event with either the token or an AuthenticationException in Error. Only
 * AuthenticationException is caught, so any other exception from EndGetPartnerToken leaves the
 * callback without raising the event.
 */
using System;
using Microsoft.Xna.Framework.GamerServices;

namespace EltaNix.Multiplayer.Client
{
    internal sealed class GamerTokenAuthenticator : IAuthenticator
    {
        public event EventHandler<AuthenticationEventArgs> Authenticated;

        public void AuthenticateAsync(Uri audienceUri, object state = null)
        {
            Gamer.BeginGetPartnerToken(audienceUri.OriginalString, BeginGetPartnerTokenCallback, state);
        }

        private void BeginGetPartnerTokenCallback(IAsyncResult result)
        {
            AuthenticationEventArgs authenticationEventArgs = new AuthenticationEventArgs();
            authenticationEventArgs.State = result.AsyncState;
            try
            {
                string token = Gamer.EndGetPartnerToken(result);
                if (string.IsNullOrEmpty(token))
                {
                    throw new AuthenticationException("An error has occured while retrieving the authentication token.");
                }
                try
                {
                    // Drops everything before the first "<EncryptedAssertion". If that marker is
                    // absent, IndexOf returns -1 and Substring throws ArgumentOutOfRangeException,
                    // which is rethrown as an AuthenticationException.
                    authenticationEventArgs.AuthenticationToken = token.Substring(token.IndexOf("<EncryptedAssertion", StringComparison.InvariantCulture));
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    throw new AuthenticationException("An error has occured while retrieving the authentication token.", ex);
                }
            }
            catch (AuthenticationException ex2)
            {
                authenticationEventArgs.Error = ex2;
            }

            // The event is raised on both success and failure, so handlers must check Error before
            // using AuthenticationToken.
            if (this.Authenticated != null)
            {
                this.Authenticated.Invoke(this, authenticationEventArgs);
            }
        }
    }
}
