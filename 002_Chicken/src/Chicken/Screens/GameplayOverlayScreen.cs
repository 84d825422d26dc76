using Microsoft.Xna.Framework.Audio;
using System.Collections.Generic;
using Chicken.Screens.Base;
using Chicken.Screens.Gameplay;
using Chicken.Seeds;
using Chicken.Textures;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Rendering;
using System;
using Chicken.Extensions;
using System.Windows;
using Chicken.UserControls.FancyButtons;
using Chicken.UserControls;
using Chicken.Achievements;
#if WINDOWS_PHONE7
using BeldaVia.PhoneAsync;
using BeldaVia.PhoneAsync.BillingSurrogate;
using Chicken.Kiip;
using BeldaVia.WeeklyChallengeService;
using Chicken.ScoresSnapshotService;
#endif
using Chicken.Experiments;
using Jalnonor.Games.Common.UserControls;

// gameplay overlay

namespace Chicken.Screens
{
    abstract class GameplayOverlayScreen : GameScreen
    {
        #region Members

        protected abstract bool IsPauseScreen { get; }
        
        protected readonly Vector2 ScaleFactor = new Vector2(1.2f);
        protected readonly Color ButtonTextColor = new Color(62, 62, 98);
        protected readonly Vector2 ButtonTextOffset = new Vector2(0f, -42f);
        protected readonly Vector2 ButtonMargin = new Vector2(25f);
        protected GameComponents _components = GameComponents.Instance;
        protected Button _btnReplay;
        protected Button _btnExit;
        protected Button _btnResume;
        protected Button _btnOptions;

        protected SpriteFont _fontTitleBig;
        protected SpriteFont _fontTitleSmall;
        protected Camera _camera;
        protected Experiments.Experiment _experiment;
        protected bool _wasTombstoned = false;

        public override bool IsNotAvailableInTrial
        {
            get { return false; }
        }
        #endregion

        protected GameplayOverlayScreen(ScreenGroupBase sgb)
            : base(sgb, true)
        {
            this.IsPopup = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            _wasTombstoned = this.GetTombstonedOrDefault<bool>("wasTombstoned", false, true);

            LoadingBackground();

            _experiment = _components.GameplayScreen.Experiment;
            _fontTitleBig = _components.Fonts[EFont.SFCartoonist40];
            _fontTitleSmall = _components.Fonts[EFont.SFCartoonist24];

            _camera = new Camera();

            #region Creating components

            Vector2 screenSize = new Vector2(480, 800);

            ControlsContainer container = new ControlsContainer(Vector2.Zero, screenSize);

            if (HasReplay)
            {
                _btnReplay = new Button(new ScalingGraphics(SpriteSheet.GetSprite("ReplayButton"), null, 0.1f), null, 
                    new TextBlock(Strings.Replay.ToUpperInvariant(), _components.Fonts[EFont.SFCartoonist18], ButtonTextColor, 85f, 1, false), 
                    ButtonTextOffset, 0.1f, 0.2f);
                _btnReplay.Camera = _camera;
                _btnReplay.Click += _btnReplay_Click;
                _btnReplay.TopLeft = this.BtnReplayPos;
            }
            
            _btnExit = new Button(new ScalingGraphics(SpriteSheet.GetSprite("ExitButton"), null, 0.1f), null, 
                new TextBlock(Strings.Exit.ToUpper(), EFont.SFCartoonist18, ButtonTextColor, 80f, 1, false), ButtonTextOffset, 0.1f, 0.2f);
            _btnExit.Camera = _camera;
            _btnExit.Click += _btnExit_Click;
            _btnExit.TopLeft = this.BtnExitPos;

            container.AddControlRange(OtherControls());

            if (HasReplay) 
            { 
                container.AddControl(_btnReplay);
            }
            container.AddControl(_btnExit);

            if (IsPauseScreen)
            {
                LoadPauseStuffs(container);
            }
            else
            {
                CreateBackground();
                CreateNonPauseTitle();
            }

            Controls.Add(container);
            #endregion
        }

        protected static ControlsContainer LoadingBackground()
        {
            Vector2 screenSize = new Vector2(480, 800);

            ControlsContainer container = new ControlsContainer(Vector2.Zero, screenSize);
            var ss = GameComponents.Instance.AlwaysLoadedScreensGroup.SpriteSheet;
            container.AddControl(ss.GetSprite("blue_background"));
            var logo = ss.GetSprite("LogoOverlay");
            logo.Position = new Vector2((screenSize.X - logo.Size.X) / 2, 100f);
            container.AddControl(logo);

            return container;
        }

        private void LoadPauseStuffs(ControlsContainer cc)
        {            
            _btnOptions = new Button(SpriteSheet.GetSprite("OptionsButton"), null, null, 
                Color.White, default(Vector2), 0.1f, 0.2f, EFont.SFCartoonist18);
            _btnOptions.Camera = _camera;
            _btnOptions.Click += _btnOptions_Click;
            _btnOptions.Position = ButtonTopRightPos(_btnOptions);

            _btnResume = new Button(SpriteSheet.GetSprite("ResumeButton"), null, 
                Strings.Resume.ToUpperInvariant(), ButtonTextColor, 
                ButtonTextOffset, 0.1f, 0.2f, EFont.SFCartoonist18);
            _btnResume.Camera = _camera;
            _btnResume.TopLeft = this.BtnResumePos;
            _btnResume.Click += btnResume_Click;

            cc.AddControl(_btnResume);
            cc.AddControl(_btnOptions);
            CreatePauseTitle();
        }

        private void CreateBackground()
        {
            Controls.Add(_components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("ExperimentBackground"));

            var underline_top = SpriteSheet.GetSprite("underline_top");
            underline_top.Position = new Vector2(125f, 84f);
            Controls.Add(underline_top);

            var underline_bottom = SpriteSheet.GetSprite("underline_bottom");
            underline_bottom.Position = new Vector2(125f, 134f);
            Controls.Add(underline_bottom);

            StaticSprite signature = SpriteSheet.GetSprite("signature");
            signature.Position = new Vector2(23f, 580f);
            signature.Rotation = MathHelper.ToRadians(-90f);
            Controls.Add(signature);
        }

        private void CreateNonPauseTitle()
        {
            StaticSprite experimentIcon = GetExperimentIcon();
            experimentIcon.Position = new Vector2(30f, 51f);
            experimentIcon.Color = this.IconColor;

            TextBlock legendName = new TextBlock(GetLevelTitle(),
                                                _components.Fonts[EFont.SFCartoonist40],
                                                Color.Black,
                                                322,
                                                null, false);
            legendName.ScaleToFit(2, true);
            legendName.Position = new Vector2(127f, 38f);
            legendName.Origin = Vector2.Zero;
            legendName.Alpha = 1;

            Controls.Add(experimentIcon);
            Controls.Add(legendName);
        }

        protected virtual void CreatePauseTitle()
        {
            Vector2 delta = new Vector2(0f, 0f);
            StaticSprite experimentIcon = GetExperimentIcon();
            experimentIcon.Position = this.TitleIconOffset + delta;
            experimentIcon.Color = Color.White;

            string titleText = GetUpperTitleText();

            TextBlock levelTitle = new TextBlock(titleText, _fontTitleBig, Color.White, 322f, null, false);
            levelTitle.Position = new Vector2(146f, 43f) + delta;
            levelTitle.Origin = Vector2.Zero;
            levelTitle.Alpha = 1f;

            string legendName = GetLevelTitle();

            TextBlock finalTitle = new TextBlock(
                legendName,
                _fontTitleSmall,
                Color.White,
                315,
                1,
                false);
            finalTitle.Origin = Vector2.Zero;
            finalTitle.Position = levelTitle.Position + new Vector2(0, levelTitle.Size.Y);

            Controls.Add(finalTitle);
            Controls.Add(experimentIcon);
            Controls.Add(levelTitle);
        }

        private string GetUpperTitleText()
        {
            if (this.IsPauseScreen)
                return Strings.Pause.ToUpperInvariant();

            return GetLevelTitle();
        }

        protected virtual string GetLevelTitle()
        {
            if (_components.GameplayScreen.Experiment.IsEndless)
            {
                return Strings.Survival
                    + " #"
                    + _components.GameplayScreen.TheSeed.SeedNb.ToString();
            }

            return _components.GameplayScreen.ExperimentFactory.Descriptions.Title;
        }

        protected Vector2 ButtonLowerLeftPos(Button btn) 
        {
            return new Vector2(0, 800f - btn.Size.Y)
                + new Vector2(ButtonMargin.X, -ButtonMargin.Y);
        }

        protected Vector2 ButtonLowerCenterPos(Button btn)
        {
            return new Vector2(480 / 2 - btn.Size.X / 2, 800 - btn.Size.Y)
                - new Vector2(0, ButtonMargin.Y);
        }

        protected Vector2 ButtonLowerRightPos(Button btn)
        {
            return new Vector2(480 - btn.Size.X, 800 - btn.Size.Y)
                - ButtonMargin;
        }

        protected Vector2 ButtonMidLeftPos(Button btn)
        {
            return new Vector2(0, 400 - btn.Size.Y / 2);
        }

        protected Vector2 ButtonTopRightPos(Button btn)
        {
            return new Vector2(480 - btn.Size.X / 2, btn.Size.Y / 2);
        }

        protected virtual Vector2 BtnReplayPos
        {
            get { return ButtonLowerCenterPos(_btnReplay); }
        }

        protected virtual Vector2 BtnExitPos
        {
            get { return ButtonLowerLeftPos(_btnExit); }
        }

        protected virtual Vector2 BtnResumePos
        {
            get { return ButtonLowerRightPos(_btnResume); }
        }

        protected virtual bool HasReplay
        {
            get { return true; }
        }

        protected virtual Vector2 TitleIconOffset
        {
            get { return new Vector2(49f, 51f); }
        }

        protected virtual Color IconColor
        {
            get { return Color.Black; }
        }

        protected virtual StaticSprite GetExperimentIcon()
        {
            string nameOrId = GameComponents.Instance.GameplayScreen.ExperimentFactory.Laboratory.Id.ToString();
            string expName = GameComponents.Instance.GameplayScreen.ExperimentFactory.Name.ToString();
            string iconName = expName + "Icon";

            StaticSprite retSprite;
            if (!_components.AlwaysLoadedScreensGroup.SpriteSheet.TryGetSprite(iconName, out retSprite))
            {
                retSprite = _components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite(nameOrId + "Icon");
            }

            retSprite.Scale = new Vector2(0.8f);
            return retSprite;
        }

        protected virtual IEnumerable<IControl> OtherControls()
        {
            return new List<IControl>();
        }

        private void _btnOptions_Click(Button source)
        {
            _components.ScreenManager.AddScreen(_components.AlwaysLoadedScreensGroup[EScreen.HelpAndOptions]);
        }

        private void _btnExit_Click(Button source)
        {
            QuitToMainMenu();
        }

        private void _btnReplay_Click(Button source)
        { 
            if(IsPauseScreen)
                TryAnotherLevelFromRunning(source);
            else
                TryAnotherLevelFromEnded(source);
        }

        private void btnResume_Click(Button source)
        {
            ExitScreen();
            _components.GameplayScreen.StopPause();
        }

        protected virtual void TryAnotherLevelFromRunning(Button source)
        {                        
            MessageBoxScreen.Show(Strings.RestartGameTitle,
                                                Strings.RestartGameDescription,
                                                "HappyChicken",                                                
                                                "BtnCancel",
                                                "BtnOkay",
                                                Strings.No.ToUpper(),
                                                Strings.Yes.ToUpper(),
                                                () =>
                                                {
                                                    ReinitializeGPS((gps) =>
                                                    {
                                                        _components.GameplayScreen.StopPause();
                                                        gps.RestartFromRunning();
                                                        ExitScreen();
                                                    });
                                                });
        }

        protected virtual void TryAnotherLevelFromEnded(Button source)
        {
            ReinitializeGPS((gps) => {
                _components.GameplayScreen.StopPause();
                gps.RestartFromRunning();
                ExitScreen();
            });
        }

        protected virtual void ReinitializeGPS(Action<GameplayScreen> continuation)
        {
            GameComponents gc = GameComponents.Instance;
            GameplayScreen gps = gc.GameplayScreen;
            Seed initialSeed = gps.TheSeed;
            Seed newSeed = gc.Seeder.RandomSeedForExperiment(gps.Experiment.Name);
            gps.SetExperimentData(gps.ExperimentFactory, newSeed, false);

            continuation(gps);
        }

        protected virtual void QuitToMainMenu()
        {
            MessageBoxScreen.Show(Strings.ExitMessageTitle, 
                                                IsPauseScreen 
                                                    ? Strings.ExitGameplayMessageDescription 
                                                    : Strings.ExitMessageDescription,
                                                "SadChicken", 
                                                "BtnCancel",
                                                "BtnOkay", Strings.No.ToUpper(), Strings.Yes.ToUpper(), () =>
                                                {
                                                    if (IsPauseScreen)
                                                        _components.GameplayScreen.RunningToEnded();

                                                    LoadMainMenu();
                                                });
        }

        public static void LoadMainMenu(Action afterLoading = null, int? labIndex = null)
        {
            InGameLoadingScreen.StartLoading(() =>
              {
                  InGameLoadingScreen.LoadMainMenu();

                  DisposeExperiment();

                  GameComponents gameC = GameComponents.Instance;

                  gameC.ScreenManager.AddScreen(gameC.MenuScreensGroup[EScreen.Laboratories]);

                  if(Experiments.Laboratory.IsCotW(GameComponents.Instance.GameplayScreen.Experiment.Name))
                  {
                      gameC.ScreenManager.AddScreen(gameC.MenuScreensGroup[EScreen.Cotw]);
                  }
                  else
                  {
                      var campaignScreen = gameC.MenuScreensGroup.GetScreen<CampaignScreen>(EScreen.Campaign);
                      ELaboratoryName curLab = GameComponents.Instance.GameplayScreen.Experiment.Laboratory.Id;
                      campaignScreen.SelectPage(curLab);
                      gameC.ScreenManager.AddScreen(campaignScreen);
                  }

                  if (afterLoading != null)
                      afterLoading();
              },
              new Color(255, 36, 39),
              "Loading",
              "Empty",
              TransitionToMenuAction,
              LoadingBackground(),
              650f);
        }

        protected static void TransitionToMenuAction(float pos, InGameLoadingScreen gls, IControl details)
        {
            float newColorFactor = 0.7f + pos * 0.3f;
            gls.GlassPaneColor = Color.Black * newColorFactor;
            gls.Alpha = newColorFactor;
        }

        protected static void DisposeExperiment()
        {
            GameComponents gameC = GameComponents.Instance;

            if (gameC.GameplayScreen == null)
                return;

            var exp = gameC.GameplayScreen.Experiment;
            if (exp != null)
            {
                exp.UnregisterHandlers();
            }
        }

        public override void DrawControls(GameTime time, Camera cam)
        {
            _components.GlassPane.FadeToBlack(MathHelper.Lerp(0f, 0.75f, this.TransitionAlpha));
            base.DrawControls(time, _camera);
        }

        public override void OnGainedFocus()
        {
            base.OnGainedFocus();
            _components.Audio.Gameplay.Stop();
        }

        public override void OnShown()
        {
            base.OnShown();

            if(IsPauseScreen)
            {
                _camera.Position = new Vector3(0, 0, 0);
            }
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            this.StoreForTombstoning("wasTombstoned", true);
        }

        protected override void HandleBackButton()
        {
            if (IsPauseScreen)
            {
                ExitScreen();
                GameComponents.Instance.GameplayScreen.StopPause();
            }
            else
            {
                GameComponents.Instance.GameplayScreen.StopPause();
                QuitToMainMenu();
            }
        }
    }
}
