/*
 * Grows the chicken in steps as sausages are collected, for fifteen seconds after the last one.
 * StartEffect starts a scale transition to the first target. DoubleEffect counts another sausage,
 * restarts the timer, adds a multiplier for the first five, and retargets or extends the
 * transition. EndEffect puts the scale back to 1 and reports the count for the sausage-eater
 * achievement.
 */
using System;
using Chicken.Player;
using Chicken.Sounds;

namespace Chicken.Effects.Butchery
{
    class SausageEffect : ScaleModifierEffect
    {
        /// <summary>
        /// Target scales for one to five sausages; any further sausage stays at 2.5.
        /// </summary>
        private static readonly float[] TargetChickenScales = new[] {1.4f, 1.8f, 2.1f, 2.3f, 2.5f};

        public override EEffect Name
        {
            get
            {
                return EEffect.Sausage;
            }
        }

        public override TimeSpan Duration
        {
            get
            {
                return TimeSpan.FromSeconds(15);
            }
        }

        #region ScaleModifierEffect members

        protected override GameplaySounds? ActivatedSound
        {
            get
            {
                return GameplaySounds.Grow;
            }
        }

        #endregion

        private int _nbOfSausagesOnPlayer;

        private float TargetChickenScale(int nbSausages)
        {
            // The index is clamped to the last entry: with 7 sausages, Min(6, 4) gives index 4,
            // which is scale 2.5.
            int idx = Math.Min(nbSausages - 1, TargetChickenScales.Length - 1);
            return TargetChickenScales[idx];
        }

        private bool ShouldScale(int nbSausages)
        {
            // True for 1 to 5 sausages; from the sixth on, the maximum scale has already been
            // targeted.
            return nbSausages - 1 < TargetChickenScales.Length;
        }

        public override void StartEffect()
        {
            base.StartEffect();
            _nbOfSausagesOnPlayer = 1;
            TestSubject subject = GameComponents.Instance.GameplayScreen.TestSubject;
            SavePositionAndVelocity(subject);
            wasShrinkingOrGrowing = true;
            float targetScale = TargetChickenScale(_nbOfSausagesOnPlayer);
            Transition.SetNewParameters(subject.Scale, targetScale, ScalingOnTime);
        }

        public override void DoubleEffect()
        {
            base.DoubleEffect();
            // Each extra sausage restarts the full fifteen seconds.
            RemainingTime = Duration;
            _nbOfSausagesOnPlayer++;

            // Same test as ShouldScale: only the first five sausages add a multiplier.
            if (_nbOfSausagesOnPlayer - 1 < TargetChickenScales.Length)
                AddExtraMultiplier();

            TestSubject subject = GameComponents.Instance.GameplayScreen.TestSubject;
            if (!Transition.IsFinished)
            {
                SavePositionAndVelocity(subject);
                wasShrinkingOrGrowing = true;
                float targetScale = TargetChickenScale(_nbOfSausagesOnPlayer);
                // While growing, the running transition is retargeted and lengthened by another
                // ScalingOnTime. Otherwise a new transition starts from the current value.
                if (Transition.EndValue > Transition.Value)
                {
                    Transition.EndValue = targetScale;
                    Transition.TotalTime += ScalingOnTime;
                }
                else
                    Transition.SetNewParameters(Transition.Value, targetScale, ScalingOnTime);
            }
            else
            {
                // With the transition finished, the scale only changes if a higher target exists.
                if (ShouldScale(_nbOfSausagesOnPlayer))
                {
                    SavePositionAndVelocity(subject);
                    wasShrinkingOrGrowing = true;
                    float targetScale = TargetChickenScale(_nbOfSausagesOnPlayer);
                    Transition.SetNewParameters(subject.Scale, targetScale, ScalingOnTime);
                }
            }
        }

        public override void EndEffect()
        {
            base.EndEffect();

            TestSubject subject = GameComponents.Instance.GameplayScreen.TestSubject;
            // The scale is left alone when DoNotResetScale is set or the player is dead.
            if (!DoNotResetScale && !subject.IsDead)
                subject.Scale = 1f;

            // The Name check keeps subclasses such as ShrimpEffect out of the achievement count.
            if (!GameComponents.Instance.IsTrial && !subject.IsDead && Name == EEffect.Sausage)
                Achievements.AchievementsTracker.CheckSausageEater(_nbOfSausagesOnPlayer);
        }
    }
}
