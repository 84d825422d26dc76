// Stand-in for the game's web services (player id, challenge of the week, global and challenge-of-the-week scores).
// Listens on 127.0.0.1, keeps the submitted scores in memory and answers in the XML the WP7ServiceFramework clients parse.
// The EltaNix calls (/users, /system, /messages, /media) go to EltaNixServices.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Threading;
using WP7ServiceFramework.Crypto;
using WP7ServiceFramework.DataTypes;

namespace GameServer
{
    public class ServicesListener
    {
        private class BoardEntry
        {
            public Guid UserId;
            public long Score;
            public byte[] Blob;
        }

        // A Butchery run, read by the game's ChallengeOfTheWeekConfig (XmlSerializer).
        private const string ChallengeConfigXml =
            "<ChallengeOfTheWeekConfig><ExperimentConstants>" +
            "<ExtraEffects />" +
            "<Chunks>" +
            "<ChunkConstants ObstacleEvilnessDensity=\"10\" CollEvilnessDensity=\"5\" CollGoodnessDensity=\"8\" CornProbability=\"1\" CornLineLength=\"5\" GridYHeight=\"12\" PrebuiltModuleDensity=\"0\" />" +
            "<ChunkConstants ObstacleEvilnessDensity=\"14\" CollEvilnessDensity=\"5\" CollGoodnessDensity=\"8\" CornProbability=\"1\" CornLineLength=\"5\" GridYHeight=\"15\" PrebuiltModuleDensity=\"0\" />" +
            "</Chunks>" +
            "<IsInfinite>true</IsInfinite>" +
            "<CollectiblesSettings>" +
            "<item><key><ECollectible>CornMagnet</ECollectible></key><value><CollectibleSettings Name=\"CornMagnet\" DoNotRandomlyGenerate=\"false\" Probability=\"100\" UnlockProbability=\"100\" Evilness=\"-10\" UnlockedFromStart=\"true\" /></value></item>" +
            "<item><key><ECollectible>SpeedUp</ECollectible></key><value><CollectibleSettings Name=\"SpeedUp\" DoNotRandomlyGenerate=\"false\" Probability=\"150\" UnlockProbability=\"100\" Evilness=\"-10\" UnlockedFromStart=\"true\" /></value></item>" +
            "<item><key><ECollectible>SpeedDown</ECollectible></key><value><CollectibleSettings Name=\"SpeedDown\" DoNotRandomlyGenerate=\"false\" Probability=\"150\" UnlockProbability=\"100\" Evilness=\"-10\" UnlockedFromStart=\"true\" /></value></item>" +
            "</CollectiblesSettings>" +
            "<ModulesSettings />" +
            "<ObstaclesSettings>" +
            "<item><key><EObstacle>CowMeat</EObstacle></key><value><ObstacleSettings Name=\"CowMeat\" Priority=\"0\" Probability=\"70\" UnlockProbability=\"100\" Evilness=\"10\" UnlockedFromStart=\"true\" /></value></item>" +
            "<item><key><EObstacle>SpinningMeatChopper</EObstacle></key><value><ObstacleSettings Name=\"SpinningMeatChopper\" Priority=\"0\" Probability=\"200\" UnlockProbability=\"100\" Evilness=\"10\" UnlockedFromStart=\"true\" /></value></item>" +
            "</ObstaclesSettings>" +
            "</ExperimentConstants></ChallengeOfTheWeekConfig>";

        private readonly HttpListener _listener = new HttpListener();
        private readonly HashComputor _hashComputor = new HashComputor();
        private readonly Dictionary<string, List<BoardEntry>> _boards = new Dictionary<string, List<BoardEntry>>();
        private readonly EltaNixServices _eltaNix = new EltaNixServices();

        public ServicesListener(int port)
        {
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    Reply(context);
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is IOException || ex is ObjectDisposedException)
                {
                    // The client went away (a canceled request) or the listener was stopped.
                }
            }
        }

        private void Reply(HttpListenerContext context)
        {
            if (EltaNixServices.Serves(context.Request))
            {
                _eltaNix.Reply(context);
                return;
            }

            using (HttpListenerResponse response = context.Response)
            {
                object answer;
                try
                {
                    answer = Answer(context.Request);
                }
                catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException)
                {
                    response.StatusCode = 400;
                    return;
                }

                if (answer == null)
                {
                    response.StatusCode = 401;
                }
                else
                {
                    new DataContractSerializer(answer.GetType()).WriteObject(response.OutputStream, answer);
                }
            }
        }

        // The answer to send, or null when the Authorization header does not match the request.
        private object Answer(HttpListenerRequest request)
        {
            string[] path = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
            string uid = request.QueryString["uid"];
            string ps = request.QueryString["ps"];
            bool post = request.HttpMethod == "POST";
            int at = Array.IndexOf(path, "leaderboards");

            if (at < 0 && post && path[path.Length - 1] == "getguid")
            {
                return Guid.NewGuid();
            }
            if (at < 0 && !post && path[path.Length - 1] == "cotw")
            {
                return Authorized(request, uid) ? CurrentChallenge() : null;
            }
            if (at < 0 || path[at + 2] != "scores")
            {
                throw new ArgumentException("Unknown request " + request.Url.AbsolutePath);
            }

            string leaderboard = path[at + 1];
            bool cotw = leaderboard == "cotw";
            string[] rest = path[(at + 3)..];
            string boardId = cotw ? CurrentChallenge().WeeklyChallenge.ChallengeId.ToString(CultureInfo.InvariantCulture) : leaderboard;
            string boardParam = cotw ? "" : leaderboard;

            if (post)
            {
                // global: {uid}/{score}; challenge of the week: {cotwId}/{uid}/{score}
                string id = cotw ? rest[0] : leaderboard;
                string user = rest[rest.Length - 2];
                string score = rest[rest.Length - 1];
                MemoryStream body = new MemoryStream();
                request.InputStream.CopyTo(body);
                byte[] blob = body.ToArray();
                if (!Authorized(request, user + id + score, blob))
                {
                    return null;
                }
                Submit(cotw ? "cotw" + id : id, Guid.Parse(user), long.Parse(score, CultureInfo.InvariantCulture), blob);
                return true;
            }

            int pageSize = int.Parse(ps, CultureInfo.InvariantCulture);
            int page;
            if (rest[0] == "pivot")
            {
                if (!Authorized(request, uid + rest[1] + boardParam + ps))
                {
                    return null;
                }
                page = PageOf(cotw ? "cotw" + boardId : boardId, Guid.Parse(rest[1]), pageSize);
            }
            else
            {
                if (!Authorized(request, uid + boardParam + ps + rest[0]))
                {
                    return null;
                }
                page = int.Parse(rest[0], CultureInfo.InvariantCulture);
            }

            return cotw ? (object)CotWScoresPage(int.Parse(boardId, CultureInfo.InvariantCulture), page, pageSize) : GlobalScoresPage(int.Parse(boardId, CultureInfo.InvariantCulture), page, pageSize);
        }

        private bool Authorized(HttpListenerRequest request, string message, byte[] blob = null)
        {
            string hash = request.Headers["Authorization"];
            if (string.IsNullOrEmpty(hash) || message == null)
            {
                return false;
            }
            byte[] bytes = blob == null ? _hashComputor.ParamBytes(message) : _hashComputor.ParamBytes(message, blob);
            return _hashComputor.VerifyHash(bytes, _hashComputor.HashBytes(hash));
        }

        // One challenge a week, from Monday 00:00 UTC, the same for every player.
        private static WeeklyChallengeResponse CurrentChallenge()
        {
            DateTime now = DateTime.UtcNow;
            DateTime start = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
            int challengeId = ISOWeek.GetYear(start) * 100 + ISOWeek.GetWeekOfYear(start);

            return new WeeklyChallengeResponse
            {
                HasChallenge = true,
                WeeklyChallenge = new WeeklyChallenge
                {
                    Title = "Butchery rush",
                    ChallengeId = challengeId,
                    LaboratoryId = 1,
                    Seed = challengeId,
                    StartTime = start,
                    RemainingTime = start.AddDays(7) - now,
                    ChallengeDaysDuration = 7,
                    ConfigXml = ChallengeConfigXml
                }
            };
        }

        // Keeps each player's best score, the board sorted by score, highest first.
        private void Submit(string board, Guid userId, long score, byte[] blob)
        {
            List<BoardEntry> entries = Board(board);
            BoardEntry old = entries.Find(e => e.UserId == userId);
            if (old != null)
            {
                if (old.Score >= score)
                {
                    return;
                }
                entries.Remove(old);
            }
            int index = entries.FindIndex(e => e.Score < score);
            entries.Insert(index < 0 ? entries.Count : index, new BoardEntry { UserId = userId, Score = score, Blob = blob });
        }

        private List<BoardEntry> Board(string board)
        {
            List<BoardEntry> entries;
            if (!_boards.TryGetValue(board, out entries))
            {
                entries = new List<BoardEntry>();
                _boards.Add(board, entries);
            }
            return entries;
        }

        // The page holding the player, or the first page when the player has no score there.
        private int PageOf(string board, Guid userId, int pageSize)
        {
            int index = Board(board).FindIndex(e => e.UserId == userId);
            return index < 0 ? 1 : index / pageSize + 1;
        }

        private GlobalScoresResponse GlobalScoresPage(int leaderboardId, int page, int pageSize)
        {
            GlobalScoresResponse response = new GlobalScoresResponse { GlobalScores = new List<GlobalScore>(), PageNumber = page, PageSize = pageSize };
            List<BoardEntry> entries = Board(leaderboardId.ToString(CultureInfo.InvariantCulture));
            response.TotalRecords = entries.Count;
            for (int i = (page - 1) * pageSize; i < Math.Min(page * pageSize, entries.Count); i++)
            {
                response.GlobalScores.Add(new GlobalScore { UserId = new ChickenGuid { Guid = entries[i].UserId }, LeaderboarId = leaderboardId, Score = entries[i].Score, Rank = i + 1, Blob = entries[i].Blob });
            }
            return response;
        }

        private CotWScoresResponse CotWScoresPage(int cotwId, int page, int pageSize)
        {
            CotWScoresResponse response = new CotWScoresResponse { CotWScores = new List<CotWScore>(), PageNumber = page, PageSize = pageSize };
            List<BoardEntry> entries = Board("cotw" + cotwId);
            response.TotalRecords = entries.Count;
            for (int i = (page - 1) * pageSize; i < Math.Min(page * pageSize, entries.Count); i++)
            {
                response.CotWScores.Add(new CotWScore { UserId = new ChickenGuid { Guid = entries[i].UserId }, CotWId = cotwId, Score = entries[i].Score, Rank = i + 1, Blob = entries[i].Blob });
            }
            return response;
        }
    }
}
