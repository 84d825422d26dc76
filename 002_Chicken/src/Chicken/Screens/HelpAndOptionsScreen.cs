/*
 * Shows a sliding pop-up that holds one options control container, sized to the full 480 by 800
 * screen, over a backdrop that darkens with the transition. The container gets the user's current
 * settings each time the screen is shown. Its settings are written back to the user template both
 * when the screen is being removed and when it is deactivated, so changes are kept whichever way
 * the screen goes away.
 */
using System.Linq;
using Chicken.Screens.Base;
using Chicken.Textures;
using Chicken.UserControls;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Screens
{
    class HelpAndOptionsScreen : SlidingPopUpScreen
    {
        GameComponents _components = GameComponents.Instance;

        private OptionsControlsContainer _container;

        public override bool IsNotAvailableInTrial
        {
            get { return false; }
        }

        public HelpAndOptionsScreen(ScreenGroupBase sgb)
            : base(sgb, false)
        {
            IsPopup = true;
        }

        #region LoadContent
        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            _container = new OptionsControlsContainer(Vector2.Zero, new Vector2(480, 800), this);
            _container.Alpha = 1f;

            Controls.Add(_container);
        }
        #endregion

        #region Draw

        /// <summary>
        /// Draws the game from background to foreground.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Lerp maps TransitionAlpha 0 to no fade and 1 to 0.7 black, e.g. 0.5 gives 0.35; this
            // runs before base.Draw so the controls are drawn on top of the fade.
            _components.GlassPane.FadeToBlack(MathHelper.Lerp(0f, 0.7f, TransitionAlpha));
            base.Draw(gameTime);
        }
        #endregion

        public override void OnShown()
        {
            base.OnShown();
            _container.UserSettings = _components.UserTemplate.Settings;
        }

        public override void OnRemoving()
        {
            base.OnRemoving();
            _components.UserTemplate.UpdateUserSettings(_container.UserSettings);
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            _components.UserTemplate.UpdateUserSettings(_container.UserSettings);
        }
    }
}
