/*
 * Shows a tutorial pop-up that slides in from the left over a near-black backdrop, with a title, a
 * blue background and four rows. Each row pairs an animation clip with its tutorial text.
 * LoadContent loads clips htp_1 to htp_4 from the motions content, registers each one in an
 * animations renderer and starts it at its row, and adds a text block for the matching tutorial
 * string as a control. Each Update advances the renderer by the frame's elapsed seconds and the
 * transition alpha. Draw renders the clips in their own batch after the base controls, so they
 * appear above them.
 */
using System;
using System.Linq;
using Chicken.Motions;
using Chicken.Screens.Base;
using Chicken.Textures;
using Chicken.UserControls;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Screens
{
    class HowToPlayScreen : SlidingPopUpScreen
    {
        GameComponents _components = GameComponents.Instance;
        AnimationsRenderer _renderer;

        #region Properties

        public override bool IsNotAvailableInTrial
        {
            get { return false; }
        }

        /// <summary>
        /// Row layout: clip i sits at ClipPosBase plus ClipOffset times (i - 1), and its text sits
        /// at that point plus TextOffset.
        /// </summary>
        readonly Vector2 ClipPosBase = new Vector2(40, 80);
        readonly Vector2 ClipOffset = new Vector2(0, 170);
        readonly Vector2 TextOffset = new Vector2(200, 145);
        readonly Color TextColor = Color.Black;

        #endregion

        #region OOP
        public HowToPlayScreen(ScreenGroupBase sgb)
            : base(sgb, true)
        {
            RandomDirection = false;
            StartPosition = new Vector2(-480, 0);
            FadeToBlackTarget = 0.95f;
            IsPopup = true;
            DontTombstoneMeBro = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.3);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        #endregion

        #region LoadContent
        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            _renderer = new AnimationsRenderer();

            // Sprites come from the always-loaded group's sheet, which includes the motion sheets,
            // so that group's shared content has to be loaded before this runs; its SpriteSheet is
            // null until then.
            ISpriteSheet spriteSheet = _components.AlwaysLoadedScreensGroup.SpriteSheet;

            Controls.Add(spriteSheet.GetSprite("blue_background"));

            SpriteFont font = _components.Fonts[EFont.Cartonsix19];

            AnimationClip clip;
            string clipName;
            for (int i = 1; i <= 4; i++)
            {
                clip = _components.CurrentContentManager.Load<AnimationClip>(@"Motions\htp_" + i);
                clipName = "clip" + i;
                _renderer.AddToClipLibrary(clipName, clip);
                // Worked: i = 3 gives (40, 80) + (0, 340) = (40, 420) for the clip, and (240, 565)
                // for its text centre.
                Vector2 position = ClipPosBase + ClipOffset * (i - 1);
                _renderer.AddActiveClip(clipName, position, true, spriteSheet, "small_chicken_animation_frame1");

                TextBlock tb = new TextBlock(Strings.ResourceManager.GetString("TutorialText" + i, Strings.Culture),
                    font, TextColor, 400, null, false);
                // Putting the origin at half the unscaled size places the block's centre on the
                // position set below.
                tb.Origin = (tb.UnscaledSize / 2);
                tb.ScaleToFit(2);

                tb.Position = position + TextOffset;
                Controls.Add(tb);
            }

            TextBlock title = new TextBlock(Strings.PlayTutorial, _components.Fonts[EFont.CartonSix54],
                new Color(255, 36, 39), 400, null, false);
            title.Origin = title.UnscaledSize / 2;
            // 240 is the horizontal middle of the 480-wide screen this layout assumes.
            title.Position = new Vector2(240, 50);
            Controls.Add(title);
        }
        #endregion


        #region Update Logic
        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            _renderer.Update((float)gameTime.ElapsedGameTime.TotalSeconds, TransitionAlpha);
        }



        #endregion

        #region Draw
        /// <summary>
        /// Draws the game from background to foreground.
        /// </summary>
        public override void Draw(GameTime time)
        {
            base.Draw(time);

            Renderer.BeginBatch();
            _renderer.Draw();

            Renderer.EndBatch();

        }
        #endregion
    }
}
