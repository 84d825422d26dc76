/*
 * Runs a challenge in which the chicken cannot die and progress counts spins reported by
 * FrozenEffect. Each murder attempt is intercepted: the chicken is held, then blinks for a while,
 * and later attempts are ignored until the blink ends. LoadContent must run before Update,
 * restarts or any intercepted attempt, because all of them use the holder and blinker it creates.
 * RegisterHandlers and UnregisterHandlers attach and detach the same spin handler and murder
 * interceptor.
 */
using Chicken.Effects.Butchery;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.HUD;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Chicken.Utils;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments.Challenge
{
    internal class GreuceanuChallenge : Experiment
    {
        #region Fields and properties

        /// <summary>
        /// Cached singleton used when reporting the finished run.
        /// </summary>
        private readonly GameComponents _components = GameComponents.Instance;

        private CountProgressDrawer _progressDrawer;
        private ChickenHolder _holder;
        private ChickenBlinker _blinker;

        public override int MaxLives
        {
            get { return 3; }
        } 

        private readonly HudConfig _hudConfig = new HudConfig
        {
            IgnoreLivesViewer = true,
            IgnoreScoreViewer = true,
        };
        public override HudConfig HudConfig
        {
            get { return _hudConfig; }
        }
        #endregion

        public GreuceanuChallenge(IChunkConfigProducer iccp)
            : base(iccp)
        {
            // The drawer is created here, not in LoadContent, so the counter setter can update it
            // from the start.
            ProgressDrawer = _progressDrawer = new CountProgressDrawer();
        }

        public override bool GivesLifeAtCheckpoint
        {
            get { return false; }
        }

        public override void  LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            // Goes through the overriding setter, so the drawer shows zero spins for a fresh load.
            ExperimentProgressCounter = 0;
            _progressDrawer.CountItem = sheet.GetSprite("FrozenChicken");
            _progressDrawer.CountItem.Scale = 0.15f * Vector2.One;

            // A hold of two seconds; the blinker below toggles every 0.05 seconds.
            _holder = new ChickenHolder(System.TimeSpan.FromSeconds(2));
            _blinker = new ChickenBlinker(System.TimeSpan.FromSeconds(0.05));

        }

        #region Handlers

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            
            FrozenEffect.SpinDetected += FrozenEffect_SpinDetected;
            GameplayScreen screen = GameComponents.Instance.GameplayScreen;
            // The interceptor is added with priority argument 0, and only on the screen's current
            // TestSubject, which is why the handler can cast its sender to TestSubject.
            screen.TestSubject.AddMurderInterceptor(TestSubject_AttemptedChickenMurder, 0);
        }

        void FrozenEffect_SpinDetected()
        {
            // Each detected spin adds one, and the setter pushes the new total to the progress
            // drawer.
            ExperimentProgressCounter += 1;
        }

        public override void  UnregisterHandlers()
        {
            base.UnregisterHandlers();

            GameplayScreen screen = GameComponents.Instance.GameplayScreen;
            FrozenEffect.SpinDetected -= FrozenEffect_SpinDetected;
            screen.TestSubject.RemoveMurderInterceptor(TestSubject_AttemptedChickenMurder);
            // Clears any blink state the blinker still holds for this chicken once the challenge
            // stops listening.
            _blinker.RemoveId(screen.TestSubject);
        }

        public override void OnCheckpoint()
        {
            base.OnCheckpoint();
            TestSubject chicken = GameComponents.Instance.GameplayScreen.TestSubject;
            // Adds at most one life per checkpoint, capped at MaxLives. A chicken with 2 lives
            // goes to 3, and one with 3 stays at 3.
            if (chicken.NumberOfLives < MaxLives)
            {
                chicken.NumberOfLives++;
            }
        }

        private void TestSubject_AttemptedChickenMurder(object sender, AttemptedChickenMurderEventArgs e)
        {
            // Both flags are set before the guard, so an attempt made during an active hold or
            // blink is still cancelled and stops propagation.
            e.ChickenMustNotDie = true;
            e.StopPropagation = true;
            if (_holder.IsHolding || _blinker.IsTimerRunning)
            {
                return;
            }
            TestSubject chicken = (TestSubject) sender;
            _holder.StartHolding(chicken);
            // The blink runs for HoldTime plus two seconds, so the blinker keeps the guard above
            // true for two seconds after the hold ends.
            _blinker.StartBlinking(_holder.HoldTime + System.TimeSpan.FromSeconds(2), chicken);
        }
        #endregion

        public override int ExperimentProgressCounter
        {
            get
            {
                return base.ExperimentProgressCounter;
            }
            set
            {
                // Stores the value in the base, then mirrors it on the drawer so the HUD count
                // always matches the stored counter.
                base.ExperimentProgressCounter = value;
                _progressDrawer.UpdateCount(value);
            }
        }

        public override void Update(Microsoft.Xna.Framework.GameTime time)
        {
            base.Update(time);
            // Advances the hold and blink timers with game time on every frame after the base
            // update.
            UpdateHolderAndBlinker(time);
        }

        #region Restart, Tracking

        private void UpdateHolderAndBlinker(GameTime time)
        {
            TestSubject chicken = GameComponents.Instance.GameplayScreen.TestSubject;
            _holder.Update(time, chicken);
            _blinker.Update(time, chicken);
        }

        public override void RestartExperiment()
        {
            base.RestartExperiment();
            TestSubject chicken = GameComponents.Instance.GameplayScreen.TestSubject;
            // Stops an active hold or blink so a restarted run does not begin frozen or blinking.
            if (_holder.IsHolding)
            {
                _holder.StopHolding(chicken);
            }
            if(_blinker.IsTimerRunning)
            {
                _blinker.StopBlinking();
            }
        }

        public override void TrackEndedExperiment()
        {
            GameplayScreen gameplayScreen = _components.GameplayScreen;
            // Reports the spin count and play time in whole seconds. The cast truncates, so 59.9
            // seconds is sent as 59.
            _components.AnalyticsTracker
                       .TrackFinishedGreuceanuChallenge(Name, gameplayScreen.TheSeed, ExperimentProgressCounter, (int) gameplayScreen.PlayTime.TotalSeconds);
        } 
        #endregion
    }
}
