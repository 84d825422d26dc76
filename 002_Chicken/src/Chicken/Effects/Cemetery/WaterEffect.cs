/*
 * Soaks the chicken for five seconds. It registers a WetAccelerating motion for NeutralFalling and
 * a light blue tint, both under this effect's Id, plays the splash special effect and reenters
 * NeutralFalling. Ending removes the tint and the splash, and for a living chicken drops the
 * motion, while for a dead one it drops the state's score multiplier.
 */
using System;
using Chicken.Effects;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Chicken.States.InAir;
using Microsoft.Xna.Framework;

namespace Chicken.Effects.Cemetery
{
    class WaterEffect : EffectWithPersistentId
    {
        public override EEffect Name
        {
            get { return EEffect.Water; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(5); }
        }

        protected override GameplaySounds? ActivatedSound
        {
            get { return GameplaySounds.WaterSplash; }
        }

        public override void StartEffect()
        {
            base.StartEffect();

            var testSubject = GameComponents.Instance.GameplayScreen.TestSubject;
            GameComponents.Instance.GameplayScreen.SpecialEffectsHandler.PlaySpecialEffect(ESpecialEffect.WaterSplash);

            testSubject.NeutralFalling.Add(Id, new WetAccelerating());
            testSubject.ChickenGraphics.CColor.Add(Id, Color.LightBlue);
            testSubject.EnterState(EStateType.NeutralFalling, false, true, true);
        }

        /// <summary>
        /// After tombstoning, only the splash and the state are restored; the motion and tint
        /// entries are not added again here.
        /// </summary>
        public override void RestartAfterTombstoning()
        {
            base.RestartAfterTombstoning();
            TestSubject testSubject = GameComponents.Instance.GameplayScreen.TestSubject;
            GameComponents.Instance.GameplayScreen.SpecialEffectsHandler.PlaySpecialEffect(ESpecialEffect.WaterSplash);

            testSubject.EnterState(EStateType.NeutralFalling, false, true);
        }

        public override void EndEffect()
        {
            base.EndEffect();

            GameplayScreen gps = GameComponents.Instance.GameplayScreen;
            TestSubject testSubject = gps.TestSubject;

            // A dead chicken keeps its NeutralFalling entry and loses only the state's score
            // multiplier. A living one loses the wet motion and reenters NeutralFalling.
            if (testSubject.IsDead)
            {
                testSubject.State.RemoveScoreMultiplier();
            }
            else
            {
                testSubject.NeutralFalling.Remove(Id);
                testSubject.EnterState(EStateType.NeutralFalling, false, true);
            }

            testSubject.ChickenGraphics.CColor.Remove(Id);
            gps.SpecialEffectsHandler.RemoveSpecialEffect(ESpecialEffect.WaterSplash);
        }

        /// <summary>
        /// Doubling replays the splash on top of the base handling.
        /// </summary>
        public override void DoubleEffect()
        {
            base.DoubleEffect();
            GameComponents.Instance.GameplayScreen.SpecialEffectsHandler.PlaySpecialEffect(ESpecialEffect.WaterSplash);
        }
    }
}
