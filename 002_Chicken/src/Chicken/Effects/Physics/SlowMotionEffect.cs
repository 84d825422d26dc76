/*
 * Slows the gameplay for 5 seconds by writing a transition's value to the gameplay screen's
 * SlowDownFactor every frame. The transition goes from 1 to 2 over one second at start and is
 * reversed during the final second. EndEffect sets the factor back to 1.
 */
namespace Chicken.Effects.Physics
{
    using System;

    using Chicken.Screens.Gameplay;

    using Jalnonor.Games.Common.Utils;

    using Microsoft.Xna.Framework;

    public class SlowMotionEffect : CollectibleEffect
    {
        #region Fields

        private readonly GameComponents _components = GameComponents.Instance;

        private Transition1D _slowDownTransition;

        private readonly TimeSpan _transitionTime = TimeSpan.FromSeconds(1);
        #endregion

        #region Static Fields

        #endregion

        #region Public Properties

        public override EEffect Name
        {
            get { return EEffect.SlowMo; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(5); }
        }
        #endregion

        #region Public Methods and Operators

        #region Methods

        public override void StartEffect()
        {
            base.StartEffect();
            // A new transition is built on every start, so a restarted effect ramps up from 1
            // again.
            this._slowDownTransition = new Transition1D(1, 2f, _transitionTime);
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            this._slowDownTransition.Update(time);
            _components.GameplayScreen.SlowDownFactor = this._slowDownTransition.Value;

            // The EndValue check limits the reversal to one call, relying on the reversed
            // transition ending at 1.
            if (RemainingTime < _transitionTime && this._slowDownTransition.EndValue != 1f)
            {
                this._slowDownTransition.Reverse();
            }
        }

        public override void EndEffect()
        {
            base.EndEffect();
            _components.GameplayScreen.SlowDownFactor = 1f;
        }

        #endregion

        #endregion
    }
}
