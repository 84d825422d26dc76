using System;
using EltaNix.Multiplayer.Client;
using EltaNix.Multiplayer.DataObjects;
using EltaNix.Multiplayer.DataObjects.Friends;

namespace EltaNix.Multiplayer.Proxies
{
    /// <summary>
    /// The type of view wished from the get friends api
    /// </summary>
    public enum FriendsView { richPresence = 0 };

    /// <summary>
    /// Wraps the friends service call and reports the result through the FriendsRetrieved event,
    /// not a return value.
    /// </summary>
    public class FriendsProxy : ServiceProxy
    {
        /// <summary>
        /// Raised when the friends of a user have been retrieved.
        /// </summary>
        public event EventHandler<FriendsRetrievedEventArgs> FriendsRetrieved;

        /// <summary>
        /// Both URIs are stored on the base class and used to build a client for each request.
        /// </summary>
        public FriendsProxy(Uri serviceUri, Uri audienceUri) : base(serviceUri, audienceUri) { }

        /// <summary>
        /// Retrieves friends based off of the xuid you use
        /// The view is the rich presence strings and information for the friends, gamer info etc
        /// </summary>
        /// <param name="state"></param>
        public void GetFriendsAsync(ulong xuid, FriendsView view, object state = null, CancelToken cancelToken = null)
        {
            // A new client is created on every call, so no client state carries over between
            // requests.
            var client = new MultiplayerClient(serviceUri, audienceUri);
            // The request URI is built from the xuid and the chosen view.
            var uri = UriCreator.MakeUriGetFriends(xuid, view);
            // The caller's state and cancel token are passed through to the request.
            client.PerformRequestAsync(uri, "GET", result =>
            {
                GenericCallback<FriendsRetrievedEventArgs>(result, FriendsRetrieved, (ea, str) =>
                {
                    // The response string is parsed into FriendsForUser and set on the event args
                    // before they are raised.
                    ea.FriendsForUser = DataObjectsFactory.CreateFriendsForUser(str);
                });

            }, null, state, cancelToken);
        }
    }

    /// <summary>
    /// Arguments for updated friends for user
    /// </summary>
    public class FriendsRetrievedEventArgs : MultiplayerEventArgs
    {
        /// <summary>
        /// The retrieved friends
        /// </summary>
        public FriendsForUser FriendsForUser { get; set; }
    }
}
