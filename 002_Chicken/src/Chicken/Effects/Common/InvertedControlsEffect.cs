/*
 * Inverts the falling HUD's controls for 5 seconds and plays the sick screen, unless the subject
 * is in the Bunkered state at start. With 2 seconds left the sick screen is reversed once. With 1
 * second left a blinker starts for the remaining time. In that last second the controls are
 * restored and the subject is made indestructible. Its graphics visibility follows the blinker,
 * all recorded under this effect's Id. LoadContent creates the blinker, so it must run before
 * StartEffect.
 */
namespace Chicken.Effects.Common
{
    using System;

    using Chicken.Player;
    using Chicken.Screens.Gameplay;
    using Chicken.SpecialEffects;
    using Chicken.Sounds;
    using Chicken.States.Special;
    using Chicken.Utils;

    using Microsoft.Xna.Framework;

    class InvertedControlsEffect : EffectWithPersistentId
    {
        #region Fields

        private GameComponents _components = GameComponents.Instance;

        /// <summary>
        /// With less than this left, the sick screen is reversed once.
        /// </summary>
        static readonly TimeSpan TimeForReverse = TimeSpan.FromSeconds(2);

        /// <summary>
        /// With less than this left, the blink phase begins.
        /// </summary>
        static readonly TimeSpan TimeForBlink = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Keeps the sick-screen reversal to one call per run; StartEffect and DoubleEffect re-arm
        /// it.
        /// </summary>
        private bool _once;
        private Blinker _blinker;
        #endregion

        #region Static Fields

        #endregion

        #region Public Properties

        public override EEffect Name
        {
            get { return EEffect.InvertedControls; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(5); }
        }

        public override void LoadContent(Textures.ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            this._blinker = new Blinker(TimeSpan.FromSeconds(0.1));
        }

        protected override GameplaySounds? LoopingBackgroundSound
        {
            get
            {
                return GameplaySounds.IradiatedLoop;
            }
        }
        #endregion

        #region Public Methods and Operators

        #region Methods

        public override void StartEffect()
        {
            base.StartEffect();
            // A bunkered subject gets neither inversion nor sick screen; DoubleEffect sets the
            // inversion without this check.
            if (!(this._components.GameplayScreen.TestSubject.State is Bunkered))
            {
                this._components.GameplayScreen.FallingHud.IsInverted = true;
                this._components.GameplayScreen.SpecialEffectsHandler.PlaySpecialEffect(ESpecialEffect.SickScreen);
            }
            this._once = false;
            this._blinker.StopBlinking();
        }

        /// <summary>
        /// Undoes the blink phase, if it began: the blinking and the graphics and indestructible
        /// entries go, controls are inverted again, and the reversal is re-armed.
        /// </summary>
        public override void DoubleEffect()
        {
            base.DoubleEffect();
            this._blinker.StopBlinking();
            var gcInstance = GameComponents.Instance;
            var gameplay = gcInstance.GameplayScreen;
            gameplay.FallingHud.IsInverted = true;
            gameplay.TestSubject.DrawChickenGraphicsStack.Remove(Id);
            gameplay.TestSubject.IsIndestructible.Remove(Id);
            this._once = false;
            this._components.GameplayScreen.SpecialEffectsHandler.DoubleSpecialEffect(ESpecialEffect.SickScreen);
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            var gcInstance = GameComponents.Instance;
            var gameplay = gcInstance.GameplayScreen;
            if (RemainingTime < TimeForReverse && !this._once)
            {
                gameplay.SpecialEffectsHandler.ReverseSpecialEffect(ESpecialEffect.SickScreen);
                _once = true;
            }
            _blinker.Update(time);
            // The blink starts only while the blinker is idle. For example, 0.95 s left starts it
            // for 0.95 s, and the following frames skip this block while it runs.
            if (RemainingTime < TimeForBlink && !_blinker.IsTimerRunning)
            {
                _blinker.StartBlinking(RemainingTime);
                gameplay.TestSubject.DrawChickenGraphicsStack.Add(Id, true);
                gameplay.TestSubject.IsIndestructible.Add(Id, true);
                gameplay.FallingHud.IsInverted = false;
            }
            if (_blinker.IsTimerRunning)
            {
                // Rewritten every frame so the chicken's visibility follows the blinker.
                gameplay.TestSubject.DrawChickenGraphicsStack.Replace(Id, _blinker.IsBlinkingObjectVisible);
            }
        }

        /// <summary>
        /// Clears every Id-keyed entry and the inversion whether or not the blink phase was
        /// reached.
        /// </summary>
        public override void EndEffect()
        {
            base.EndEffect();
            var gameplay = GameComponents.Instance.GameplayScreen;
            _blinker.StopBlinking();
            gameplay.TestSubject.DrawChickenGraphicsStack.Remove(this.Id);
            gameplay.TestSubject.IsIndestructible.Remove(this.Id);
            gameplay.FallingHud.IsInverted = false;
            gameplay.SpecialEffectsHandler.RemoveSpecialEffect(ESpecialEffect.SickScreen);
        }

        #endregion

        #endregion
    }
}
