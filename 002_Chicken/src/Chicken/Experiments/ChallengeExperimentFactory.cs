/*
 * Wraps another experiment factory so that each experiment it builds runs as a challenge.
 * CreateExperiment asks the wrapped factory for a fresh experiment, then hands it to
 * ChallengeExperiment along with the score comparer, session id and player. SetData supplies the
 * session id and player, and it must run before CreateExperiment for them to reach the experiment.
 * On deactivation the session id and the player's Xuid, seat index and gamertag are stored under
 * fixed keys. On activation each key that is found is read back, and an empty player is created
 * first if none exists.
 */
using System.Collections.Generic;
using EltaNix.Multiplayer.DataObjects.Multiplayer;
using Chicken.Collectibles;
using Chicken.Effects;
using Chicken.Experiments.Challenge;
using Chicken.Extensions;

namespace Chicken.Experiments
{
    public class ChallengeExperimentFactory : ExperimentFactory
    {
        /// <summary>
        /// These keys name the stored session and player fields; OnActivated and OnDeactivated must
        /// use the same strings for a value to come back.
        /// </summary>
        private const string SessionId = "SessionId";
        private const string PlayerXuid = "PlayerXuid";
        private const string PlayerSeatIndex = "PlayerSeatIndex";
        private const string PlayerGamerTag = "PlayerGamerTag";

        private ExperimentFactory _baseFactory;

        private EltaNix.Multiplayer.DataObjects.Multiplayer.Player _player;
        private string _sessionId;

        /// <summary>
        /// Handed to every ChallengeExperiment at creation, so replacing it affects only
        /// experiments created afterwards.
        /// </summary>
        private IComparer<int> _scoresComparer;
        public IComparer<int> ScoresComparer
        {
            get { return _scoresComparer; }
            set { _scoresComparer = value; }
        }


        public void SetData(string sessionId, EltaNix.Multiplayer.DataObjects.Multiplayer.Player player)
        {
            _sessionId = sessionId;
            _player = player;
        }

        private EChallengeType _challengeType;
        public EChallengeType ChallengeType { get { return _challengeType; } }

        public ChallengeExperimentFactory(Laboratory lab, LaboratoryRuntimeData labContent, EExperiment name, ExperimentFactory baseFactory, IComparer<int> scoresComparer, EChallengeType challengeType) :
            base(lab, labContent, name)
        {
            _challengeType = challengeType;
            _baseFactory = baseFactory;
            // This replaces the descriptions the base constructor loaded for this factory's own
            // name with the wrapped factory's, so titles and medal scores come from the wrapped
            // experiment.
            Descriptions = _baseFactory.Descriptions;
            _scoresComparer = scoresComparer; 
        }

        public override Experiment CreateExperiment()
        {
            // The wrapped factory builds a new inner experiment on each call, and the result takes
            // this factory's Name rather than the inner one's.
            return new ChallengeExperiment(_baseFactory.CreateExperiment(), _scoresComparer, _sessionId, _player) { Name = Name };
        }

        #region Tombstone

        public override void OnActivated()
        {
            base.OnActivated();

            if (this.HasTombstonedData(SessionId))
            {
                _sessionId = this.GetTombstoned<string>(SessionId, true);
            }
            if (this.HasTombstonedData(PlayerGamerTag))
            {
                // A player field may be restored before SetData ever ran, so an empty player is
                // created to receive it.
                TestUserExists();
                _player.Gamertag = this.GetTombstoned<string>(PlayerGamerTag, true);
            }
            if (this.HasTombstonedData(PlayerXuid))
            {
                TestUserExists();
                _player.Xuid = this.GetTombstoned<ulong>(PlayerXuid, true);
            }
            if (this.HasTombstonedData(PlayerSeatIndex))
            {
                TestUserExists();
                _player.SeatIndex = this.GetTombstoned<int>(PlayerSeatIndex, true);
            }
        }

        private void TestUserExists()
        {
            if (_player == null)
            {
                _player = new EltaNix.Multiplayer.DataObjects.Multiplayer.Player();
            }
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();

            // If SetData was never called, nothing is stored here, so the next OnActivated finds
            // no keys and leaves the fields untouched.
            if (_sessionId != null)
            {
                this.StoreGameplayData(SessionId, _sessionId);
            }
            if (_player != null)
            {
                this.StoreGameplayData(PlayerXuid, _player.Xuid);
                this.StoreGameplayData(PlayerSeatIndex, _player.SeatIndex);
                this.StoreGameplayData(PlayerGamerTag, _player.Gamertag);
            }
        }
        #endregion
    }
}
