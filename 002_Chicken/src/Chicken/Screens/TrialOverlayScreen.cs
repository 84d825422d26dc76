/*
 * Shows a popup that tells a trial player a feature is locked, lists what the full game adds, and
 * offers a buy button. A chicken sprite drifts along a butterfly curve. LoadContent builds
 * everything in order: the curve, then the bottom-aligned background and texts, then the chicken
 * sprites, then the button, which is placed from the background's size. Each Update advances the
 * eyes animation and the curve and copies the curve's value into _bodyPos. Draw then renders the
 * body and eyes at that point, over the base controls. Pressing back closes this popup and also
 * exits the screen just below it.
 */
namespace Chicken.Screens
{
    using System;
    using Chicken.Screens.Base;
    using Chicken.UserControls;
    using Chicken.UserControls.FancyButtons;
    using Jalnonor.Games.Common.Rendering;
    using Jalnonor.Games.Common.Rendering.Animations;
    using Jalnonor.Games.Common.Sound;
    using Jalnonor.Games.Common.UserControls;
    using Jalnonor.Games.Common.Utils;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;

    internal class TrialOverlayScreen : SlidingPopUpScreen
    {
        /// <summary>
        /// Wrap width passed to every text block on the overlay.
        /// </summary>
        private const float TextMaxWidth = 390f;
        private readonly Vector2 _scaleFactor = new Vector2(1.1f);
        /// <summary>
        /// Offset of the eyes' top-left corner from the body's top-left corner, since the eyes use
        /// a zero origin.
        /// </summary>
        private readonly Vector2 _eyesOffset = new Vector2(48, 52);
        /// <summary>
        /// These three offsets are measured from the background's top-left corner.
        /// </summary>
        private readonly Vector2 TxtFeatureNotAvailableOffset = new Vector2(0, 35);
        private readonly Vector2 TxtPurchaseOffset = new Vector2(40f, 65f);
        private readonly Vector2 TxtFeat1Offset = new Vector2(45, 105);
        private readonly Color TextColor = Color.Black;

        private Button _btnPurchase;
        private StaticSprite _body;
        private AnimatedSprite _eyes;
        private Vector2 _bodyOrigin;
        private Vector2 _bodyPos;
        private ButterflyCurve _bc;
        private GameComponents _components = GameComponents.Instance;
        private StaticSprite _background;

        /// <summary>
        /// Returns false so this overlay can itself be shown while the game runs as a trial.
        /// </summary>
        public override bool IsNotAvailableInTrial
        {
            get { return false; }
        }


        public TrialOverlayScreen(ScreenGroupBase sgb)
            : base(sgb, false)
        {
            IsPopup = true;
            RandomDirection = false;
            // Starting offset the sliding base uses when the popup comes in.
            StartPosition = new Vector2(480, 0);
            // Dims the screens behind the popup.
            FadeToBlackTarget = 0.6f;

            DontTombstoneMeBro = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.3f);
            TransitionOffTime = TimeSpan.FromSeconds(0.5f);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // The button must come after the background, because its position is computed from
            // _background.
            InitButterflyCurve();
            CreateBackgroundAndTexts();
            CreateHypnoChicken();
            CreateBuyButton();
        }

        private void CreateBuyButton()
        {
            var sprite = SpriteSheet.GetSprite("ButtonBuyNow");
            sprite.Scale = new Vector2(0.8f);
            _btnPurchase = new Button(new ScalingGraphics(sprite), null, Strings.Buy.ToUpper(), TextColor, Vector2.Zero, 0.1f, 0.2f, EFont.SFCartoonist18);
            _btnPurchase.Click += _btnPurchase_Click;
            // Horizontal offset of 240 from the background's left edge. Vertically it sits half a
            // button height plus 30 above the background's bottom: a 400-high background at y =
            // 400 and a 60-high button give y = 400 + 400 - 30 - 30 = 740.
            _btnPurchase.Position = _background.Position + new Vector2(240, _background.Size.Y - _btnPurchase.Size.Y / 2 - 30f);
            Controls.Add(_btnPurchase);
        }

        private void InitButterflyCurve()
        {
            // Random whole-degree start angle. Adding 2π makes one full pass over 30 seconds, so
            // the random start only changes where on the loop the chicken begins.
            float start = MathHelper.ToRadians(RandomHelper.NextInt(0, 180));
            float end = start + MathHelper.TwoPi;
            _bc = new ButterflyCurve(start, end, TimeSpan.FromSeconds(30), new Vector2(240, 200), 40f, 0);
        }

        private void CreateHypnoChicken()
        {
            _body = SpriteSheet.GetSprite("HypnoChickenBody");
            // Half the body size; Draw subtracts it so _bodyPos is the body's center rather than
            // its corner.
            _bodyOrigin = _body.Size/2;

            // set the animation info
            AnimationSettings animationSettings = new AnimationSettings(3, 2, 6, 12f, 0, Vector2.Zero, SpriteSheet.GetRectangle("HypnoChickenEyes"));

            // set the animation
            Animation a = new Animation(SpriteSheet.GetTexture("HypnoChickenEyes"), animationSettings);
            AnimationState state = new AnimationState(a);

            // setup the sprite to use our animation
            _eyes = new AnimatedSprite();
            _eyes.LoadContent(state);
            // Zero origin keeps _eyesOffset measured from the eyes' top-left corner.
            _eyes.Origin = Vector2.Zero;
        }

        private void CreateBackgroundAndTexts()
        {
            _background = SpriteSheet.GetSprite("TrialOverlayBackground");
            // Bottom-aligns the background at y = 800; a 500-high background lands at y = 300.
            var pos = new Vector2(0, 800 - _background.Size.Y);
            _background.Position = pos;
            Controls.Add(_background);

            string txtNotAvailable = Strings.TrialFeatureNotAvailable;
            string txtPurchase = Strings.TrialPurchase;
            var feats = new []
                {
                    "-" + Strings.TrialFeature1,
                    "-" + Strings.TrialFeature2,
                    "-" + Strings.TrialFeature3,
                    "-" + Strings.ChallengeOfTheWeek, 
                    "-" + Strings.TrialFeature5
                };

            var fontLarge = _components.Fonts[EFont.CartonSix40];
            var fontMedium = _components.Fonts[EFont.SFCartoonist24];

            var featureNotAvailableText = new DrawableText(fontLarge, txtNotAvailable, TextMaxWidth) { Position = pos + new Vector2(240, 0) + TxtFeatureNotAvailableOffset, Color = Color.Black };
            // Centering the origin places this heading's middle at x = 240 and 35 pixels below the
            // background top.
            featureNotAvailableText.Origin = featureNotAvailableText.UnscaledSize / 2;
            Controls.Add(featureNotAvailableText);

            var purchaseText = new DrawableText(fontMedium, txtPurchase, TextMaxWidth) { Color = TextColor, Position = pos + TxtPurchaseOffset };
            Controls.Add(purchaseText);

            // Feature lines stack downward from pos + (45, 105). Each is pushed down by the
            // measured height of the previous block, so wrapped lines never overlap.
            var position = pos + TxtFeat1Offset;
            foreach (var feat in feats)
            {
                var textBlock = this.CreateTextBlock(fontMedium, feat, position);
                position += new Vector2(0, textBlock.Size.Y);
                Controls.Add(textBlock);
            }
        }

        private TextBlock CreateTextBlock(SpriteFont font, string txt, Vector2 pos)
        {
            return new TextBlock(txt, font, TextColor, TextMaxWidth) { Position = pos, Alpha = 1f };
        }

        void _btnPurchase_Click(Button source)
        {
            // Asks for confirmation first; only the Yes action opens the marketplace, and No has
            // no action.
            MessageBoxScreen.Show(
                Strings.PurchaseFullGameTitle,
                Strings.PurchaseFullGameQuestion,
                "PigIcon",
                "BtnCancel",
                "BtnOkay",
                Strings.buttonNo.ToUpper(),
                Strings.buttonYes.ToUpper(),
                () => Guide.ShowMarketplace(PlayerIndex.One),
                null
                );
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // The eyes animation and the curve both advance on game time, so the chicken keeps
            // moving during transitions.
            _eyes.Update(gameTime);

            // update the curve
            _bc.Update(gameTime);

            // and get the body position
            _bodyPos = _bc.Value;
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // A separate batch with slidingCamera makes the chicken slide with the popup.
            // Multiplying by TransitionAlpha fades it in and out with the screen.
            Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, slidingCamera);

            //since the body is the one who moves, the other stuff will be relative to it
            Renderer.DrawGraphics(_eyes, _bodyPos + _eyesOffset - _bodyOrigin, Color.White * TransitionAlpha);
            // Drawn after the eyes, so in Deferred mode the body covers the eyes wherever they
            // overlap.
            Renderer.DrawGraphics(_body, _bodyPos - _bodyOrigin, Color.White * TransitionAlpha);

            Renderer.EndBatch();
        }

        public override void OnShown()
        {
            base.OnShown();
            // Re-randomizes the curve's phase each time the overlay is shown.
            this.InitButterflyCurve();
        }

        protected override void HandleBackButton()
        {
            base.HandleBackButton();
            GameScreen[] screens = _components.ScreenManager.GetScreens();
            // Needs at least two screens in the manager's list.
            GameScreen pauseScreen = screens[screens.Length - 2];// last screen is this one, we need the 2nd last one, ie the pause screen
            pauseScreen.ExitScreen();
        }
    }
}
