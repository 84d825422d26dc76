using Chicken.Extensions;
using Chicken.Textures;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;

namespace Chicken.SpecialEffects
{
    /// <summary>
    /// A texture over the whole screen whose opacity follows a transition.
    /// It stays on once the transition is done; reversed, it fades out and then ends.
    /// </summary>
    abstract class TintedScreen : BasicSpecialEffect
    {
        /// <summary>
        /// Created in LoadContent, so Play, Update and Draw must not run before it.
        /// </summary>
        protected ScreenTint _screenTint;

        private ITransition1D<float> _transition;

        public TintedScreen(ITransition1D<float> transition)
        {
            _transition = transition;
        }

        /// <summary>
        /// The sprite, in the gameplay sprite sheet, laid over the screen
        /// </summary>
        public abstract string TextureName { get; }

        /// <summary>
        /// The colour the texture is tinted with
        /// </summary>
        protected virtual Color TintColor
        {
            get { return Color.White; }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _screenTint = new ScreenTint(sheet, TextureName, TintColor);
            // Invisible until Play or Update sets the opacity.
            _screenTint.Alpha = 0;
        }

        public override void Play()
        {
            _transition.Reinitialize();
            _screenTint.Alpha = _transition.Value;
        }

        public override void Double()
        {
            base.Double();
            // If it is fading out, it turns round and fades back in from its current opacity.
            if (_transition.Direction == TransitionDirection.Backward)
            {
                _transition.ReverseInPlace();
            }
        }

        public override void ReverseEffect()
        {
            base.ReverseEffect();
            // Checks the direction first, because a second reversal would turn the fade-out back
            // into a fade-in.
            if (_transition.Direction == TransitionDirection.Forward)
            {
                _transition.ReverseInPlace();
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // A finished forward transition keeps the tint on. A finished backward one ends the
            // effect, which keeps signalling on each frame until it is removed.
            if (_transition.IsFinished)
            {
                if (_transition.Direction == TransitionDirection.Backward)
                {
                    OnSpecialEffectEnded(this);
                }
                return;
            }
            _transition.Update(gameTime);
            _screenTint.Alpha = _transition.Value;
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // Follows the camera, so the overlay covers the visible screen and not a fixed spot in
            // the level.
            _screenTint.Position = GameComponents.Instance.GameplayScreen.Camera.Position.ToVector2();
            _screenTint.Draw(gameTime);
        }

        public override void Reset()
        {
            base.Reset();
            _transition.Reinitialize();
            _screenTint.Alpha = 0;
        }
    }
}
