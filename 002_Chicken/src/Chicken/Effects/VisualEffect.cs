/*
 * Draws an icon for one active effect as a UI control. The sprite comes from the effect's entry in
 * EffectsContainer, with its size normalised to 30×30. Three transitions combine each frame: the
 * alpha fades in from 0 to 1 over 0.5 s, a one-second pop takes the scale 0→2→1, and a 0.8 s pulse
 * of 1→2→1 replays whenever the effect is doubled. StartGoingAway fades the icon out, and
 * IsGoneCompletely tells the owner when it can be dropped.
 */
namespace Chicken.Effects
{
    using System.Linq;

    using Chicken.Player;
    using Chicken.Screens.Gameplay;
    using Chicken.UserControls;

    using Jalnonor.Games.Common.Rendering;
    using Jalnonor.Games.Common.Utils;

    using Microsoft.Xna.Framework;

    public class VisualEffect : ControlBase
    {
        #region Fields

        readonly Transition1D _alphaTransition;

        readonly CurveTransition _onDoubledScaleTransition;

        readonly CurveTransition _initialScaleTransition;

        readonly StaticSprite _effectSprite;

        private Vector2 _baseSpriteScale;
        #endregion

        #region Public Properties

        public EEffect EffectName { get; set; }

        /// <summary>
        /// For example, a 60×60 sprite gets a base scale of 0.5 so that it draws at this size.
        /// </summary>
        public static readonly Vector2 VisualEffectSize = new Vector2(30);
        #endregion

        #region Constructors and Destructors

        public VisualEffect(EEffect effectName)
        {
            this.EffectName = effectName;
            this._effectSprite = GetVisualEffectSprite(effectName);
            this._alphaTransition = new Transition1D(0, 1, System.TimeSpan.FromSeconds(0.5));
            this._initialScaleTransition = new CurveTransition(1, 
                new CurveKey(0, 0), 
                new CurveKey(0.5f, 2),
                new CurveKey(1, 1));
            // Starting at 0.8 s puts the pulse at its end value of 1, so nothing pulses until the
            // effect is doubled.
            this._onDoubledScaleTransition = new CurveTransition(0.8f,
                new CurveKey(0, 1),
                new CurveKey(0.4f, 2),
                new CurveKey(0.8f, 1))
            {
                CurrentSeconds = 0.8f
            };
            // Sets the sprite's alpha and scale before the first Update, so the icon starts
            // invisible with zero scale.
            UpdateSpriteValues();
        }



        private StaticSprite GetVisualEffectSprite(EEffect effectName)
        {
            var gameScreen = GameComponents.Instance.GameplayScreen;
            var sprite = gameScreen.EffectsContainer[effectName].GetSprite();
            // Stores the base scale as a side effect; UpdateSpriteValues in the constructor
            // depends on it.
            this._baseSpriteScale = VisualEffectSize / sprite.UnscaledSize;
            sprite.Origin = sprite.UnscaledSize / 2;
            return sprite;
        }

        #endregion

        #region Public Methods and Operators

        #region Methods

        public void CollectibleWasDoubled()
        {
            _onDoubledScaleTransition.Reinitialize();
            // If the icon was fading out, reversing in place makes it fade back in from its
            // current alpha.
            if (this._alphaTransition.EndValue <= float.Epsilon)
            {
                this._alphaTransition.ReverseInPlace();
            }
        }

        public void StartGoingAway()
        {
            // Already fading out: returning keeps a repeated call from reversing back to visible.
            if (this._alphaTransition.EndValue <= float.Epsilon)
            {
                return;
            }
            this._alphaTransition.Reverse();
        }

        public override void Update(GameTime time)
        {
            this._alphaTransition.Update(time);
            this._initialScaleTransition.Update(time);
            this._onDoubledScaleTransition.Update(time);
            UpdateSpriteValues();
        }

        private void UpdateSpriteValues()
        {
            this._effectSprite.Alpha = this._alphaTransition.Value;
            // For example, a base of 0.5, the pop at its 2 peak and an idle pulse of 1 give a
            // scale of 1.0.
            this._effectSprite.Scale = this._baseSpriteScale * this._initialScaleTransition.Value * _onDoubledScaleTransition.Value;
        }

        public override void Draw(GameTime time)
        {
            this._effectSprite.Draw(time);
        }

        public bool IsGoneCompletely
        {
            get
            {
                // Finished and heading to zero means fully faded out; the finished fade-in ends at
                // 1 and fails this test.
                return this._alphaTransition.IsFinished && this._alphaTransition.EndValue <= float.Epsilon;
            }
        }

        #region Properties
        public override Vector2 Position
        {
            get
            {
                return base.Position;
            }
            // Keeps the sprite's position in step with the control's.
            set
            {
                base.Position = value;
                _effectSprite.Position = value;
            }
        }
        #endregion

        #endregion
        #endregion
    }
}
