/*
 * Flashes a white overlay that fades out over 0.3 seconds, as a special effect. LoadContent
 * prepares a stretched white sprite and Play starts the fade. Update ends the effect through
 * OnSpecialEffectEnded once the fade finishes, and Draw renders the sprite at the camera position,
 * tinted by the fade value. Play must run before Update or Draw, since the transition is created
 * there.
 */
using System;
using Chicken.Extensions;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;

namespace Chicken.SpecialEffects
{
    class WhiteScreen : BasicSpecialEffect
    {
        private StaticSprite _whiteSprite;
        private Transition1D _trans;
        private GameComponents _components = GameComponents.Instance;

        #region Overrides of BasicSpecialEffect

        public override ESpecialEffect Name
        {
            get { return ESpecialEffect.WhiteScreen; }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _whiteSprite = sheet.GetSprite("WhiteSquare", sheet.GetRectangle("WhiteSquare").WithoutBorders());
            // Scales the cropped square by 480 across and 800 down.
            _whiteSprite.Scale = new Vector2(480, 800);
        }

        public override void Play()
        {
            // Calling Play again replaces the transition and so restarts the flash.
            _trans = new Transition1D(1, 0, TimeSpan.FromSeconds(0.3f));
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (_trans.IsFinished)
            {
                OnSpecialEffectEnded(this);
                return;
            }
            _trans.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // White times the fade value sets both color and alpha, so the flash dims as Value
            // falls.
            Renderer.DrawGraphics(_whiteSprite, _components.Camera.Position.ToVector2(), Color.White*_trans.Value);
        }

        #endregion
    }
}
