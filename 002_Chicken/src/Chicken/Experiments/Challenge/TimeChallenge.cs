/*
 * Times a run from InitializeExperimentData until the transition to pillows starts, shows the
 * elapsed seconds on a clock drawer, and uses the whole seconds as the final score. Death is
 * replaced by a three-second hold followed by blinking, as in the other challenges. LoadContent
 * must run before InitializeExperimentData and Update, because the TimeSpent setter writes to the
 * drawer and Update drives the holder and blinker that LoadContent creates.
 */
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Extensions;
using Chicken.HUD;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Chicken.Utils;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments.Challenge
{
    internal class TimeChallenge : Experiment
    {

        private System.TimeSpan _timeSpent;
        /// <summary>
        /// Each assignment, including the += in Update, forwards the total seconds to the drawer,
        /// so the clock on screen follows every change.
        /// </summary>
        private System.TimeSpan TimeSpent
        {
            get
            {
                return _timeSpent;
            }
            set
            {
                _timeSpent = value;
                _progressDrawer.UpdateSeconds((float)_timeSpent.TotalSeconds);
            }
        }
        /// <summary>
        /// Freezes the timer once set. It is reset only in InitializeExperimentData.
        /// </summary>
        private bool _onTransitionToPillows;

        private ChickenHolder _holder;
        private ChickenBlinker _blinker;

        private TimeProgressDrawer _progressDrawer;

        private readonly HudConfig _hudConfig = new HudConfig
        {
            IgnoreLivesViewer = true,
            IgnoreMultiplierViewer = true,
            IgnoreScoreViewer = true,
        };

        public override HudConfig HudConfig
        {
            get { return _hudConfig; }
        }

        public override bool GivesLifeAtCheckpoint
        {
            get { return false; }
        }

        public TimeChallenge(IChunkConfigProducer iccp) : 
            base(iccp)
        {
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            // The drawer is assigned to both the base ProgressDrawer and the typed field, so the
            // base draws it and this class can update its seconds.
            ProgressDrawer = _progressDrawer = new TimeProgressDrawer(EFont.CartonSixReallyLarge, 3, 2);
            _progressDrawer.Sprite = sheet.GetSprite("Clock_PH");
            _progressDrawer.Sprite.Scale = 0.5f * Vector2.One;

            // A hold of three seconds; the blinker toggles every 0.05 seconds.
            _holder = new ChickenHolder(System.TimeSpan.FromSeconds(3));
            _blinker = new ChickenBlinker(System.TimeSpan.FromSeconds(0.05));

        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();
            // Clearing the flag before zeroing the time lets a new run count again after the last
            // one reached the pillows.
            _onTransitionToPillows = false;
            TimeSpent = System.TimeSpan.Zero;
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            base.Update(gameTime);
            // Time stops accruing once the pillows transition starts, but the holder and blinker
            // keep updating so a hold still in progress can finish.
            if (!_onTransitionToPillows)
            {
                TimeSpent += gameTime.ElapsedGameTime;
            }
            UpdateHolderAndBlinker(gameTime);
        }

        private void UpdateHolderAndBlinker(GameTime time)
        {
            TestSubject chicken = GameComponents.Instance.GameplayScreen.TestSubject;
            _holder.Update(time, chicken);
            _blinker.Update(time, chicken);
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            GameplayScreen screen = GameComponents.Instance.GameplayScreen;
            screen.TestSubject.AddMurderInterceptor(TestSubject_AttemptedChickenMurder, 0);
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            GameplayScreen screen = GameComponents.Instance.GameplayScreen;
            screen.TestSubject.RemoveMurderInterceptor(TestSubject_AttemptedChickenMurder);
            _blinker.RemoveId(screen.TestSubject);
        }

        private void TestSubject_AttemptedChickenMurder(object sender, AttemptedChickenMurderEventArgs e)
        {
            // Both flags are set before the guard, so an attempt during an active hold or blink is
            // still cancelled and stops propagation.
            e.ChickenMustNotDie = true;
            e.StopPropagation = true;
            if (_holder.IsHolding || _blinker.IsTimerRunning)
            {
                return;
            }
            TestSubject chicken = (TestSubject) sender;
            _holder.StartHolding(chicken);
            // The blink lasts HoldTime plus three seconds, so the guard above stays true for three
            // seconds after the hold.
            _blinker.StartBlinking(_holder.HoldTime + System.TimeSpan.FromSeconds(3), chicken);
        }

        public override void OnTransitionToPillowsStarted()
        {
            base.OnTransitionToPillowsStarted();
            _onTransitionToPillows = true;
        }

        public override void OnFinished()
        {
            base.OnFinished();
            // Truncates to whole seconds. A run of 83.7 seconds scores 83.
            FinalScore = (int)TimeSpent.TotalSeconds;
        }

        public override int ExperimentProgressCounter
        {
            get
            {
                // Derived from TimeSpent, so the value written through the setter below does not
                // change what is read here.
                return (int)TimeSpent.TotalSeconds;
            }
            set
            {
                base.ExperimentProgressCounter = value;
            }
        }

        public override void TrackEndedExperiment()
        {
            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen; 
            // Reports the screen's PlayTime rather than TimeSpent, so time spent after the pillows
            // transition started is included.
            GameComponents.Instance.AnalyticsTracker
                          .TrackFinishedTimeAttackChallenge(Name, gameplayScreen.TheSeed, (int) gameplayScreen.PlayTime.TotalSeconds);

        }
    }
}
