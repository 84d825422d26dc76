/*
 * Makes the subject indestructible for 6.25 seconds, recorded under this effect's Id, and draws a
 * pulsing overlay over it. The overlay is fetched in LoadContent, so LoadContent must run before
 * StartEffect. StartEffect sizes the overlay from the snowman's radius against its default radius.
 * It then subscribes to fixture and scale changes, which resize the overlay until EndEffect
 * unsubscribes. Update pulses the alpha between 0.7 and 1 and switches to a fast flicker in the
 * final second. Draw places the overlay relative to the body's rotation.
 */
namespace Chicken.Effects.Common
{
    using System;

    using Chicken.Extensions;
    using Chicken.Player;
    using Chicken.Sounds;
    using Chicken.Textures;

    using Jalnonor.Games.Common.Rendering;
    using Jalnonor.Games.Common.Utils;

    using Microsoft.Xna.Framework;

    class IndestructoidEffect : EffectWithPersistentId
    {
        #region Fields

        /// <summary>
        /// Alpha bounds of the slow pulse.
        /// </summary>
        private const float AlphaMin = 0.7f;

        private const float AlphaMax = 1f;
        /// <summary>
        /// Factor applied to the radius ratio. A radius of twice the default gives a scale of 0.9.
        /// </summary>
        private const float OverlayBaseScale = 0.45f;
        /// <summary>
        /// Angular rate, in radians per second, of the final-second flicker; 50 / 2π is roughly 8
        /// cycles a second.
        /// </summary>
        private const float FlickerRate = 50;
        #endregion

        #region Static Fields

        #endregion

        private GameComponents _components = GameComponents.Instance;

        /// <summary>
        /// Alpha change per second; its sign flips whenever the alpha leaves the pulse range.
        /// </summary>
        private float _alphaSpeed = 0.5f;

        private StaticSprite _overlay;

        #region Constants

        #endregion

        #region Public Properties

        public override EEffect Name
        {
            get { return EEffect.Indestructoid; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(6.25); }
        }

        protected override GameplaySounds? LoopingBackgroundSound
        {
            get
            {
                return GameplaySounds.IndestructoidLoop;
            }
        }

        #endregion

        #region Public Methods and Operators

        #region Methods

        public override void StartEffect()
        {
            base.StartEffect();

            var ts = this._components.GameplayScreen.TestSubject;
            ts.IsIndestructible.Add(this.Id, true);
            // A zero or negative radius would make a meaningless ratio, so the scale falls back to
            // 1.
            if (ts.Snowman.RadiusFromGeometricCenter > 0)
            {
                this._overlay.Scale = new Vector2(ts.Snowman.RadiusFromGeometricCenter/ts.Snowman.BodyDefaultRadius)*OverlayBaseScale;
            }
            else
            {
                this._overlay.Scale = Vector2.One;
            }
            ts.Snowman.FixturesChanged += Snowman_FixturesChanged;
            ts.ScaleChanged += this.ts_ScaleChanged;
        }

        void ts_ScaleChanged(float oldScale, float newScale)
        {
            var snowman = this._components.GameplayScreen.TestSubject.Snowman;
            this._overlay.Scale = new Vector2(snowman.RadiusFromGeometricCenter / snowman.BodyDefaultRadius) * OverlayBaseScale;
        }

        /// <summary>
        /// Grows only when the radius exceeds the default. For example, three times the default
        /// gives 1.35, and anything at or below the default gives 1.
        /// </summary>
        void Snowman_FixturesChanged(Snowman snowman, object responsibleForChange)
        {
            var snowmanRadius = snowman.RadiusFromGeometricCenter;
            float scale = 1f;
            if (snowmanRadius > snowman.BodyDefaultRadius)
            {
                scale = snowmanRadius / snowman.BodyDefaultRadius * OverlayBaseScale;
            }
            _overlay.Scale = new Vector2(scale);
        }

        public override void EndEffect()
        {
            base.EndEffect();

            var ts = _components.GameplayScreen.TestSubject;
            ts.IsIndestructible.Remove(this.Id);
            ts.Snowman.FixturesChanged -= Snowman_FixturesChanged;
            ts.ScaleChanged -= ts_ScaleChanged;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            if (RemainingTime.TotalSeconds < 1)
            {
                // 1 + sin swings the alpha between 0 and 2, giving a rapid flicker that marks the
                // last second.
                _overlay.Alpha = 1 + (float)Math.Sin(time.TotalGameTime.TotalSeconds * FlickerRate);
            }
            else
            {
                // For example, rising from 0.7 at 0.5 per second reaches 1 after 0.6 s. The first
                // frame past 1 flips the direction and clamps the alpha back to 1.
                _overlay.Alpha += this._alphaSpeed * (float)time.ElapsedGameTime.TotalSeconds;
                if (_overlay.Alpha < AlphaMin || _overlay.Alpha > AlphaMax)
                {
                    this._alphaSpeed *= -1;
                    _overlay.Alpha = MathHelper.Clamp(_overlay.Alpha, AlphaMin, AlphaMax);
                }
            }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            this._overlay = sheet.GetSprite("IndestructoidOverlay");
            this._overlay.Origin = this._overlay.UnscaledSize / 2;
        }
        #endregion

        /// <summary>
        /// True when any active effect is Frozen, Bathysphere or Bunker; Draw then drops the
        /// dancing offset.
        /// </summary>
        public static bool IsChickenSpriteReplaced()
        {
            foreach (var collectibleEffect in GameComponents.Instance.GameplayScreen.CollectibleEffectManager.Effects)
            {
                if (collectibleEffect.Name == EEffect.Frozen || collectibleEffect.Name == EEffect.Bathysphere || collectibleEffect.Name == EEffect.Bunker)
                {
                    return true;
                }
            }
            return false;
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);
            var player = this._components.GameplayScreen.TestSubject;

            var snowmanCenterVector = player.Snowman.GeometricalCenter.WorldToVisual();
            var visualPos = player.Position.WorldToVisual();

            var spriteReplaced = IsChickenSpriteReplaced();

            // 14 visual units, scaled by the subject's scale, are added only while the regular
            // chicken sprite is shown.
            var overlayOffset = spriteReplaced ? 0 : player.Scale * 14; // 14 is the offset when it's chicken dancing
            var offset = player.ChickenGraphics.Offset - snowmanCenterVector + new Vector2(0, overlayOffset);
            // Rotating the offset by the body's rotation keeps the overlay on the body as it
            // spins.
            offset = Vector2.Transform(offset, Matrix.CreateRotationZ(player.Snowman.Body.Rotation));

            Renderer.DrawGraphics(this._overlay, visualPos - offset, Color.White * this._overlay.Alpha);
        }

        #endregion
    }
}
