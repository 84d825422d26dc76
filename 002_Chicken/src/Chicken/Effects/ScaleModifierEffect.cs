/*
 * Base for effects that resize the chicken. While Transition runs, Update sets the chicken's scale
 * to its value, keeps the body at the saved impact point offset along the contact normal, and
 * holds its rotation. Once the transition finishes, it restores the saved velocities a single
 * time. In the last quarter second it starts a transition back to scale 1, and in the last fifth
 * of the duration it wobbles only the drawn scale. Each doubling bumps a counter used for
 * per-doubling score multiplier keys, all of which are removed at the end.
 */
using Microsoft.Xna.Framework;
using System;
using Jalnonor.Games.Common.Utils;
using Chicken.Utils;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Chicken.Textures;

namespace Chicken.Effects
{
    internal abstract class ScaleModifierEffect : CollectibleEffect
    {
        protected static readonly TimeSpan ScalingOnTime = TimeSpan.FromSeconds(0.25);
        protected static readonly TimeSpan ScalingOffTime = TimeSpan.FromSeconds(0.25);
        private const float WobbleRelativeDeviation = 0.15f;
        /// <summary>
        /// Static, so when set it stops every scale effect's EndEffect from resetting the scale.
        /// </summary>
        public static bool DoNotResetScale = false;

        protected Transition1D Transition = new Transition1D(0, 1);

        protected int _timesDoubled;

        /// <summary>
        /// Starts as true, so that the first finished transition restores the saved velocities; it
        /// is set again when the scale-back begins.
        /// </summary>
        protected bool wasShrinkingOrGrowing = true;

        /// <summary>
        /// Static, so every instance shares the value from the most recent LoadContent; with a
        /// ten-second Duration it is two seconds.
        /// </summary>
        protected static TimeSpan WobblyTime;

        private float _wobbleDeviation;

        private float _wobbleOrigin;

        private Sinner _sinner;

        private bool _isNearEnd = false;

        Vector2 _velocityBeforeEffect;

        Vector2 _positionOnCollectibleImpact;

        float _angularVelocityBeforeEffect;

        float _rotationBeforeEffect;

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            _sinner = new Sinner();

            WobblyTime = TimeSpan.FromSeconds(Duration.TotalSeconds / 5);
        }

        public override void StartEffect()
        {
            base.StartEffect();
            _sinner.StopSinning();

            _timesDoubled = 0;
        }

        /// <summary>
        /// Update reads these values while Transition runs, so this has to be called before a
        /// transition starts.
        /// </summary>
        protected void SavePositionAndVelocity(TestSubject ts)
        {
            _velocityBeforeEffect = ts.Snowman.Body.GetLinearVelocity();
            _angularVelocityBeforeEffect = ts.Snowman.Body.GetAngularVelocity();
            _positionOnCollectibleImpact = ts.Position;
            _rotationBeforeEffect = ts.Snowman.Body.Rotation;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            Transition.Update(time);

            TestSubject testSubject = GameComponents.Instance.GameplayScreen.TestSubject;

            if (!testSubject.IsDead)
            {
                if (!Transition.IsFinished)
                {
                    // For example, with Transition.Value 1.5 and Scale 1, the delta is 0.5, so the
                    // chicken is placed 0.525 along the contact normal from the impact point. The
                    // position is recomputed from the saved point each frame, not accumulated.
                    float scaleDelta = Transition.Value - testSubject.Scale;

                    //This ensures the chicken will not be lifted off the ground because of
                    //small terrain gaps
                    testSubject.Position = _positionOnCollectibleImpact +
                                            testSubject.Snowman.ContactsNormal() * scaleDelta * 1.05f;
                    testSubject.Scale = Transition.Value;

                    // Rotation is pinned to its value at impact while the size changes.
                    testSubject.Snowman.Body.Rotation = _rotationBeforeEffect;
                }
                else if (wasShrinkingOrGrowing)
                {
                    wasShrinkingOrGrowing = false;
                    testSubject.Snowman.Body.SetLinearVelocity(_velocityBeforeEffect);
                    testSubject.Snowman.Body.SetAngularVelocity( _angularVelocityBeforeEffect);
                }
            }

            if (RemainingTime <= ScalingOnTime)
            {
                if (!_isNearEnd)
                {
                    _isNearEnd = true;
                    wasShrinkingOrGrowing = true;
                    // Scales from the current size back to 1 over the final 0.25 seconds, keeping
                    // the position and velocity saved at this moment.
                    Transition.SetNewParameters(testSubject.Scale, 1f, ScalingOnTime);
                    SavePositionAndVelocity(testSubject);
                }
            }
            else
            {
                // Clearing this when RemainingTime rises again lets a doubled effect scale back a
                // second time.
                _isNearEnd = false;
            }

            TryToWobble(time);
        }

        public override void DoubleEffect()
        {
            base.DoubleEffect();

            if (_sinner.IsSinning)
            {
                // The wobble only changes the drawn scale, so the physics scale is set back to the
                // wobble's origin before the wobble stops.
                GameComponents.Instance.GameplayScreen.TestSubject.Scale = _wobbleOrigin;
                _sinner.StopSinning();
            }
            _timesDoubled++;
        }



        private string ExtraMultiplierKey(int index)
        {
            // The key has the form Name-Doubled-index, one for each doubling count.
            return Name + "-Doubled-" + index;
        }

        protected void AddExtraMultiplier()
        {
            GameplayScreen screen = GameComponents.Instance.GameplayScreen;

            // Uses the doubling count at call time, so each doubling adds its own key.
            string key = ExtraMultiplierKey(_timesDoubled);

            screen.ScoreKeeper.Multiplier.Add(key, Multiplier);
        }

        private void TryToWobble(GameTime time)
        {
            // There is no wobble while a grow, shrink or scale-back is in progress.
            if (_isNearEnd || wasShrinkingOrGrowing)
            {
                return;
            }

            _sinner.Update(time);

            TestSubject testSubject = GameComponents.Instance.GameplayScreen.TestSubject;

            if (RemainingTime <= WobblyTime && !_sinner.IsSinning)
            {
                _sinner.StartSinning(TimeSpan.FromSeconds(0.3),
                                      1,
                                      0);
                // The amplitude is 15% of the distance from normal size: 0.15 at scale 2, 0.075 at
                // scale 0.5, and zero at scale 1.
                _wobbleDeviation = Math.Abs(testSubject.Scale - 1) * WobbleRelativeDeviation;
                _wobbleOrigin = testSubject.Scale;
            }

            if (_sinner.IsSinning)
            {
                float wobbleValue = _wobbleOrigin + _sinner.Value * _wobbleDeviation;

                testSubject.ChickenGraphics.ChickenScale = wobbleValue;
            }
        }


        public override void EndEffect()
        {
            base.EndEffect();
            TestSubject testSubject = GameComponents.Instance.GameplayScreen.TestSubject;

            if (!DoNotResetScale && !testSubject.IsDead)
            {
                testSubject.Scale = 1;
            }

            RemoveExtraMultipliers();
            _timesDoubled = 0;
        }

        private void RemoveExtraMultipliers()
        {
            GameplayScreen screen = GameComponents.Instance.GameplayScreen;

            // The loop covers indices 0 through _timesDoubled inclusive, which includes every
            // index AddExtraMultiplier could have used.
            for (int i = 0; i <= _timesDoubled; i++)
            {
                string key = ExtraMultiplierKey(i);

                screen.ScoreKeeper.Multiplier.Remove(key);
            }
        }
    }
}
