/*
 * Keeps the game's score, corn count, count of non-corn collectibles and death count in one model
 * object, and applies a multiplier stack to points. OnActivated must run first. It creates the
 * multiplier and either restores the model saved by OnDeactivated or starts a fresh one. Until
 * then the properties have no model to read and Reset has no multiplier to clear. AddCorn and
 * GiveBonusScore both send points through the Score setter, which clamps the value, notifies
 * subscribers and checks an achievement. Event subscription uses a compare-and-swap loop rather
 * than a lock.
 */
#region

using Chicken.Achievements;
using Chicken.Collectibles;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Microsoft.Xna.Framework;
using System;

#endregion

namespace Chicken.Score
{
    /// <summary>
    /// Stores and updates the score, the multiplier and some other values
    /// </summary>
    public class ScoreKeeper
    {
        #region Nested type: CornCountChangedEventArgs

        /// <summary>
        /// One instance of this is reused for every corn notification, so handlers should copy the
        /// two values rather than keep the object.
        /// </summary>
        public class CornCountChangedEventArgs : EventArgs
        {
            public int OldCornCount;
            public int NewCornCount;
        }
        #endregion

        #region Nested type: MultiplierChangedEventArgs

        public class MultiplierChangedEventArgs : EventArgs
        {
            public int OldMultiplier;
            public int NewMultiplier;
        }
        #endregion

        #region Nested type: ScoreChangedEventArgs

        public class ScoreChangedEventArgs : EventArgs
        {
            public int OldScore;
            public int NewScore;
        }
        #endregion

        #region Nested type: ScoreKeeperModel

        /// <summary>
        /// Represents the data tombstoned from scorekeeper
        /// </summary>
        public class ScoreKeeperModel
        {
            /// <summary>
            /// All four counters live here rather than in ScoreKeeper, so the whole state can be
            /// stored and restored as one object when tombstoning.
            /// </summary>
            public int CornCount;
            public int Score;
            public int CollectedNb;
            public int DeathsNb;

            public void Reset()
            {
                // Zeroes the counters in place, so anything holding this instance keeps the same
                // object.
                CornCount = Score = CollectedNb = DeathsNb = 0;
            }
        }
        #endregion

        /// <summary>
        /// Null until OnActivated or Reset assigns it; every counter property reads and writes
        /// through it.
        /// </summary>
        private ScoreKeeperModel _model;

        /// <summary>
        /// These argument objects are shared by OnScoreChanged and OnCornCountChanged, and each
        /// notification overwrites their fields. A handler that keeps the object later sees newer
        /// values, not the ones it was called with.
        /// </summary>
        ScoreChangedEventArgs scoreChangedArguments = new ScoreChangedEventArgs();
        CornCountChangedEventArgs cornChangedArguments = new CornCountChangedEventArgs();

        public int CornCount
        {
            get
            {
                return _model.CornCount;
            }
            set
            {
                int oldValue = _model.CornCount;
                // Assigning the current value again does nothing and raises no event.
                if (oldValue == value)
                {
                    return;
                }
                _model.CornCount = value;
                OnCornCountChanged(oldValue, value);
            }
        }

        /// <summary>
        /// A stack of values by which the score is multiplied
        /// </summary>
        public ValueStack<string, int> Multiplier;

        /// <summary>
        /// The current amount of points
        /// </summary>
        public int Score
        {
            get
            {
                return _model.Score;
            }
            set
            {
                // Negative results are clamped before the comparison. A score of 3 given a -5
                // bonus becomes 0, and subscribers see 3 to 0. A score already at 0 that takes a
                // penalty raises nothing.
                if (value < 0)
                {
                    value = 0;
                }
                int oldValue = _model.Score;
                if (oldValue == value)
                {
                    return;
                }
                _model.Score = value;
                OnScoreChanged(oldValue, value);
                // The achievement check runs only when the score actually changed, and only after
                // subscribers were notified.
                AchievementsTracker.CheckExpertChicken(value);
            }
        }

        public int CollectedNb
        {
            get
            {
                return _model.CollectedNb;
            }
            set
            {
                // Writes straight to the model, with no event and no range check; DeathsNb behaves
                // the same way.
                _model.CollectedNb = value;
            }
        }

        /// <summary>
        /// How many times the chicken has died
        /// </summary>
        public int DeathsNb
        {
            get
            {
                return _model.DeathsNb;
            }
            set
            {
                _model.DeathsNb = value;
            }
        }

        /// <summary>
        /// Backing delegate for ScoreChanged; the custom accessors below update it with a
        /// compare-and-swap loop.
        /// </summary>
        event EventHandler<ScoreChangedEventArgs> _scoreChanged;
        public event EventHandler<ScoreChangedEventArgs> ScoreChanged
        {
            add
            {
                EventHandler<ScoreChangedEventArgs> original;
                EventHandler<ScoreChangedEventArgs> desired;

                // Reads the current delegate, builds the combined one, and stores it only if the
                // field still holds what was read. If another thread changed it in between, the
                // loop retries, so a concurrent subscription is not overwritten.
                do
                {
                    original = _scoreChanged;
                    desired = (EventHandler<ScoreChangedEventArgs>)Delegate.Combine(original, value);
                } while (original != System.Threading.Interlocked.CompareExchange<EventHandler<ScoreChangedEventArgs>>(ref _scoreChanged, desired, original));
            }
            remove
            {
                EventHandler<ScoreChangedEventArgs> original;
                EventHandler<ScoreChangedEventArgs> desired;

                // Same retry loop as add, removing the handler instead of combining it.
                do
                {
                    original = _scoreChanged;
                    desired = (EventHandler<ScoreChangedEventArgs>)Delegate.Remove(original, value);
                } while (original != System.Threading.Interlocked.CompareExchange<EventHandler<ScoreChangedEventArgs>>(ref _scoreChanged, desired, original));
            }
        }

        event EventHandler<CornCountChangedEventArgs> _cornCountChanged;
        public event EventHandler<CornCountChangedEventArgs> CornCountChanged
        {
            add
            {
                EventHandler<CornCountChangedEventArgs> original;
                EventHandler<CornCountChangedEventArgs> desired;

                // Same compare-and-swap pattern as ScoreChanged, applied to the corn event.
                do
                {
                    original = _cornCountChanged;
                    desired = (EventHandler<CornCountChangedEventArgs>)Delegate.Combine(original, value);
                } while (original != System.Threading.Interlocked.CompareExchange<EventHandler<CornCountChangedEventArgs>>(ref _cornCountChanged, desired, original));
            }
            remove
            {
                EventHandler<CornCountChangedEventArgs> original;
                EventHandler<CornCountChangedEventArgs> desired;

                do
                {
                    original = _cornCountChanged;
                    desired = (EventHandler<CornCountChangedEventArgs>)Delegate.Remove(original, value);
                } while (original != System.Threading.Interlocked.CompareExchange<EventHandler<CornCountChangedEventArgs>>(ref _cornCountChanged, desired, original));
            }
        }

        /// <summary>
        /// Singleton handle that GiveBonusScore uses to reach the gameplay screen's test subject,
        /// camera and event-string renderer.
        /// </summary>
        private GameComponents _components = GameComponents.Instance;

        #region Constructors

        public ScoreKeeper()
        {
            // Corn adds 0 to CollectedNb and every other collectible adds 1, so CollectedNb counts
            // only non-corn items. Corn is counted separately through AddCorn.
            CollectibleFactory.Collected += (c) => { CollectedNb += (c.Name == ECollectible.Corn) ? 0 : 1; };
        }
        #endregion

        #region Scoring

        /// <summary>
        /// Adds a corn to the corn list and updates the score as a result.
        /// </summary>
        public void AddCorn()
        {
            // Each corn adds the current multiplier value as points. With a multiplier of 3, one
            // corn raises CornCount by 1 and Score by 3, which fires both change events.
            this.CornCount++;
            this.Score += this.Multiplier.Value; 
        }

        /// <summary>
        /// Gives a bonus score to the chicken
        /// </summary>
        /// <param name="amount">
        /// The amount.
        /// </param>
        /// <param name="ignoreMultiplier">Only add without using the multiplier</param>
        /// <param name="displayScore">false: the score is added without showing the "+nP" string</param>
        public void GiveBonusScore(int amount, bool ignoreMultiplier = false, bool displayScore = true)
        {
            // The text is placed at the test subject's position as mapped by WorldToVisual, minus
            // the camera position.
            GiveBonusScore(amount, _components.GameplayScreen.TestSubject.Position.WorldToVisual() - _components.GameplayScreen.Camera.Position.ToVector2(), ignoreMultiplier, displayScore);
        }

        public void GiveBonusScore(int amount, Vector2 position, bool ignoreMultiplier = false, bool displayScore = true)
        {
            // ignoreMultiplier forces a factor of 1. Otherwise an amount of 10 with a multiplier
            // of 3 adds 30 points.
            int mult = ignoreMultiplier ? 1 : Multiplier.Value;
            this.Score += amount * mult;

            // The displayed text uses the unmultiplied amount, so the example above shows "+10P"
            // even though 30 points were added.
            string message = "+" + amount.ToString() + "P";
            Color color = Color.White;
            // A negative total drops the plus sign, since amount.ToString already carries the
            // minus, and switches to pink; an amount of -5 shows as "-5P".
            if (amount * mult < 0)
            {
                message = amount.ToString() + "P";
                color = Color.LightPink;
            }
            if (displayScore)
            {
                GameComponents.Instance.GameplayScreen.EventStringsRenderer.AddString(message, position, color);
            }
        }

        #endregion //Scoring

        #region Update

        public void Update(GameTime time)
        {
        }
        #endregion //Update

        /// <summary>
        /// Raises ScoreChanged with a fresh argument object that reports 0 as the old score. It
        /// fires even if the score has not changed, so listeners receive the current score whatever
        /// happened before.
        /// </summary>
        public void ForceScoreChangeNotification()
        {
            if (_scoreChanged != null)
            {
                _scoreChanged(this, new ScoreChangedEventArgs() {OldScore = 0, NewScore = this.Score});
            }
        }

        #region event handlers

        public void OnActivated(int baseEvilness)
        {
            // A new multiplier stack is built on every activation, created with 1 and a product
            // accumulator. Entries pushed before deactivation are not carried over; only the model
            // is.
            Multiplier = new ValueStack<string, int>(1, (int accum, int x) => accum * x);

            // Restores the model saved by OnDeactivated when tombstoned data exists; otherwise
            // every counter starts at zero.
            _model = TombstoningExtensions.HasTombstonedData(this, "") ?
                TombstoningExtensions.GetTombstoned<ScoreKeeperModel>(this, "", true)
                : new ScoreKeeperModel();
        }

        public void UnloadContent()
        {
        }

        internal void OnDeactivated()
        {
            // Stores only the model; the multiplier stack is not part of the saved data.
            TombstoningExtensions.StoreGameplayData(this, "", _model);
        }

        private void OnScoreChanged(int oldValue, int newValue)
        {
            if (_scoreChanged != null)
            {
                scoreChangedArguments.OldScore = oldValue;
                scoreChangedArguments.NewScore = newValue;
                _scoreChanged(this, scoreChangedArguments);
            }
        }

        private void OnCornCountChanged(int oldValue, int newValue)
        {
            if (_cornCountChanged != null)
            {
                cornChangedArguments.OldCornCount = oldValue;
                cornChangedArguments.NewCornCount = newValue;
                _cornCountChanged(this, cornChangedArguments);
            }
        }

        #endregion //event handlers

        internal void Reset()
        {
            // Needs Multiplier to exist already, so OnActivated must have run first. The model is
            // created if missing, and otherwise zeroed in place.
            Multiplier.Clear();
            if (_model == null)
            {
                _model = new ScoreKeeperModel();
            }
            else
            {
                _model.Reset();
            }
        }
    }

}
