/*
 * Ice tint whose alpha rises while IsInFridge is set and falls otherwise; once the tint is full,
 * it hands off to the Frozen collectible effect. While that effect is absent, the alpha itself
 * moves. While the effect is active, a separate counter, paced by a one-second wait, decides when
 * to request Frozen again.
 */
using Chicken.Effects;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using System;

namespace Chicken.SpecialEffects
{
    class FrozenScreen : TintedScreen
    {
        #region Constants

        /// <summary>
        /// Alpha change per second; a full fade from 0 to 1 takes about 0.29 seconds.
        /// </summary>
        const float AlphaSpeed = 3.5f;

        #endregion Constants

        GameComponents _components = GameComponents.Instance;

        private float _alreadyFrozenValue = 0;

        /// <summary>
        /// Cleared at the end of each Update that runs to completion, so it must be set again every
        /// frame to count as being in the fridge.
        /// </summary>
        public bool IsInFridge = false;

        private TimeSpan _waitOutTime;
        private readonly TimeSpan WaitOutTime = TimeSpan.FromSeconds(1);

        public float Value
        {
            get
            {
                return _screenTint.Alpha;
            }
            set
            {
                _screenTint.Alpha = value;
            }
        }

        public FrozenScreen()
            : base(new Transition1D(0, 1))
        {

        }

        public override ESpecialEffect Name
        {
            get { return ESpecialEffect.FrozenScreen; }
        }

        public override string TextureName
        {
            get { return "FrozenScreen"; }
        }

        /// <summary>
        /// Empty: the tint is moved only by Update.
        /// </summary>
        public override void Play()
        {
        }

        public override void Update(GameTime gameTime)
        {
             if(_components.GameplayScreen.TestSubject.IsDead)
            {
                return;
            }
            CollectibleEffectManager manager = _components.GameplayScreen.CollectibleEffectManager;
            CollectibleEffect currentFrozenEffect = manager.GetEffectForName(EEffect.Frozen);
            float diff = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // At 60 frames per second this comes to about ±0.058 per frame.
            float alphaDiff = AlphaSpeed * diff * (IsInFridge ? 1 : -1);

            if (currentFrozenEffect == null)
            {
                _alreadyFrozenValue = 0;
                this.Value += alphaDiff;
                if (this.Value < 0)
                {
                    this.OnSpecialEffectEnded(this);
                }
                else if (this.Value > 1)
                {
                    manager.TryAddEffect(EEffect.Frozen);
                    _waitOutTime = WaitOutTime;
                } 

                this.Value = MathHelper.Clamp(this.Value, 0, 1);
                
            }
            else
            {
                // While the wait is still running, the method returns early and leaves IsInFridge
                // as it was.
                _waitOutTime -= gameTime.ElapsedGameTime;
                if(_waitOutTime.Ticks>0)
                {
                    return;
                }
                // Capped only from above, so time outside the fridge lowers it with no floor.
                // Crossing 1 requests Frozen again and restarts the wait.
                _alreadyFrozenValue += alphaDiff;
                if (_alreadyFrozenValue > 1)
                {
                    _alreadyFrozenValue = 1;
                    _waitOutTime = WaitOutTime;
                    manager.TryAddEffect(EEffect.Frozen);
                }
            }
            IsInFridge = false;
        }
    }
}
