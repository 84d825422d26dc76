/*
 * Shows a loading pop-up that runs a caller's loading action on the update thread while a second
 * thread keeps drawing and presenting frames, so the display keeps moving during a blocking load.
 * Callers go through StartLoading, which fills the shared screen instance through SetLoadingData
 * and adds it. While the screen transitions on, the optional transition action fades the text, the
 * background and an optional control. On the first Update after it becomes active, it starts the
 * drawing thread, runs the action, then stops and joins the thread, resets elapsed time and exits.
 * The static loaders swap content between the menu and gameplay screen groups.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Chicken.Experiments;
using Chicken.Screens.Base;
using Chicken.Screens.Gameplay;
using Chicken.Seeds;
using Chicken.Textures;
using Chicken.UserControls;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IControl = Jalnonor.Games.Common.UserControls.IControl;

namespace Chicken.Screens
{
    class InGameLoadingScreen : GameScreen
    {
        /// <summary>
        /// Vertical centre of the background sprite; LoadContent subtracts half the sprite's size
        /// from (240, 700).
        /// </summary>
        const float BackgroundYOffset = 700;
        Thread _drawTh;
        /// <summary>
        /// Signalled to end the drawing thread; waiting on it also paces that thread at about 16 ms
        /// per frame.
        /// </summary>
        EventWaitHandle _drawThExit;
        /// <summary>
        /// Base time for frames made by the drawing thread; GetGameTime adds measured time to this
        /// total.
        /// </summary>
        GameTime _loadStartTime;

        #region Properties

        public override bool IsNotAvailableInTrial
        {
            get { return false; }
        }

        StaticSprite blueBack;
        /// <summary>
        /// Opacity of the blue background; the transitions set it, and the drawing thread forces it
        /// to 1.
        /// </summary>
        float blueBlackAlpha;

        StaticSprite _background;
        SpriteFont _loadingMsgFont;
        SpriteFont _loadingSubtextFont;

        #endregion

        SimpleTextBlock _loadingTextBlock;
        TextBlock _loadingSubtextBlock;

        public InGameLoadingScreen(ScreenGroupBase group)
            : base(group, false)
        {
            IsPopup = true;
            DontTombstoneMeBro = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.7);
            TransitionOffTime = TimeSpan.FromSeconds(0.7f - float.Epsilon);    //little trick to make TransitionAlpha 100% at 0 and 0% at 1
        }

        #region Setup

        /// <summary>
        /// Keeps the load from running again while the screen stays active; OnShown resets it for
        /// the next use.
        /// </summary>
        bool _ranOnce;
        private Action _loadingAction;
        private Action<float, InGameLoadingScreen, IControl> _transitionAction;

        IControl _drawThisForMe;

        /// <summary>
        /// Call this after LoadContent, because it writes into the text blocks created there. Both
        /// keys are looked up in the string resources. With the default textPosY of 650, the title
        /// sits at y 650 and the subtext centre at y 725.
        /// </summary>
        public void SetLoadingData(string loadingStringKey, string subtextKey, Color textColor,
            Action loadingAction, Action<float, InGameLoadingScreen, IControl> transitionAction,
            IControl drawThisForMe, float textPosY = 650)
        {
            _loadingAction = loadingAction;
            _transitionAction = transitionAction;

            string loadingText = Strings.ResourceManager.GetString(loadingStringKey, Strings.Culture);
            string subtext = Strings.ResourceManager.GetString(subtextKey, Strings.Culture);

            _loadingTextBlock.Text = loadingText;
            _loadingTextBlock.Color = textColor;

            _loadingSubtextBlock.SetNewTextAndWidth(subtext, 460);
            _loadingSubtextBlock.ScaleToFit();
            _loadingSubtextBlock.Color = textColor;

            RepositionText(textPosY);

            _drawThisForMe = drawThisForMe;
        }

        private void RepositionText(float textPosY)
        {
            // Worked: a 300-wide title gets x = (480 - 300) / 2 = 90, which centres it; the
            // subtext is centred through its origin instead.
            _loadingTextBlock.Position = new Vector2((480 - _loadingTextBlock.Size.X) / 2, textPosY);
            _loadingSubtextBlock.Origin = _loadingSubtextBlock.UnscaledSize / 2;

            _loadingSubtextBlock.Position = new Vector2(240, textPosY + 75);
        }
        #endregion

        /// <summary>
        /// Write-only; sets the same opacity on both text blocks.
        /// </summary>
        public float Alpha
        {
            set
            {
                _loadingSubtextBlock.Alpha = value;
                _loadingTextBlock.Alpha = value;
            }
        }

        /// <summary>
        /// Colour the back buffer is faded to; the drawing thread also clears the device with it.
        /// </summary>
        public Color GlassPaneColor { get; set; }

        #region LoadContent
        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            _loadingMsgFont = GameComponents.Instance.Fonts[EFont.CartonSix54];
            _loadingSubtextFont = GameComponents.Instance.Fonts[EFont.CartonSix40];

            _loadingTextBlock = new SimpleTextBlock(Strings.Loading, _loadingMsgFont, null);
            _loadingSubtextBlock = new TextBlock(String.Empty, _loadingSubtextFont, Color.White, 460);

            _background = SpriteSheet.GetSprite("LoadingScreenBackground");
            _background.Position = new Vector2(240, BackgroundYOffset) - _background.Size / 2;


            blueBack = GameComponents.Instance.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("blue_background");
            // Starts transparent, so nothing is faded until a transition sets a colour.
            GlassPaneColor = Color.Transparent;
        }
        #endregion

        protected void UpdateDrawThis(GameTime gameTime)
        {
            if (_drawThisForMe != null)
                _drawThisForMe.Update(gameTime);
        }

        #region Update Logic
        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            UpdateDrawThis(gameTime);

            // The transition action receives TransitionAlpha, this screen and the optional
            // control; when no action was given, nothing is faded in.
            if (ScreenState == ScreenState.TransitionOn && _transitionAction != null)
                _transitionAction(TransitionAlpha, this, _drawThisForMe);

            // The fade-out ignores the caller's transition and always uses
            // FadeOutEverythingTransition.
            if (ScreenState == ScreenState.TransitionOff)
                FadeOutEverythingTransition(TransitionAlpha, this, _drawThisForMe);

            if (ScreenState == ScreenState.Active && !_ranOnce)
            {
                // the global gameTime (which was passed through) is not really what we want
                // so:
                _loadStartTime = gameTime;

                // 1. we need to create our own thread which will keep on going (until we signal it to stop):

                _drawThExit = new ManualResetEvent(false);

                // The thread has to be running before the action starts, because the action blocks
                // this Update and the thread then supplies every presented frame.
                _drawTh = new Thread(DrawingThread);
                _drawTh.Start();

                // Runs synchronously; the static loaders run here remove screens, unload one group
                // and load another.
                _loadingAction.Invoke();

                // 7. when we're done,
                // ask the drawing thread to stop ...
                _drawThExit.Set();

                // ... and wait until it's done:
                _drawTh.Join();
                // Cleared so that a later run starts a fresh thread.
                _drawTh = null;

                // 8. force a reset of the XNA elapsed time so we don't have too big a delta checked from here:
                GameComponents.Instance.Game.ResetElapsedTime();

                // Set before ExitScreen, so Updates during the fade-out skip this block.
                _ranOnce = true;
                ExitScreen();
            }
        }

        #endregion

        public override void HandleInput(Jalnonor.Games.Common.Input.InputState input)
        {
            base.HandleInput(input);

            // experimenting with adding an IControl as "background"
            if (_drawThisForMe != null)
                _drawThisForMe.HandleInput(input);
        }

        #region Draw
        /// <summary>
        /// Draws the game from background to foreground.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Draw order: blue background first, then the glass pane fade over it, then the base
            // controls, then the background sprite, the optional control and the text on top.
            DrawBlueBack();

            GameComponents.Instance.GlassPane.FadeBackBufferToColor(GlassPaneColor);

            base.Draw(gameTime);

            DrawMyStuff(gameTime);
        }

        protected void DrawMyStuff(GameTime gameTime)
        {
            Renderer.BeginBatch();
            Renderer.DrawGraphics(_background, _background.Position, Color.White);

            if (_drawThisForMe != null)
                _drawThisForMe.Draw(gameTime);

            _loadingTextBlock.Draw(gameTime);
            _loadingSubtextBlock.Draw(gameTime);
            Renderer.EndBatch();
        }

        private void DrawBlueBack()
        {
            Renderer.BeginBatch();
            // White scaled by blueBlackAlpha, so 0.5 draws the sprite at half opacity and 0 hides
            // it.
            Renderer.DrawGraphics(blueBack, Vector2.Zero, Color.White * blueBlackAlpha);
            Renderer.EndBatch();
        }
        #endregion

        private void DrawingThread()
        {
            long now = Stopwatch.GetTimestamp();

            // WaitOne(16) returns false after 16 ms with no signal, so the loop draws about 60
            // frames a second and stops within one wait after Set.
            while (!_drawThExit.WaitOne(16))
            {
                try
                {
                    GameTime gt = GetGameTime(ref now);

                    // The thread clears, draws and presents a whole frame itself, because the
                    // game's own Draw does not run while the action blocks Update.
                    GameComponents.Instance.GraphicsDevice.Clear(GlassPaneColor);

                    // Forced to full opacity, overriding any value the transition set.
                    blueBlackAlpha = 1f;

                    DrawBlueBack();

                    GameComponents.Instance.GlassPane.FadeBackBufferToColor(GlassPaneColor);

                    UpdateDrawThis(gt);
                    DrawMyStuff(gt);

                    GameComponents.Instance.GraphicsDevice.Present();
                }
                catch
                {
                    // A failing frame goes to Debugger.Break, and the loop then moves on to the
                    // next frame.
                    Debugger.Break();
                }
            }
        }

        private GameTime GetGameTime(ref long lastTime)
        {
            long now = Stopwatch.GetTimestamp();
            long dif = now - lastTime;
            lastTime = now;

            // Converts Stopwatch ticks to TimeSpan ticks: at a 1,000,000 Hz frequency, a
            // difference of 16,000 becomes 16,000 * 10,000,000 / 1,000,000 = 160,000 ticks, or 16
            // ms.
            TimeSpan elapsed = TimeSpan.FromTicks(dif * TimeSpan.TicksPerSecond / Stopwatch.Frequency);

            // The total adds only this frame's elapsed time to the load-start total.
            return new GameTime(_loadStartTime.TotalGameTime + elapsed, elapsed);
        }

        #region Screen loading code

        #region Gameplay

        /// <summary>
        /// Keeps only the top screen and unloads the menu group, then loads gameplay shared data.
        /// The seed, factory and record flag go to the gameplay screen before its screens load,
        /// because LoadScreens picks the overlays by factory type. The gameplay screen is then
        /// inserted at index 0, below the screen left on top.
        /// </summary>
        public static void LoadGameplayScreenData(Seed seed, ExperimentFactory factory, bool record = false)
        {
            GameComponents gc = GameComponents.Instance;
            ScreenManager sm = gc.ScreenManager;

            sm.RemoveAllScreensExceptTop(); //everything should go bye bye

            gc.MenuScreensGroup.UnloadContent();

            gc.GameplayScreensGroup.LoadSharedData();
            GameplayScreen gs = gc.GameplayScreensGroup.GetScreen<GameplayScreen>(EScreen.Gameplay);
            gs.SetExperimentData(factory, seed, record);

            gc.GameplayScreensGroup.LoadScreens();

            sm.InsertScreen(gs, 0, true);
        }

        #endregion

        public static void LoadMainMenu()
        {
            GameComponents gc = GameComponents.Instance;
            ScreenManager sm = gc.ScreenManager;

            sm.RemoveAllScreens(); //everything should go bye bye
            gc.GameplayScreensGroup.UnloadContent();

            gc.Audio.Gameplay.Clear();

            gc.MenuScreensGroup.LoadAll();
            sm.AddScreen(gc.MenuScreensGroup[EScreen.MainMenu], true);
        }

        #region Transitions

        #region Main Menu to Gameplay

        /// <summary>
        /// Worked: at pos 0 the blue background is invisible, the glass is 0.4 black and the text
        /// alpha is 0.6; at pos 0.5 these are 0.25, 0.6 and 0.95; at pos 1 they are 1, 0.8 and 1.3.
        /// </summary>
        public static void MenuToGameplayDefaultLoadingTransition(float pos, InGameLoadingScreen gls, IControl details)
        {
            gls.blueBlackAlpha = pos * pos;

            float glassAlpha = 0.4f + 0.4f * pos;
            gls.GlassPaneColor = Color.Black * glassAlpha;

            float alpha = 0.6f + 0.7f * pos;
            gls.Alpha = alpha;

            if (details != null)
                details.Alpha = alpha;
        }
        #endregion

        /// <summary>
        /// Everything scales linearly with pos: at 1 the glass is 0.8 black, and at 0 everything is
        /// transparent. An ExperimentDetailsControl also gets SetAlpha besides its Alpha.
        /// </summary>
        public static void FadeOutEverythingTransition(float pos, InGameLoadingScreen gls, IControl details)
        {
            gls.blueBlackAlpha = pos;

            float glassAlpha = 0.8f * pos;
            gls.GlassPaneColor = Color.Black * glassAlpha;

            float alpha = pos;
            gls.Alpha = alpha;

            if (details != null)
            {
                details.Alpha = alpha;
                ExperimentDetailsControl edc = details as ExperimentDetailsControl;
                if (edc != null)
                    edc.SetAlpha(alpha);
            }
        }

        #endregion

        #region Entry
        /// <summary>
        /// Fetches the shared loading screen instance from the always-loaded group, fills it and
        /// adds it. The action itself runs later, on the screen's first active Update. By default
        /// it uses the "Loading" and "Empty" string keys, no transition and no background control.
        /// </summary>
        public static void StartLoading(Action action, Color textColor, string loadingMsgKey = "Loading", string loadingSubtextKey = "Empty",
            Action<float, InGameLoadingScreen, IControl> transitionAction = null, IControl loadingBackground = null, float textPosY = 650)
        {
            GameComponents gc = GameComponents.Instance;
            ScreenManager sm = gc.ScreenManager;

            InGameLoadingScreen gls = gc.AlwaysLoadedScreensGroup.GetScreen<InGameLoadingScreen>(EScreen.Loading);

            gls.SetLoadingData(loadingMsgKey, loadingSubtextKey, textColor, action, transitionAction, loadingBackground, textPosY);
            sm.AddScreen(gls, true);
        }
        #endregion
        #endregion

        #region App Controlls
        /// <summary>
        /// Empty override, so the back button does nothing while loading.
        /// </summary>
        protected override void HandleBackButton() { }
        #endregion

        #region "empty" events
        public override void OnShown()
        {
            base.OnShown();
            _ranOnce = false;
        }

        public override void OnLostFocus()
        {
            base.OnLostFocus();
            // Idle detection is enabled again when focus is lost, so the phone can lock as usual.
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
        }

        public override void OnGainedFocus()
        {
            base.OnGainedFocus();
            // Disabled while this screen has focus, so the phone does not lock from idleness
            // during a long load.
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
        }
        #endregion
    }
}
