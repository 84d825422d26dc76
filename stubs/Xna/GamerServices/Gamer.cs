// Stands in for XNA's Microsoft.Xna.Framework.GamerServices gamer and leaderboard types (Xbox LIVE on the phone).
// Nobody signs in to Xbox LIVE here: SignedInGamers holds no gamer and SignedIn is never raised, so the game's own
// sign-in timeout puts it in local mode, and the friends leaderboards (reached only through a signed-in gamer) stay
// unused. The partner token, which the EltaNix client sends to its services, is a local token carrying an
// <EncryptedAssertion> for the audience asked for.
namespace Microsoft.Xna.Framework.GamerServices
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security;
    using System.Threading.Tasks;

    public class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

        public string Gamertag { get; set; }

        public static IAsyncResult BeginGetPartnerToken(string audienceUri, AsyncCallback callback, object state)
        {
            Task<string> token = Task.Factory.StartNew(
                s => "<Token><EncryptedAssertion Audience=\"" + SecurityElement.Escape(audienceUri) + "\">local</EncryptedAssertion></Token>",
                state);
            if (callback != null)
            {
                token.ContinueWith(t => callback(t));
            }
            return token;
        }

        public static string EndGetPartnerToken(IAsyncResult result)
        {
            return ((Task<string>)result).Result;
        }
    }

    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;

        public static event EventHandler<SignedOutEventArgs> SignedOut;

        public bool IsSignedInToLive { get; set; }

        public LeaderboardWriter LeaderboardWriter { get; } = new LeaderboardWriter();
    }

    public class SignedInGamerCollection
    {
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
    }

    public class GamerPrivilegeException : Exception
    {
    }

    public class GameUpdateRequiredException : Exception
    {
    }

    public enum LeaderboardKey
    {
        GlobalRank
    }

    public struct LeaderboardIdentity
    {
        public static LeaderboardIdentity Create(LeaderboardKey key, int gameMode)
        {
            return new LeaderboardIdentity();
        }
    }

    public class LeaderboardWriter
    {
        public LeaderboardEntry GetLeaderboard(LeaderboardIdentity id)
        {
            return new LeaderboardEntry();
        }
    }

    public class LeaderboardReader
    {
    }

    public class LeaderboardEntry
    {
        public Gamer Gamer { get; set; }

        public long Rating { get; set; }

        public PropertyDictionary Columns { get; } = new PropertyDictionary();
    }

    public class PropertyDictionary
    {
        private readonly Dictionary<string, MemoryStream> _streams = new Dictionary<string, MemoryStream>();

        public Stream GetValueStream(string key)
        {
            MemoryStream stream;
            if (!_streams.TryGetValue(key, out stream))
            {
                stream = new MemoryStream();
                _streams.Add(key, stream);
            }
            stream.Position = 0;
            return stream;
        }
    }
}
