/*
 * Wraps another experiment for a multiplayer challenge session and holds the session id, the
 * player and a comparer for ranking challenge scores. Every lifecycle, input, update and draw call
 * runs the wrapper's own base logic first and then forwards to the wrapped experiment. Most
 * configuration properties are read straight from the wrapped experiment. ValidateHypothesis is an
 * empty override, so validation requested through the wrapper does nothing. The wrapped
 * experiment's own calls still dispatch to its own ValidateHypothesis. Factory is looked up by
 * name among the campaign's challenge factories.
 */
using System;
using System.Collections.Generic;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using Chicken.HUD;
using Chicken.Storage;
using Jalnonor.Games.Common.Input;
using Microsoft.Xna.Framework.Graphics;
using EltaNix.Multiplayer.DataObjects.Multiplayer;
using Chicken.Textures;


namespace Chicken.Experiments.Challenge
{
    class ChallengeExperiment : Experiment
    {
        /// <summary>
        /// The wrapped experiment. The constructor reads exp.ChunkConfigProducer before storing it,
        /// so a null exp throws at once.
        /// </summary>
        protected Experiment _exp;
        private string _sessionId;
        protected EltaNix.Multiplayer.DataObjects.Multiplayer.Player _player;

        public string SessionId { get { return _sessionId; } }
        public EltaNix.Multiplayer.DataObjects.Multiplayer.Player Player { get { return _player; } }
        public IComparer<int> ChallengeScoresComparer { get; set; }

        public override ExperimentFactory Factory
        {
            get
            {
                // Resolved from this wrapper's Name on every access rather than cached.
                return GameComponents.Instance.Campaign.ChallengeFactoryByName(Name);
            }
        }

        public ChallengeExperiment(Experiment exp, IComparer<int> challengeScoresComparer, string sessionId, EltaNix.Multiplayer.DataObjects.Multiplayer.Player player)
            : base(exp.ChunkConfigProducer)
        {
            _exp = exp;
            _sessionId = sessionId;
            _player = player;
            // Copies the laboratory and its runtime data, so the wrapper's base logic sees the
            // same lab as the inner experiment.
            this.Laboratory = exp.Laboratory;
            this.LaboratoryRuntimeData = exp.LaboratoryRuntimeData;
            ChallengeScoresComparer = challengeScoresComparer;
        }



        /// <summary>
        /// The setter skips the write while _exp is null. That is the case for any call made from
        /// the base constructor, because _exp is assigned only in this constructor's body.
        /// </summary>
        public override Chicken.HUD.ProgressDrawer ProgressDrawer { get { return _exp.ProgressDrawer; } set { if (_exp != null) { _exp.ProgressDrawer = value; }; } }
        public override Chicken.Environment.ChunkConfigs.IChunkConfigProducer ChunkConfigProducer { get { return _exp.ChunkConfigProducer; } set { _exp.ChunkConfigProducer = value; } }
        /// <summary>
        /// Reads return the wrapped experiment's counter, while writes go into the wrapper's own
        /// base counter; the two values are kept separately.
        /// </summary>
        public override int ExperimentProgressCounter
        {
            get { return _exp.ExperimentProgressCounter; }
            set
            {
                base.ExperimentProgressCounter = value;

            }
        }
        public override bool CanHealChickenAtCheckpoint { get { return _exp.CanHealChickenAtCheckpoint; } }
        public override string[] ExtraSpriteSheets { get { return _exp.ExtraSpriteSheets; } }
        public override bool GivesLifeAtCheckpoint { get { return _exp.GivesLifeAtCheckpoint; } }
        public override HudConfig HudConfig { get { return _exp.HudConfig; } }
        public override int ValueOfOneGoalPoint { get { return _exp.ValueOfOneGoalPoint; } }

        /// <summary>
        /// Base content loads first, then the wrapped experiment's. Each forwarded hook below keeps
        /// this base-then-inner order.
        /// </summary>
        public override void LoadContent(Textures.ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _exp.LoadContent(sheet);
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            _exp.InitializeExperimentData();
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            _exp.RegisterHandlers();
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            _exp.HandleInput(input);
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            _exp.Update(time);
        }

        public override void DrawAfterTestSubject(GameTime time)
        {
            base.DrawAfterTestSubject(time);
            _exp.DrawAfterTestSubject(time);
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);
            _exp.Draw(time);
        }

        public override void OnCheckpoint()
        {
            base.OnCheckpoint();
            _exp.OnCheckpoint();
        }

        public override void OnDeath()
        {
            base.OnDeath();
            _exp.OnDeath();
        }

        public override void OnFinalDeath()
        {
            base.OnFinalDeath();
            _exp.OnFinalDeath();
        }

        public override void OnFinished()
        {
            base.OnFinished();
            _exp.OnFinished();
        }

        public override void OnRestartFromLastCheckpoint()
        {
            base.OnRestartFromLastCheckpoint();
            _exp.OnRestartFromLastCheckpoint();
        }

        public override void RestartExperiment()
        {
            base.RestartExperiment();
            _exp.RestartExperiment();
        }

        public override void OnTransitionToPillowsStarted()
        {
            base.OnTransitionToPillowsStarted();
            _exp.OnTransitionToPillowsStarted();
        }

        /// <summary>
        /// Empty, so wrapper-level validation awards nothing.
        /// </summary>
        public override void ValidateHypothesis(EMedalType medalType)
        {
            // do nothing
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            _exp.UnregisterHandlers();
        }

        public override void OnActivated()
        {
            base.OnActivated();
            _exp.OnActivated();
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            _exp.OnDeactivated();
        }

        /// <summary>
        /// The lives limit comes entirely from the wrapped experiment.
        /// </summary>
        public override int MaxLives
        {
            get
            {
                return _exp.MaxLives;
            }
        }

        /// <summary>
        /// Only the wrapped experiment tracks the ended run; the base tracking method is not
        /// called.
        /// </summary>
        public override void TrackEndedExperiment()
        {
            _exp.TrackEndedExperiment();
        }
    }
}
