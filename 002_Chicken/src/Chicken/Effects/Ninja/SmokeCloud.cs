/*
 * Makes the chicken briefly immaterial and nearly transparent for two seconds, with a smoke cloud
 * clip following it. StartEffect saves the chicken's immaterial flag and alpha before changing
 * them. Update drives the alpha from a transition and keeps the cloud on the chicken, and
 * EndEffect puts the saved values back and removes the clips. It is declared incompatible with
 * EvilSpirits.
 */
using Chicken.Analytics;
using Jalnonor.Games.Common;
using Microsoft.Xna.Framework;
using System;
using Chicken.Collectibles;
using Chicken.Effects.Physics;
using Jalnonor.Games.Common.Utils;
using Chicken.Extensions;
using Chicken.Motions;
using Chicken.Player;
using Chicken.Sounds;

namespace Chicken.Effects.Ninja
{
    class SmokeCloud : EffectWithPersistentId
    {
        private const float ChickenAlpha = 0.1f;

        GameComponents _components = GameComponents.Instance;

        EEffect[] _incompatibleEffects = new[] { EEffect.EvilSpirits };

        public override EEffect Name
        {
            get { return EEffect.SmokeCloud; }
        }

        public override EEffect[] IncompatibleEffects
        {
            get { return _incompatibleEffects; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(2); }
        }

        protected override GameplaySounds? ActivatedSound
        {
            get { return GameplaySounds.SmokeBomb; }
        }

        private Transition1D _alphaTransition;
        private bool _oldImmaterial;
        private float _oldAlpha;
        private ClipRenderer _clouds;

        public override void StartEffect()
        {
            base.StartEffect();
            TestSubject chicken = _components.GameplayScreen.TestSubject;

            // Fades alpha from 1 to ChickenAlpha over half a second.
            _alphaTransition = new Transition1D(1, ChickenAlpha, TimeSpan.FromSeconds(0.5));

            _oldImmaterial = chicken.IsImmaterial;
            chicken.IsImmaterial = true;

            // Read before Update starts overwriting the alpha, so EndEffect restores the value
            // from before the smoke.
            _oldAlpha = chicken.ChickenGraphics.Alpha;
            DematerializerEffect.StartDematerializedClip(_components.GameplayScreen, SpriteSheet);
            var gs = _components.GameplayScreen;
            _clouds = gs.AnimationsRenderer.AddActiveClip("invisibility", gs.Camera.Position.ToVector2(), false,
                SpriteSheet, "invisibility_explosion_frame01");
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            _alphaTransition.Update(time);
            _components.GameplayScreen.TestSubject.ChickenGraphics.Alpha = _alphaTransition.Value;

            _clouds.DrawPosition = _components.GameplayScreen.TestSubject.Position.WorldToVisual();

            // Once the fade-out has finished and no more than the transition's 0.5 seconds remain,
            // the fade runs backwards. With the 2-second duration that happens at the 1.5-second
            // mark, so the chicken is back near full opacity as the effect ends.
            if (_alphaTransition.IsFinished && RemainingTime <= _alphaTransition.TotalTime)
                _alphaTransition.Reverse();
        }

        public override void EndEffect()
        {
            base.EndEffect();
            TestSubject chicken = _components.GameplayScreen.TestSubject;

            chicken.IsImmaterial = _oldImmaterial;
            chicken.ChickenGraphics.Alpha = _oldAlpha;

            _components.GameplayScreen.AnimationsHelper.FadeClips("dematerial", 2);
            _components.GameplayScreen.AnimationsRenderer.RemoveClip(_clouds);
        }
    }
}
