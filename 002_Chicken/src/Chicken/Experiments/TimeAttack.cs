/*
 * Runs a time-attack mode in which a stopwatch counts down each frame. Collecting edible corn adds
 * 0.3 s, or removes 0.3 s while the diseased-corn effect is present, and each checkpoint adds a
 * full checkpoint's time. If time drops below zero, gameplay ends with no progress; if the run
 * finishes, the remaining whole seconds become a score bonus. The chicken cannot die here: a
 * murder attempt is absorbed and turned into a hold plus blinking. Changes to the remaining time
 * go through TimeLeft so the on-screen drawer stays in sync.
 */
using System;
using Chicken.Collectibles;
using Chicken.Environment;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Extensions;
using Chicken.Motions;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;
using Chicken.HUD;
using Chicken.Textures;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework.Input;
using Chicken.Utils;

namespace Chicken.Experiments
{
    class TimeAttack : Experiment
    {
        static readonly TimeSpan TimeForCorn = TimeSpan.FromSeconds(0.3);

        private TimeSpan _timeLeft;
        private TimeSpan _timeForCheckpoint;
        private bool _onTransitionToPillows;

        private TimeSpan TimeLeft
        {
            get
            {
                return _timeLeft;
            }
            // Assigning here also reformats the HUD readout, so LoadContent must have created the
            // drawer first.
            set
            {
                _timeLeft = value;
                _progressDrawer.UpdateSeconds((float)_timeLeft.TotalSeconds);
            }
        }

        public override int ValueOfOneGoalPoint
        {
            get
            {
                return 100;
            }
        }

        private readonly HudConfig _hudConfig = new HudConfig()
        {
            IgnoreLivesViewer = true
        };

        public override HudConfig HudConfig
        {
            get
            {
                return _hudConfig;
            }
        }

        public override bool GivesLifeAtCheckpoint
        {
            get
            {
                return false;
            }
        }

        public TimeAttack(TimeSpan timeForCheckpoint, IChunkConfigProducer iccp)
            : base(iccp)
        {
            // The field is set here, not TimeLeft, because the drawer does not exist yet and the
            // setter would dereference it.
            _timeLeft = timeForCheckpoint;
            _timeForCheckpoint = timeForCheckpoint;
        }

        private TimeProgressDrawer _progressDrawer;
        private ChickenHolder _holder;
        private ChickenBlinker _blinker;

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            ProgressDrawer = _progressDrawer = new TimeProgressDrawer(
                EFont.CartonSixReallyLarge,
                3,
                2
            );

            // Shows the starting time before the first frame, since the constructor set only the
            // field.
            _progressDrawer.UpdateSeconds((float)_timeLeft.TotalSeconds);
            _progressDrawer.Sprite = sheet.GetSprite("Clock_PH");
            _progressDrawer.Sprite.Scale = 0.5f * Vector2.One;

            _holder = new ChickenHolder(TimeSpan.FromSeconds(2));
            _blinker = new ChickenBlinker(TimeSpan.FromSeconds(0.05));
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            GameplayScreen s = GameComponents.Instance.GameplayScreen;

            s.TestSubject.AddMurderInterceptor(TestSubject_AttemptedChickenMurder);

            CollectibleFactory.Collected += Corn_Collected;
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            GameplayScreen s = GameComponents.Instance.GameplayScreen;

            s.TestSubject.RemoveMurderInterceptor(TestSubject_AttemptedChickenMurder);

            CollectibleFactory.Collected -= Corn_Collected;

            _blinker.RemoveId(s.TestSubject);
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();
            // reset the stopwatch
            TimeLeft = _timeForCheckpoint;
            _onTransitionToPillows = false;
        }

        /// <summary>
        /// Every murder attempt is cancelled and hidden from other interceptors. Only an attempt
        /// made while neither holding nor blinking is active starts a hold and a blink lasting the
        /// hold time plus 2 s. Hits during that window cost nothing extra.
        /// </summary>
        private void TestSubject_AttemptedChickenMurder(object sender, AttemptedChickenMurderEventArgs e)
        {
            e.ChickenMustNotDie = true;
            e.StopPropagation = true;

            if (_holder.IsHolding || _blinker.IsTimerRunning) return;

            TestSubject t = (TestSubject)sender;

            _holder.StartHolding(t);
            _blinker.StartBlinking(_holder.HoldTime + TimeSpan.FromSeconds(2), t);
        }

        private void Corn_Collected(CollectibleFactory collectible)
        {
            // Only edible collectibles change the time; all others are ignored.
            if (!collectible.IsEdible) return;

            GameplayScreen gps = GameComponents.Instance.GameplayScreen;

            float deltaTime;
            // While the diseased-corn effect is present, corn costs 0.3 s instead of giving it,
            // and the floating text shows the negative amount.
            if (gps.CollectibleEffectManager.GetEffectForName(EEffect.DiseasedCorn) != null)
            {
                TimeLeft -= TimeForCorn;
                deltaTime = -(float)TimeForCorn.TotalSeconds;
            }
            else
            {
                TimeLeft += TimeForCorn;
                deltaTime = (float)TimeForCorn.TotalSeconds;
            }
            DrawEventString(gps, deltaTime);
        }

        private void DrawEventString(GameplayScreen gps, float deltaTime)
        {
            // Uses one decimal and a trailing S, adding a plus sign only to gains: 0.3 gives
            // "+0.3S" and -0.3 gives "-0.3S", whose minus comes from the number itself.
            string text = (deltaTime > 0 ? "+" : "") + deltaTime.ToString("F1") + "S";
            Vector2 position = gps.TestSubject.Position.WorldToVisual();
            // The text appears 50 pixels above the chicken's screen position, white for gains and
            // light pink for losses.
            Vector2 offset = gps.Camera.WorldToScreen(position) - Vector2.UnitY * 50f;
            Color color = deltaTime > 0 ? Color.White : Color.LightPink;
            gps.EventStringsRenderer.AddString(text, offset, color);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The stopwatch is frozen during the transition to the pillows; the holder and blinker
            // keep updating regardless.
            if (!_onTransitionToPillows)
            {
                UpdateTimeLeft(gameTime);
            }

            UpdateHolderAndBlinker(gameTime);
        }

        private void UpdateTimeLeft(GameTime gameTime)
        {
            TimeLeft -= gameTime.ElapsedGameTime;

            // Only time strictly below zero ends the run. Progress is zeroed so no time bonus
            // counts, and the gameplay screen is told it has ended.
            if (_timeLeft.TotalSeconds < 0)
            {
                ExperimentProgressCounter = 0;
                GameComponents.Instance.GameplayScreen.SetEnded();
            }
        }

        private void UpdateHolderAndBlinker(GameTime time)
        {
            TestSubject t = GameComponents.Instance.GameplayScreen.TestSubject;
            _holder.Update(time, t);
            _blinker.Update(time, t);
        }

        public override void OnCheckpoint()
        {
            base.OnCheckpoint();
            // Adds a full checkpoint's time on top of what remains: 5 s left with a 30 s
            // checkpoint gives 35 s and shows "+30.0S".
            TimeLeft += _timeForCheckpoint;
            GameplayScreen gps = GameComponents.Instance.GameplayScreen;
            DrawEventString(gps, (float)_timeForCheckpoint.TotalSeconds);
        }

        public override void OnTransitionToPillowsStarted()
        {
            base.OnTransitionToPillowsStarted();
            _onTransitionToPillows = true;
        }

        public override void OnFinished()
        {
            base.OnFinished();

            // Remaining seconds are rounded and kept at least 1, so 12.6 s gives 13 and 0.2 s
            // gives 1. At 100 points each, that adds 1300 or 100 to the score before the medal is
            // judged.
            float deltaSeconds = (float)Math.Max(Math.Round(_timeLeft.TotalSeconds), 1);
            ExperimentProgressCounter = (int)deltaSeconds;
            GameplayScreen gps = GameComponents.Instance.GameplayScreen;
            gps.ScoreKeeper.Score += ExperimentProgressCounter * ValueOfOneGoalPoint;
            FinalScore = gps.ScoreKeeper.Score;

            ValidateHypothesis(MedalFromScore(gps.ScoreKeeper.Score));
        }

        public override void RestartExperiment()
        {
            base.RestartExperiment();

            TestSubject t = GameComponents.Instance.GameplayScreen.TestSubject;
            // Ends any hold or blink still running before the timer resets, so a restart begins
            // with the chicken free.
            if (_holder.IsHolding)
            {
                _holder.StopHolding(t);
            }
            if (_blinker.IsTimerRunning)
            {
                _blinker.StopBlinking();
            }
            TimeLeft = _timeForCheckpoint;
            _onTransitionToPillows = false;
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            // Saves the remaining time as ticks so it survives tombstoning; OnActivated reads it
            // back, or uses a full checkpoint's time when nothing was stored.
            this.StoreGameplayData("TimeLeft", _timeLeft.Ticks);
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // Writes the field directly, so the readout keeps its old text until the next TimeLeft
            // assignment in Update.
            _timeLeft = TimeSpan.FromTicks(this.GetTombstonedOrDefault("TimeLeft", _timeForCheckpoint.Ticks));
        }

        public override string AnimationClipPath
        {
            get
            {
                return "results_countdown";
            }
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);

            // The results animation counts from the progress counter set in OnFinished, with the
            // clock image swapped in as the counted item.
            this.scoreCount = this.ExperimentProgressCounter;
            renderer.ReplaceLayerValue(LayerType.Effect, "count_item", "clock_PH");
        }

        public override int UpdateClipRenderer(ClipRenderer renderer, float elapsedSeconds, out float progressToNextIncrease)
        {
            return base.UpdateDecreasingClipRenderer(renderer, elapsedSeconds, out progressToNextIncrease);
        }
    }
}
