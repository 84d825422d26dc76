/*
 * A popup screen that slides into place by moving the camera its controls are drawn through, while
 * dimming whatever lies behind it. During the entry transition the camera moves from StartPosition
 * to the origin. On exit it moves from the origin back to StartPosition, or to its opposite when
 * ExitInSameDirection is false. Draw fades the glass pane in step with TransitionAlpha and then
 * draws the controls through the sliding camera.
 */
using Chicken.Extensions;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.Screens.Base;

namespace Chicken.Screens
{
    public class SlidingPopUpScreen : GameScreen
    {
        /// <summary>
        /// Offset camera used for all control drawing; it is created once in LoadContent.
        /// </summary>
        protected Camera slidingCamera;
        protected Vector2 StartPosition;
        protected bool RandomDirection = true;
        protected bool ExitInSameDirection = true;
        protected bool GettingUncovered;
        /// <summary>
        /// Darkness reached when fully shown; Draw scales it by TransitionAlpha.
        /// </summary>
        public float FadeToBlackTarget;
        private readonly Vector3 EndPosition = Vector3.Zero;
        private readonly bool _needsContentLoaded;
        private bool _contentLoaded;

        public Vector2 ScreenPosition
        {
            get
            {
                return slidingCamera.Position.ToVector2();
            }
        }

        /// <param name="needsContentLoaded">true: the screen loads its content when shown if its group has not</param>
        public SlidingPopUpScreen(ScreenGroupBase group, bool updateControlsAlpha = false, bool needsContentLoaded = false)
            : base(group, updateControlsAlpha)
        {
            _needsContentLoaded = needsContentLoaded;
            FadeToBlackTarget = 0.5f;
            IsPopup = true;
        }

        private void LoadStaticFields()
        {
            if (slidingCamera == null)
            {
                slidingCamera = new Camera();
            }
        }

        public override void LoadContent()
        {
            base.LoadContent();
            LoadStaticFields();
            _contentLoaded = true;
        }

        /// <summary>
        /// Picks one of four full-screen offsets (480 wide, 800 high), so the popup enters from the
        /// right, left, bottom or top.
        /// </summary>
        protected void RandomizeStartingPos()
        {
            var random = new System.Random();
            switch (random.Next(4))
            {
                case 0:
                    StartPosition = new Vector2(480, 0);
                    break;
                case 1:
                    StartPosition = new Vector2(-480, 0);
                    break;
                case 2:
                    StartPosition = new Vector2(0, 800);
                    break;
                case 3:
                    StartPosition = new Vector2(0, -800);
                    break;
            }
        }

        public override void OnShown()
        {
            // LoadContent sets _contentLoaded, so content is never loaded twice by this path.
            if (_needsContentLoaded && !_contentLoaded)
            {
                LoadContent();
            }

            if (RandomDirection)
            {
                RandomizeStartingPos();
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (TransitionPosition > 0)
            {
                float power;
                // Defaults to the origin. It stays there while transitioning on without
                // IsEntering, and while transitioning off because the screen is covered rather
                // than exiting.
                Vector2 pos = EndPosition.ToVector2();
                if (ScreenState == ScreenState.TransitionOn)
                {
                    if (IsEntering)
                    {
                        // Entry eases out: at TransitionPosition 0.5 the power is 0.5^0.3 ≈ 0.81,
                        // so the camera has covered 81% of the way from StartPosition to the
                        // origin.
                        power = (float)System.Math.Pow((1 - TransitionPosition), 0.3f);

                        pos = Vector2.Lerp(StartPosition, Vector2.Zero, power);
                    }
                }
                else if (IsExiting)
                {
                    // As TransitionPosition rises to 1 the power falls from 1 to 0, moving the
                    // camera from the origin out to the start; at 0.5 the power is 0.125, so the
                    // camera is 87.5% of the way out.
                    power = (float)System.Math.Pow((1 - TransitionPosition), 3);

                    var start = ExitInSameDirection ? StartPosition : -StartPosition;
                    pos = Vector2.Lerp(start, Vector2.Zero, power);
                }

                slidingCamera.Position = new Vector3(pos, 0f);
                slidingCamera.UpdateMatrices();
            }
            else
            {
                if (slidingCamera.Position != EndPosition)
                {
                    // Once fully shown, the camera rests at the origin.
                    slidingCamera.Position = EndPosition;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            
            // For example, a FadeToBlackTarget of 0.8 at TransitionAlpha 0.5 fades to 0.4.
            GameComponents.Instance.GlassPane.FadeToBlack(MathHelper.Lerp(0, FadeToBlackTarget, TransitionAlpha));
            DrawControls(gameTime);
        }

        public override void DrawControls(GameTime gameTime)
        {
            DrawControls(gameTime, slidingCamera);
        }
        protected override void HandleBackButton()
        {
            // The click sound plays before the base exit starts.
            GameComponents.Instance.Audio.PlayClick();
            base.HandleBackButton();
        }
    }
}
