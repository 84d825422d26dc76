/*
 * Builds collectibles that apply their single effect at the moment of pickup. The shorter
 * constructors supply InLevelSize and NoClips and chain to the four-argument one. LoadContent
 * registers each named clip with the animations renderer through the GameComponents reference
 * cached at construction. AffectPlayer takes the effect from the effects container and applies it
 * through ApplyEffect, passing the pickup time and the collected item.
 */
using System;
using Chicken.Effects;
using Chicken.Environment;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;

namespace Chicken.Collectibles
{
    class InstantEffectCollectibleFactory : CollectibleFactory
    {
        private ECollectible _name;
        private EEffect _effectName;
        private Microsoft.Xna.Framework.Vector2 _desiredSize;
        private string[] _animationClips;
 
        public override ECollectible Name
        {
            get { return _name; }
        }

        public EEffect EffectName
        {
            get { return _effectName; }
        }

        public override Microsoft.Xna.Framework.Vector2 DesiredSize
        {
            get
            {
                return _desiredSize;
            }
        }

        public override EEffect[] Effects
        {
            // A new one-element array is returned on each read.
            get { return new[] { _effectName }; }
        }

        public InstantEffectCollectibleFactory(ECollectible name, EEffect efName) : this(name, efName, InLevelSize, NoClips)
        { }

        public InstantEffectCollectibleFactory(ECollectible name, EEffect efName, Microsoft.Xna.Framework.Vector2 desiredSize) : this(name, efName, desiredSize, NoClips)
        { }

        public InstantEffectCollectibleFactory(ECollectible name, EEffect efName, params string[] animationClips) : this(name, efName, InLevelSize, animationClips)
        { }

        public InstantEffectCollectibleFactory(ECollectible name, EEffect efName, Vector2 desiredSize, params string[] animationClips)
        {
            _effectName = efName;
            _name = name;
            _desiredSize = desiredSize;
            // A null passed explicitly for the params array falls back to NoClips.
            _animationClips = animationClips ?? NoClips;
        }

        public override void LoadContent(Textures.ISpriteSheet spriteSheet)
        {
            base.LoadContent(spriteSheet);
            foreach (string clip in _animationClips)
            {
                var animationClip = _components.CurrentContentManager.Load<AnimationClip>(@"Motions\" + clip);
                _components.GameplayScreen.AnimationsRenderer.AddToClipLibrary(clip, animationClip);
            }
        }

        public override void AffectPlayer(TimeSpan time, InLevelCollectible ilc)
        {
            base.AffectPlayer(time, ilc);

            var gs = GameComponents.Instance.GameplayScreen;
            
            // GameComponents.Instance is read here at call time, unlike LoadContent, which uses
            // the cached _components.
            this.ApplyEffect(gs.EffectsContainer[_effectName], time, ilc);
        }

        public override bool IsEvil
        {
            // Evilness values from 0 to 1 inclusive count as not evil. For example, 2 or -1 counts
            // as evil.
            get { return Chicken.Effects.EffectsEvilnesses.Evilnesses[this.EffectName] > 1 || Chicken.Effects.EffectsEvilnesses.Evilnesses[this.EffectName] < 0; }
        }

        /// <summary>
        /// This captures GameComponents.Instance once, when the factory is constructed.
        /// </summary>
        GameComponents _components = GameComponents.Instance;
    }
}
