/*
 * Builds and runs the game's main menu. LoadContent starts the menu music, creates the moving
 * background clip, the buttons and the sprites, adds them to Controls, and in trial mode also adds
 * a bobbing upsale button. Each frame, Update advances the background clip at a rate that
 * HandleInput derives from accelerometer tilt, moves the upsale button and pulses the two glow
 * sprites. Draw renders the background in its own batch before the base draws the controls. Click
 * handlers push other screens from the component groups, and touch, release and animation-start
 * events play menu sounds.
 */
using System;
using System.Linq;

using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Jalnonor.Games.Common.Sound;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Jalnonor.Games.Common.Utils;
using Chicken.Sounds;
using Chicken.UserControls;
using Chicken.UserControls.FancyButtons;
using Chicken.Screens.Base;
using Chicken.Screens;
using Microsoft.Phone.Tasks;
using System.Collections.Generic;
using System.Windows;
using Chicken.Motions;
using Microsoft.Xna.Framework.Input.Touch;

namespace Chicken.Screens
{
    class MainMenuScreen : GameScreen
    {
        /// <summary>
        /// Every button built by GetRandomlyAnimatedButton passes these two spans to both of its
        /// ChancePoweredAnimation objects; the horn button uses its own 4 and 12 second spans
        /// instead.
        /// </summary>
        private TimeSpan _cpaTimeSpan1 = TimeSpan.FromSeconds(1);
        private TimeSpan _cpaTimeSpan2 = TimeSpan.FromSeconds(2);

        #region Moving Background

        /// <summary>
        /// Bounds for the multiplier applied to the background clip's elapsed time; HandleInput
        /// maps device tilt into this range.
        /// </summary>
        const float MenuAnimMaxRate = 2f, MenuAnimMinRate = 1f;

        AnimatedClip _menuAnimation;
        /// <summary>
        /// Starts at the midpoint 1 + (2 - 1) / 2 = 1.5 and is overwritten on every HandleInput
        /// call.
        /// </summary>
        float _menuAnimUpdateRate;

        #endregion

        StaticSprite _foreground;
        private GameComponents _components = GameComponents.Instance;
        private ButtonWithGraphics _btnStart;
        private RandomlyAnimatedButton _btnHornBlow;
        private AnimatedSprite _startGlassAnim;
        private StaticSprite _pulsatingRedLight, _pulsatingGreenLight;
        private StaticSprite _startButtonRed;
        private AnimatedSprite _bigGraph;
        private AnimatedSprite _gauge;
        private AnimatedSprite _lights;
        private AnimatedSprite _lightsTower;
        private AnimatedSprite _smallGraph;
        private RandomlyAnimatedButton _btnAchievements;
        private RandomlyAnimatedButton _btnLeaderboards;
        private RandomlyAnimatedButton _btnOptions;

        /// <summary>
        /// Handle of the static noise loop started when a randomly animated button is touched; null
        /// while no loop is playing, which result_Released checks before stopping it.
        /// </summary>
        private Jalnonor.Games.Common.Sound.IActiveInstance flickerLoop;

        private Button _btnEmployee;

        /// <summary>
        /// Created only in trial mode, so otherwise it stays null and UpdateUpsalePosition returns
        /// early.
        /// </summary>
        private Button _btnUpsale;

        /// <summary>
        /// Accumulated seconds that drive the upsale button's sine bob; it only grows while the
        /// button is not being touched.
        /// </summary>
        private float upsaleTimer;

        /// <summary>
        /// Runs opacity from 0 to 1 over half a second and is reversed each time it finishes, which
        /// produces the glow pulse.
        /// </summary>
        private Transition1D _opacityTransition;

        public MainMenuScreen(ScreenGroupBase group) :
            base(group, false)
        { }

        public override void LoadContent()
        {
            GameComponents.Instance.Audio.Soundtrack.LoadAndPlay(_components.CurrentContentManager, "main_menu", true);

            base.LoadContent();

            // Order matters here: CreateStaticSprites ends by repositioning _btnStart relative to
            // the foreground, so the start button must already exist.
            CreateBackgroundMotion();
            CreateStartButton();
            // Starts with no noise loop, so a release before any touch does nothing.
            flickerLoop = null;
            CreateLeaderboardsButton();
            CreateAchievementsButton();
            CreateOptionsButton();
            CreateEmployeeButton();
            CreateStaticSprites();
            CreateAnimatedSprite();

            Controls.Add(_foreground);
            Controls.Add(_btnEmployee);
            Controls.Add(_startButtonRed);
            Controls.Add(_btnStart);
            Controls.Add(_btnOptions);
            Controls.Add(_btnAchievements);
            Controls.Add(_btnLeaderboards);
            Controls.Add(_smallGraph);
            Controls.Add(_lightsTower);
            Controls.Add(_lights);
            Controls.Add(_bigGraph);
            Controls.Add(_gauge);
            Controls.Add(_pulsatingRedLight);
            Controls.Add(_pulsatingGreenLight);

            // The horn button is built directly rather than through GetRandomlyAnimatedButton, so
            // it gets no Touched or Released handlers and never starts the noise loop.
            CreateHornBlowButton();
            Controls.Add(_btnHornBlow);

            if (GameComponents.Instance.IsTrial)
            {
                CreateUpsaleButton();

                if (_components.IsTrial)
                {
                    // The horn's sensor lists the upsale sensor in ExcludeSensors, which requires
                    // _btnUpsale to have been created just above.
                    _btnHornBlow.Sensor.ExcludeSensors = new List<TouchSensor>()
                    {
                        _btnUpsale.Sensor,
                    };
                }

                Controls.Add(_btnUpsale);
            }

            _opacityTransition = new Transition1D(0f, 1f, TimeSpan.FromSeconds(0.5f));
        }

        private void CreateBackgroundMotion()
        {
            _menuAnimation = new AnimatedClip();

            var ac = _components.CurrentContentManager.Load<Jalnonor.Games.Motions.DataTypes.AnimationClip>(@"Motions\MainMenu");

            _menuAnimation.LoadContent(SpriteSheet, ac, "back", 1.2f);
            // Each peak of the clip plays the menu sequence sound, but only while the screen is
            // active.
            _menuAnimation.PeakReached += _menuAnimation_PeakReached;
            _menuAnimUpdateRate = MenuAnimMinRate + (MenuAnimMaxRate - MenuAnimMinRate) / 2f;
        }

        void _menuAnimation_PeakReached()
        {
            if (IsActive)
            {
                GameComponents.Instance.Audio.Menus.PlaySound(MenuSounds.MenuSequenceLoop, false);
            }
        }

        private void CreateAnimatedSprite()
        {
            // Each sprite gets a frame grid (columns, rows, total frames) and a position. For
            // example, BigGraph is a 3 by 2 grid using all 6 cells, and Gauge is a single row of
            // 40 frames.
            _bigGraph = new AnimatedSprite();
            _bigGraph.LoadContent(GetAnimationState(3, 2, 6, "BigGraph"));
            _bigGraph.Position = new Vector2(145, 629) + _bigGraph.Origin;
            _gauge = new AnimatedSprite();
            _gauge.LoadContent(GetAnimationState(40, 1, 40, "Gauge"));
            _gauge.Position = new Vector2(22, 696) + _gauge.Origin;
            _lights = new AnimatedSprite();
            _lights.LoadContent(GetAnimationState(8, 1, 8, "Lights"));
            _lights.Position = new Vector2(105, 649) + _lights.Origin;
            _lightsTower = new AnimatedSprite();
            _lightsTower.LoadContent(GetAnimationState(40, 1, 40, "LightTower"));
            _lightsTower.Position = new Vector2(49, 645) + _lightsTower.Origin;
            _smallGraph = new AnimatedSprite();
            _smallGraph.LoadContent(GetAnimationState(24, 1, 24, "SmallGraph"));
            _smallGraph.Position = new Vector2(112, 632) + _smallGraph.Origin;
        }

        private AnimationState GetAnimationState(AnimSettingsSimplified settings, string name)
        {
            // Unpacks the simplified settings so that both overloads build animations the same
            // way.
            return GetAnimationState(settings.Columns, settings.Rows, settings.TotalFrames, name);
        }

        private AnimationState GetAnimationState(int col, int row, int totalFrames, string name)
        {
            // The texture and the source rectangle both come from the sheet entry called name, so
            // the frame grid is cut from that region only.
            AnimationSettings as1 = new AnimationSettings(col, row, totalFrames, 12, 0f, Vector2.Zero, SpriteSheet.GetRectangle(name), 0);
            Animation a1 = new Animation(SpriteSheet.GetTexture(name), as1);
            AnimationState state = new AnimationState(a1);
            a1.Origin = Vector2.Zero;
            return state;
        }

        private void CreateUpsaleButton()
        {
            var sprWhite = SpriteSheet.GetSprite("UpsaleButton");
            _btnUpsale = new Button(
                sprWhite, null, null, null, new Vector2(),
                0.1f, 0.2f,
                EFont.SFCartoonist18);
            // Centres the button horizontally on the 480-pixel-wide screen at the top edge: x =
            // 240 minus half the sprite's unscaled width.
            _btnUpsale.TopLeft = new Vector2(480 / 2f, 0) - new Vector2(sprWhite.UnscaledSize.X / 2f, 0);

            _btnUpsale.Click += _btnUpsale_Click;
        }

        private void CreateEmployeeButton()
        {
            var sprWhite = SpriteSheet.GetSprite("EmployeeButton");
            // The sprite is drawn at 75% and wrapped in a ScalingGraphics sized 120 by 125 before
            // it becomes the button face.
            sprWhite.Scale = new Vector2(.75f);
            _btnEmployee = new Button(
                new ScalingGraphics(sprWhite, new Vector2(120, 125)), null, null,
                new Vector2(),
                0.1f, 0.2f);
            // Size is read after construction, so the width reflects the ScalingGraphics set
            // above.
            _btnEmployee.Position = new Vector2(_btnEmployee.Size.X / 2f, 561);
            _btnEmployee.Click += _btnEmployee_Click;
        }

        private void CreateAchievementsButton()
        {
            // Three idle animations, so the sheet must hold AchievementsButtonAnim1 to Anim3 plus
            // a Clicked variant of each.
            _btnAchievements = GetRandomlyAnimatedButton("AchievementsButton",
                new AnimSettingsSimplified[] {
                    new AnimSettingsSimplified() { Columns = 3, Rows = 1, TotalFrames = 3 },
                    new AnimSettingsSimplified() { Columns = 2, Rows = 1, TotalFrames = 2 },
                    new AnimSettingsSimplified() { Columns = 2, Rows = 1, TotalFrames = 2 },
                });
            _btnAchievements.Position = Vector2.Zero;
            _btnAchievements.Click += _btnAchievements_Click;
        }

        private void CreateOptionsButton()
        {
            _btnOptions = GetRandomlyAnimatedButton("HelpAndOptions",
                new AnimSettingsSimplified[] {
                    new AnimSettingsSimplified() { Columns = 2, Rows = 1, TotalFrames = 2 },
            });
            _btnOptions.Position = new Vector2(81, 672);

            // With Position (81, 672), the sensor is 81 plus the button width wide and 800 - 672 +
            // 40 = 168 high, and its origin offset is (81, 40).
            var size = new Vector2(_btnOptions.Position.X + _btnOptions.Size.X, 800 - _btnOptions.Position.Y + 40);
            var positionOffset = new Vector2(_btnOptions.Position.X, 40);

            // Replaces the button's default sensor with a larger FreeDrag sensor built from those
            // numbers.
            _btnOptions.Sensor = new TouchSensor(size,
                                                 ChickenGestureType.FreeDrag);
            _btnOptions.Sensor.Position = _btnOptions.Position;
            _btnOptions.Sensor.Origin = positionOffset;

            _btnOptions.Click += _btnOptions_Click;
        }

        private void CreateLeaderboardsButton()
        {
            _btnLeaderboards = GetRandomlyAnimatedButton("LeaderboardsButton",
                new AnimSettingsSimplified[] { 
                    new AnimSettingsSimplified() { Rows = 1, Columns = 2, TotalFrames = 2 }, 
                    new AnimSettingsSimplified() { Rows = 1, Columns = 2, TotalFrames = 2 }, 
                });
            // Evaluates to (300, 0).
            _btnLeaderboards.Position = new Vector2(300 + 480 - 480, 800 / 2 - 800 / 2);
            _btnLeaderboards.Click += _btnLeaderboards_Click;
        }


        private RandomlyAnimatedButton GetRandomlyAnimatedButton(string name,
            params AnimSettingsSimplified[] animsSett)
        {
            // Both faces need sheet entries: name for idle and name + "Clicked" for pressed.
            StaticSprite cpaIdleSprite = SpriteSheet.GetSprite(name);
            StaticSprite cpaClickedSprite = SpriteSheet.GetSprite(name + "Clicked");

            var idleStart = new List<AnimatedSprite>();
            var clickedStart = new List<AnimatedSprite>();

            // Indices start at 1, so for "LeaderboardsButton" with two settings this loads
            // LeaderboardsButtonAnim1, LeaderboardsButtonAnim1Clicked, LeaderboardsButtonAnim2 and
            // LeaderboardsButtonAnim2Clicked; settings entry i - 1 serves both the idle and the
            // clicked animation.
            for (int i = 1; i <= animsSett.Count(); i++)
            {
                var idle = new AnimatedSprite();
                idle.LoadContent(GetAnimationState(animsSett[i - 1], name + "Anim" + i.ToString()));
                // Only idle animations trigger the quiet flicker noise; clicked ones stay silent.
                idle.AnimationStarted += idle_AnimationStarted;
                idleStart.Add(idle);

                var pressed = new AnimatedSprite();
                pressed.LoadContent(GetAnimationState(animsSett[i - 1], name + "Anim" + i.ToString() + "Clicked"));
                clickedStart.Add(pressed);
            }

            var cpaIdle = new ChancePoweredAnimation(cpaIdleSprite, idleStart, _cpaTimeSpan1, _cpaTimeSpan2);
            var cpaClicked = new ChancePoweredAnimation(cpaClickedSprite, clickedStart, _cpaTimeSpan1, _cpaTimeSpan2);

            // Touch and release are hooked on every button built here, so any of them can start
            // and stop the shared noise loop.
            var result = new RandomlyAnimatedButton(cpaIdle, cpaClicked);
            result.Touched += result_Touched;
            result.Released += result_Released;
            return result;
        }

        private void result_Released(RandomlyAnimatedButton source)
        {
            if (flickerLoop == null)
                return;

            flickerLoop.Stop();
            flickerLoop = null;
        }

        private void result_Touched(RandomlyAnimatedButton source)
        {
            // Keeps the returned handle so that the matching release can stop this loop.
            flickerLoop = GameComponents.Instance.Audio.Menus.PlaySound(MenuSounds.StaticNoiseLoop, false);
        }

        void idle_AnimationStarted(AnimatedSprite source)
        {
            // The idle flicker noise only plays while the menu is the active screen.
            if(IsActive)
            {
                var flicker = GameComponents.Instance.Audio.Menus.PlaySound(MenuSounds.StaticNoiseIdle, false);
                flicker.SetProperties(0.4f);
            }
        }

        private void CreateStartGlass()
        {
            Texture2D texture = SpriteSheet.GetTexture("MMStartButtonGlassAnim");
            Rectangle rectangle = SpriteSheet.GetRectangle("MMStartButtonGlassAnim");

            // A single row of 6 frames; Loopable is cleared below so the glass plays through once
            // rather than cycling.
            AnimationSettings settings = new AnimationSettings(6, 1, 6, 30.0f, 0.0f, Vector2.Zero, rectangle);
            Animation anim = new Animation(texture, settings);

            AnimationState animationState = new AnimationState(anim);

            _startGlassAnim = new AnimatedSprite();
            _startGlassAnim.LoadContent(animationState);
            _startGlassAnim.Origin = new Vector2(-1f, 93f);
            _startGlassAnim.Loopable = false;
        }

        private void CreateStartButton()
        {
            CreateStartGlass();
            var btn_start = SpriteSheet.GetSprite("MMStartButtonGlass");
            _btnStart = new ButtonWithGraphics(btn_start, _startGlassAnim);
            _btnStart.Position = new Vector2(268, 545);
            // The sensor reaches from the button's position to the right and bottom edges of the
            // 480 by 800 screen: 480 - 268 = 212 wide and 800 - 545 = 255 high.
            TouchSensor sensor = new TouchSensor(new Vector2(480 - _btnStart.Position.X,
                                                             800 - _btnStart.Position.Y), ChickenGestureType.FreeDrag);
            sensor.Position = _btnStart.Position;
            _btnStart.Sensor = sensor;

            _btnStart.Click += _btnStart_Click;
        }

        private void CreateStaticSprites()
        {
            _foreground = SpriteSheet.GetSprite("MMForeground");
            // The foreground's top sits at y 557; the glow and start button positions below are
            // derived from it.
            _foreground.Position = new Vector2(0, 530 + 27);

            _pulsatingGreenLight = SpriteSheet.GetSprite("MMStartGreenLight");
            _pulsatingRedLight = SpriteSheet.GetSprite("MMStartButtonGlow");
            _startButtonRed = SpriteSheet.GetSprite("MMStartButtonRed");
            SetPositionsRelativeToForeground();
        }

        private void SetPositionsRelativeToForeground()
        {
            Vector2 fgPosition = _foreground.Position;
            _startButtonRed.Position = fgPosition + new Vector2(322 - 28, 0 + 29);
            // Gives (268, 557 - 12) = (268, 545), the same value CreateStartButton used, so the
            // sensor positioned there stays aligned with the button.
            _btnStart.Position = fgPosition + new Vector2(268, 0 - 12);
            // The red button sits at (294, 586), so the glow lands 17 to the left and 19 above it,
            // at (277, 567).
            _pulsatingRedLight.Position = _startButtonRed.Position - new Vector2(17, 19);
            _pulsatingGreenLight.Position = fgPosition + new Vector2(421, 0 - 5);
        }

        private void CreateHornBlowButton()
        {
            Texture2D texture = SpriteSheet.GetTexture("MMHornBlowAnimation");
            Rectangle rectangle = SpriteSheet.GetRectangle("MMHornBlowAnimation");
            StaticSprite idleSprite = SpriteSheet.GetSprite("MMHornBlowIdle");

            // A 3 by 5 grid with all 15 frames used.
            AnimationSettings settings = new AnimationSettings(3, 5, 15, 15, 0.0f, Vector2.Zero, rectangle);
            Animation anim = new Animation(texture, settings);

            AnimationState animationState = new AnimationState(anim);

            AnimatedSprite hbAnim = new AnimatedSprite();
            hbAnim.LoadContent(animationState);
            hbAnim.Origin = Vector2.Zero;
            hbAnim.AnimationStarted += hbAnim_AnimationStarted;

            List<AnimatedSprite> idleSprites = new List<AnimatedSprite>() { hbAnim };

            ChancePoweredAnimation cpa = new ChancePoweredAnimation(idleSprite, idleSprites, TimeSpan.FromSeconds(4),
                TimeSpan.FromSeconds(12));

            // The same ChancePoweredAnimation is passed for both the idle and the clicked state.
            _btnHornBlow = new RandomlyAnimatedButton(cpa, cpa);
            _btnHornBlow.Position = new Vector2(218, 169);
            _btnHornBlow.Click += _btnHornBlow_Click;
        }

        void hbAnim_AnimationStarted(AnimatedSprite source)
        {
            if (IsActive)
            {
                // No automatic honk while the horn is being touched; a click plays the horn itself
                // through _btnHornBlow_Click.
                if (!_btnHornBlow.Touching)
                {
                    var horn = GameComponents.Instance.Audio.Menus.PlaySound(MenuSounds.Horn, false);
                    horn.SetProperties(0.4f);
                }
            }
        }

        void _btnHornBlow_Click(RandomlyAnimatedButton source)
        {
            GameComponents.Instance.Audio.Menus.PlaySound(MenuSounds.Horn, false);
        }

        protected override void HandleBackButton()
        {
            // Asks before leaving; msg_Accepted is passed as the callback for the confirming
            // answer.
            MessageBoxScreen.Show(Strings.ExitMessageTitle, Strings.ExitMessageDescription, "SadChicken",
                "BtnCancel", "BtnOkay", Strings.No.ToUpper(), Strings.Yes.ToUpper(), msg_Accepted);
        }

        private void msg_Accepted()
        {
            // In trial mode, accepting opens the upsell screen instead of exiting.
            if (_components.IsTrial)
            {
                ScreenManager.AddScreen(_components.MenuScreensGroup[EScreen.Upsell]);
            }
            else
            {
                GameComponents.Instance.Game.Exit();
            }
        }

        private void _btnUpsale_Click(Button source)
        {
            // On confirmation, opens the Marketplace through the Guide for player one.
            MessageBoxScreen.Show(Strings.PurchaseFullGameTitle, Strings.PurchaseFullGameQuestion,
                "PigIcon", "BtnCancel", "BtnOkay", Strings.buttonNo.ToUpper(), Strings.buttonYes.ToUpper(),
                () => Guide.ShowMarketplace(PlayerIndex.One));
        }

        private void _btnStart_Click(ButtonWithGraphics source)
        {
            ScreenManager.AddScreen(_components.MenuScreensGroup[EScreen.Laboratories], true, false);
        }

        private void _btnAchievements_Click(RandomlyAnimatedButton source)
        {
            ScreenManager.AddScreen(GameComponents.Instance.MenuScreensGroup[EScreen.Achievements]);
        }

        private void _btnLeaderboards_Click(RandomlyAnimatedButton source)
        {
            ScreenManager.AddScreen(GameComponents.Instance.AlwaysLoadedScreensGroup[EScreen.Leaderboards]);
        }

        private void _btnOptions_Click(RandomlyAnimatedButton source)
        {
            ScreenManager.AddScreen(GameComponents.Instance.MenuScreensGroup[EScreen.HelpAndOptions]);
        }

        private void _btnEmployee_Click(Button source)
        {
            ScreenManager.AddScreen(_components.MenuScreensGroup[EScreen.Extras]);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The background clip advances by scaled time: at rate 2 one real second moves it two
            // seconds, at rate 1 just one.
            float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            _menuAnimation.Update(elapsedSeconds * _menuAnimUpdateRate);
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            UpdateUpsalePosition(elapsedSeconds);
            SetGlowOpacities(gameTime);
        }

        private void UpdateUpsalePosition(float elapsedSeconds)
        {
            if (_btnUpsale == null)
                return;

            if (!_btnUpsale.Touching)
            {
                upsaleTimer += elapsedSeconds;
                // Y runs from -6 to 0 (-3 plus 3 times a sine), completing one cycle every 2π/5 ≈
                // 1.26 s, and x keeps the button centred at 240. Because the timer pauses during a
                // touch, the button holds still under the finger.
                _btnUpsale.TopLeft = new Vector2(480 / 2f, -3 + (float)Math.Sin(5 * upsaleTimer) * 3)
                    - new Vector2(_btnUpsale.Foreground.Graphics.Size.X / 2f, 0);
            }
        }

        private void SetGlowOpacities(GameTime gameTime)
        {
            _opacityTransition.Update(gameTime);
            // Both glows share one transition, so they fade in and out together.
            _pulsatingRedLight.Color = Color.White * _opacityTransition.Value;
            _pulsatingGreenLight.Color = Color.White * _opacityTransition.Value;

            if (_opacityTransition.IsFinished)
                _opacityTransition.Reverse();
        }

        public override void Draw(GameTime gameTime)
        {
            // The background clip gets its own batch with no camera and is drawn before base.Draw,
            // so the controls render over it.
            Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, Camera.NoCamera);

            _menuAnimation.Draw(gameTime);

            Renderer.EndBatch();

            base.Draw(gameTime);
        }

        /// <summary>
        /// The main menu stays reachable in trial mode.
        /// </summary>
        public override bool IsNotAvailableInTrial
        {
            get { return false; }
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            // Tilt sets the rate: x = clamp(2·accelX, -1, 1), lerpValue = x + 1 in [0, 2], and
            // rate = 2 - lerpValue / 2. For accelX 0.25: x = 0.5, lerpValue = 1.5, rate = 1.25.
            // Full tilt one way gives 2; full tilt the other way gives 1.
            float x = MathHelper.Clamp(input.CurrentAccelerometerPosition.X * 2, -1f, 1f);
            float lerpValue = MathHelper.Lerp(0, 2, (x + 1) / 2);
            _menuAnimUpdateRate = MathHelper.Lerp(MenuAnimMaxRate, MenuAnimMinRate, lerpValue / 2);
        }

        public override void OnShown()
        {
            base.OnShown();

            var components = GameComponents.Instance;
        }
    }

}
