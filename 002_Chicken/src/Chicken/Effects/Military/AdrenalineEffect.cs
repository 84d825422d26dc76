/*
 * Runs for five seconds. It raises the gameplay screen's SlowDownFactor from 1 to 2 over the first
 * second, turns on radial blur and sets the player to ignore that factor. In the last second the
 * factor heads back toward 1, and EndEffect restores factor 1, no post effect and normal player
 * handling.
 */
using System;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Chicken.Extensions;
using Jalnonor.Games.Common;

namespace Chicken.Effects.Military
{
    internal class AdrenalineEffect : CollectibleEffect
    {
        private Transition1D _slowDownTransition;
        private TimeSpan OneSecond = TimeSpan.FromSeconds(1);
        private GameComponents _components = GameComponents.Instance;

        public override EEffect Name
        {
            get { return EEffect.Adrenaline; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(5); }
        }

        public override void StartEffect()
        {
            base.StartEffect();
            // Created on each start, so a repeated pickup ramps up from 1 again.
            _slowDownTransition = new Transition1D(1, 2, OneSecond);
            _components.GameplayScreen.CurrentEffect = EPostProcessingEffect.RadialBlur;
            _components.GameplayScreen.TestSubject.IgnoreSlowDownFactor = true;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            UpdateSlowDownTransition(time);
        }

        private void UpdateSlowDownTransition(GameTime time)
        {
            _slowDownTransition.Update(time);
            var gameplayScreen = GameComponents.Instance.GameplayScreen;
            gameplayScreen.SlowDownFactor = _slowDownTransition.Value;
            // Once under one second remains, the ramp turns back toward 1. The EndValue check
            // stops it from being reversed again on later frames.
            if (RemainingTime < OneSecond && _slowDownTransition.EndValue != 1)
            {
                _slowDownTransition.Reverse();
            }
            // Adds gravity scaled by how far the factor is above 1: nothing at factor 1, half a
            // gravity at 1.5, one extra gravity at 2.
            gameplayScreen.TestSubject.Snowman.Body.ApplyForceInOrigin(gameplayScreen.World.Gravity * (gameplayScreen.SlowDownFactor - 1));
        }

        public override void EndEffect()
        {
            base.EndEffect();
            _components.GameplayScreen.SlowDownFactor = 1;
            _components.GameplayScreen.CurrentEffect = EPostProcessingEffect.None;
            _components.GameplayScreen.TestSubject.IgnoreSlowDownFactor = false;
        }
    }
}
