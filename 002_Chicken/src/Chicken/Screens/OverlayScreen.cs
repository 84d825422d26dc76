/*
 * Popup that hosts one control supplied from outside. OpenOverlay stores the control on the
 * always-loaded overlay screen and pushes that screen, after which input, updates and drawing are
 * passed to the control each frame, and a tap outside its bounds closes the overlay.
 */
using Chicken.Screens.Base;
using Chicken.UserControls;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Screens
{
    class OverlayScreen : GameScreen
    {
        private IControl _container;
        public IControl ControlsContainer
        {
            get { return _container; }
            set { _container = value; }
        }

        public override bool IsNotAvailableInTrial
        {
            get { return false; }
        }

        /// <summary>
        /// The container must be set before the screen is added, because HandleInput, Update and
        /// Draw use it without a null check.
        /// </summary>
        public static void OpenOverlay(IControl container)
        {
            GameComponents components = GameComponents.Instance;

            var screen = components.AlwaysLoadedScreensGroup.GetScreen<OverlayScreen>(EScreen.Overlay);
            screen.ControlsContainer = container;
            components.ScreenManager.AddScreen(screen);
        }

        public OverlayScreen(ScreenGroupBase group) : base(group)
        {
            IsPopup = true;
            DontTombstoneMeBro = true;
            // Zero transition times make the overlay appear and disappear at once.
            TransitionOnTime = new System.TimeSpan(0);
            TransitionOffTime = new System.TimeSpan(0);
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            _container.HandleInput(input);

            // Each tap is tested against the container's position and size. A tap outside calls
            // ExitScreen, and several outside taps in one frame each call it.
            foreach (TapGesture tap in input.ChickenGestures.Taps)
            {
                if (!ControlHelpers.IsContained(_container.Position, _container.Size, tap.Position))
                {
                    ExitScreen();
                }
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            _container.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Drawn in its own deferred, alpha-blended batch without a camera, after the base
            // draw.
            Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, Camera.NoCamera);

            _container.Draw(gameTime);

            Renderer.EndBatch();
        }
    }
}
