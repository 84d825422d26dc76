/*
 * Shrinks the player to half scale for ten seconds through the scale transition inherited from
 * ScaleModifierEffect. Each repeat pickup shrinks the player further and restarts the timer. Once
 * the doubling count passes 2, the chicken is killed instead.
 */
using Chicken.Collectibles;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using System;

namespace Chicken.Effects.Physics
{
    class ShrinkRayEffect : ScaleModifierEffect
    {
        public override EEffect Name
        {
            get { return EEffect.ShrinkRay; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(10); }
        }

        protected override GameplaySounds? ActivatedSound
        {
            get
            {
                return GameplaySounds.Shrink;
            }
        }

        public ShrinkRayEffect()
        {
            ShrinkFactor = .5f;
        }

        public float ShrinkFactor { get; set; }

        public override void StartEffect()
        {
            base.StartEffect();

            TestSubject testSubject = GameComponents.Instance.GameplayScreen.TestSubject;
            
            // No transition is started on this path.
            if (_timesDoubled > 2)
            {
                GameComponents.Instance.GameplayScreen.TestSubject.KillChicken(Name.ToString());
                return;
            }

            SavePositionAndVelocity(testSubject);
            wasShrinkingOrGrowing = true;
            // Example: scale 1.0 with factor 0.5 goes to 0.5 over ScalingOnTime.
            Transition.SetNewParameters(testSubject.Scale, testSubject.Scale * ShrinkFactor, ScalingOnTime);
        }

        public override void DoubleEffect()
        {
            base.DoubleEffect();

            // Gives a full ten seconds from this pickup rather than adding to what was left.
            RemainingTime = Duration;

            TestSubject testSubject = GameComponents.Instance.GameplayScreen.TestSubject;
            if (_timesDoubled > 2)
            {
                GameComponents.Instance.GameplayScreen.TestSubject.KillChicken(Name.ToString());
                return;
            }

            float newScale;
            // if chicken is currently shrinking make the target value smaller
            if (!Transition.IsFinished && Transition.EndValue < Transition.Value)
            {
                // Example: while shrinking from 1.0 toward 0.5, a repeat pickup moves the target
                // to 0.25 and adds one ScalingOnTime, so the shrink continues without a jump.
                newScale = ShrinkFactor * Transition.EndValue;
                Transition.EndValue = newScale;
                Transition.TotalTime += ScalingOnTime;
            }
            else // just scale down the current value
            {
                // With no shrink under way, the target is half the current scale, starting from
                // the transition's current value.
                newScale = ShrinkFactor * testSubject.Scale;
                Transition.SetNewParameters(Transition.Value, newScale, ScalingOnTime);
            }

            AddExtraMultiplier();

            SavePositionAndVelocity(testSubject);
            wasShrinkingOrGrowing = true;
        }
    }
}
