/*
 * Shows a full-screen upsell page that slides down from above with no dimming. It plays a motion
 * clip whose text layers are swapped for localized strings, and offers Buy and Exit buttons. Buy
 * opens the marketplace directly, while Exit and the back button both quit the game. Update feeds
 * elapsed seconds and TransitionAlpha to the clip renderer. Draw renders the clip in its own batch
 * with slidingCamera, after the base draw.
 */
namespace Chicken.Screens
{
    using System;
    using Chicken.Motions;
    using Chicken.Screens.Base;
    using Chicken.UserControls.FancyButtons;
    using Jalnonor.Games.Common.Rendering;
    using Jalnonor.Games.Common.Sound;
    using Jalnonor.Games.Common.UserControls;
    using Jalnonor.Games.Motions.DataTypes;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;

    internal class UpsellScreen : SlidingPopUpScreen
    {
        private AnimationsRenderer _renderer;
        private Button _btnBuy;
        private Button _btnExit;
        private readonly Vector2 ClipPos = Vector2.Zero;
        private readonly Vector2 BtnBuyPos = new Vector2(300, 630);
        private readonly Vector2 BtnExitPos = new Vector2(50, 660);
        private GameComponents _components = GameComponents.Instance;


        public UpsellScreen(ScreenGroupBase sgb)
            : base(sgb, true)
        {
            this.RandomDirection = false;
            //this is the initial position of the chicken ( for when it is coming in our off )
            this.StartPosition = new Vector2(0, -800f);

            DontTombstoneMeBro = true;
            IsPopup = true;

            // Zero means nothing behind this page is darkened.
            FadeToBlackTarget = 0;

            this.TransitionOnTime = new TimeSpan(0, 0, 0, 0, 400);
            this.TransitionOffTime = new TimeSpan(0, 0, 0, 0, 400);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            // Added first, so it is the first control in the list; it comes from the always-loaded
            // group's sprite sheet rather than this screen's.
            this.Controls.Add(_components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("blue_background"));

            this.CreateAnimationRenderer();

            var sprite = SpriteSheet.GetSprite("ButtonBuyNow");
            // With a centered origin, the position below adds that origin back so BtnBuyPos is the
            // button's top-left corner. For example, a 160x80 sprite gets origin (80, 40) and
            // position (380, 670).
            sprite.Origin = sprite.UnscaledSize / 2;
            _btnBuy = new Button(new ScalingGraphics(sprite), null, Strings.Buy.ToUpper(), Color.Black, Vector2.Zero, 0.1f, 0.2f, EFont.SFCartoonist18);
            _btnBuy.Position = BtnBuyPos + sprite.Origin;
            _btnBuy.Click += _btnBuy_Click;

            sprite = SpriteSheet.GetSprite("ButtonExit");
            sprite.Origin = sprite.UnscaledSize / 2;
            _btnExit = new Button(new ScalingGraphics(sprite), null, Strings.Exit.ToUpper(), Color.Black, Vector2.Zero, 0.1f, 0.2f, EFont.SFCartoonist18);
            _btnExit.Position = BtnExitPos + sprite.Origin;
            _btnExit.Click += this._btnExit_Click;
            Controls.Add(_btnExit);
            Controls.Add(_btnBuy);
        }

        void _btnExit_Click(Button source)
        {
            // Quits the whole game with no confirmation.
            _components.Game.Exit();
        }

        void _btnBuy_Click(Button source)
        {
            // Unlike the trial overlay, this opens the marketplace without a confirmation box.
            Guide.ShowMarketplace(PlayerIndex.One);
        }

        private void CreateAnimationRenderer()
        {
            _renderer = new AnimationsRenderer();
            var animationClip = _components.CurrentContentManager.Load<AnimationClip>(@"Motions\upsel");
            // The clip is registered under the key "clip" and then started at ClipPos from that
            // key.
            _renderer.AddToClipLibrary("clip", animationClip);
            var chickensClipRenderer = _renderer.AddActiveClip("clip", ClipPos, true, SpriteSheet, "MessagePanel", false);

            string s1 = Strings.UpsellBuyFullGame;
            string s2 = Strings.UpsellFourLabs;
            string s3 = Strings.UpsellWacky;
            string s4 = Strings.UpsellFun;
            string s5 = Strings.UpsellRingtones;
            string s8 = Strings.TrialFeature3;
            string s9 = Strings.ChallengeOfTheWeek;

            // Each named text layer of the clip gets a localized string. The bullets follow a
            // custom order, not the s-variable numbering: bullet 3 gets TrialFeature3, bullet 4
            // the weekly challenge, bullet 5 ringtones, bullet 6 the fun line.
            chickensClipRenderer.ReplaceLayerValue(LayerType.Text, "text_top_title.png", s1);
            chickensClipRenderer.ReplaceLayerValue(LayerType.Text, "text_bullet_1.png", s2);
            chickensClipRenderer.ReplaceLayerValue(LayerType.Text, "text_bullet_2.png", s3);
            chickensClipRenderer.ReplaceLayerValue(LayerType.Text, "text_bullet_3.png", s8);
            chickensClipRenderer.ReplaceLayerValue(LayerType.Text, "text_bullet_4.png", s9);
            chickensClipRenderer.ReplaceLayerValue(LayerType.Text, "text_bullet_5.png", s5);
            chickensClipRenderer.ReplaceLayerValue(LayerType.Text, "text_bullet_6.png", s4);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Passing TransitionAlpha lets the clip fade along with the screen transition.
            _renderer.Update((float)gameTime.ElapsedGameTime.TotalSeconds, TransitionAlpha);
        }


        public override void Draw(GameTime time)
        {
            base.Draw(time);
            Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, slidingCamera);
            _renderer.Draw();
            Renderer.EndBatch();
        }

        public override bool IsNotAvailableInTrial
        {
            get { return false; }
        }

        protected override void HandleBackButton()
        {
            base.HandleBackButton();
            // Back quits the game outright after the base handling runs.
            GameComponents.Instance.Game.Exit();
        }
    }
}
