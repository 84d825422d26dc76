/*
 * Shows one of two sprites depending on the public IsActive flag, and carries an arbitrary Data
 * value of type T alongside them. Update, HandleInput and Draw are forwarded only to the sprite
 * currently selected. Position and Alpha are pushed to both sprites, so flipping IsActive never
 * reveals a stale placement or opacity.
 */
using System;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Input;

namespace Chicken.UserControls
{
    public class ToggleSprite<T> : ControlBase
    {
        private RenderElement2D _inactiveSprite;
        private RenderElement2D _activeSprite;

        /// <summary>
        /// Public field read on each call; changing it switches sprites at the next Update,
        /// HandleInput or Draw with no other bookkeeping.
        /// </summary>
        public bool IsActive;
        public T Data;

        public ToggleSprite(RenderElement2D inactiveSprite, RenderElement2D activeSprite, T data = default(T))
        {
            _inactiveSprite = inactiveSprite;
            _activeSprite = activeSprite;
            Data = data;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            if (IsActive)
                _activeSprite.Update(time);
            else
                _inactiveSprite.Update(time);
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            if (IsActive)
                _activeSprite.HandleInput(input);
            else
                _inactiveSprite.HandleInput(input);
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);
            if (IsActive)
                _activeSprite.Draw(time);
            else
                _inactiveSprite.Draw(time);
        }

        public override Vector2 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                base.Position = value;
                _activeSprite.Position = value;
                _inactiveSprite.Position = value;
            }
        }

        public override Vector2 Size
        {
            get
            {
                // Size always comes from the active sprite, even while the inactive one is shown;
                // setting it throws NotSupportedException.
                return _activeSprite.Size;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public override float Alpha
        {
            get
            {
                return base.Alpha;
            }
            set
            {
                base.Alpha = value;
                _activeSprite.Alpha = _inactiveSprite.Alpha = value;
            }
        }
    }
}
