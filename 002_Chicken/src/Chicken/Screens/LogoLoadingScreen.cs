/*
 * Shows a splash screen with a spinning wheel while the game loads on the update thread. A second
 * thread draws and presents a frame about every 16 ms so the picture keeps moving while loading
 * blocks. Depending on the startup mode, saved state is read from disk. If the saved stack holds a
 * gameplay screen, a resume prompt pauses loading until a button callback raises a flag that the
 * next Update acts on. After loading, the drawing thread is stopped, the main menu is placed
 * beneath this screen and launch parameters may add the campaign screens. Draw then slides the two
 * background halves apart and the screen removes itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using EltaNix.Multiplayer.DataObjects;
using EltaNix.Multiplayer.Proxies;
using Chicken.Extensions;
using Chicken.Mango;
using Chicken.Screens.Base;
using Chicken.Utils;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Screens
{
	internal class LogoLoadingScreen : GameScreen
	{
		private const string msgIdKey = "Id";
		private const string blobKey = "DataBlob";
		private const string typeKey = "MultiplayerMessageType";
		private const string sessionIdKey = "SessionID";

		static Vector2 loadingWheelOffset = new Vector2(408, 440);

		Thread _drawTh;
		EventWaitHandle _drawThExit;
		GameTime _loadStartTime;
		/// <summary>
		/// Shared with the drawing thread: while true that thread skips its frames and the main
		/// Draw renders the background instead, so a message box can be drawn over it.
		/// </summary>
		bool _stopOffThreadDrawing;

		StaticSprite _backgroundLeft;
		StaticSprite _backgroundRight;
		StaticSprite _loadingWheel;
		StaticSprite _asLogo;

		Transition1D _doorsTransition;

		float timeElapsed;
		float wheelTimer;
		bool _loadingDone;
		bool _doorsSliding;
		bool _startedLoading;

		/// <summary>
		/// Set from the resume prompt's button callbacks and consumed on the next Update, so the
		/// remaining loading runs on the game thread.
		/// </summary>
		bool _hideMessageBoxAndContinueLoading;

		public override bool IsNotAvailableInTrial
		{
			get { return false; }
		}

		GameComponents _components = GameComponents.Instance;

		public LogoLoadingScreen(ScreenGroupBase sgp)
			: base(sgp, false)
		{
			IsPopup = true;
			DontTombstoneMeBro = true;
		}

		void RemoveThisScreen()
		{
			ScreenManager.RemoveScreen(this);
		}

		void AddNewScreen()
		{
			// The menu is inserted at index 0 only when this screen is alone on the stack, so it
			// ends up beneath the splash and is revealed when the doors finish sliding.
			if (ScreenManager.ScreensCount == 1)
			{
				var gcs = GameComponents.Instance;
				var menu = gcs.MenuScreensGroup[EScreen.MainMenu];
				ScreenManager.InsertScreen(menu, 0, true, true);
				InspectLaunchParams(gcs.Game.LaunchParameters);
			}
		}

		void InspectLaunchParams(Microsoft.Xna.Framework.LaunchParameters launchParams)
		{
			var gcs = GameComponents.Instance;
			// A missing "Start" key throws KeyNotFoundException and an unknown lab name throws
			// ArgumentException; both leave the stack with just the menu.
			if (launchParams.Count > 0)
			{
				try
				{
					var desiredStartLab = GetDesiredStartLab(launchParams);
					GoToDesiredCampaignScreen(gcs, desiredStartLab);
				}
				catch (ArgumentException)
				{
					return;
				}
				catch (KeyNotFoundException)
				{
					return;
				}
			}
			
		}

		Dictionary<string, string> ParseDataBlobString(string dataString)
		{
			var parsedResult = new Dictionary<string, string>();
			if (string.IsNullOrEmpty(dataString))
				return parsedResult;

			// Tokens are paired in order as key then value. "a^1^b^2" gives {a:1, b:2}; a trailing
			// unpaired token, as in "a^1^b", is dropped. A repeated key keeps its last value.
			// Empty segments are removed before pairing, so they shift the pairs.
			var split = dataString.Split(new char[] { '^' }, StringSplitOptions.RemoveEmptyEntries);

			for (int i = 0; i < split.Length - 1; i += 2)
			{
				var key = split[i];
				var value = split[i + 1];

				parsedResult[key] = value;
			}

			return parsedResult;
		}

		void HaveXuid(UserClaims user, string msgId)
		{
			var messageService = new MessageServiceProxy(XboxLIVESettingsReader.EltaNixServicesURI,
				XboxLIVESettingsReader.EltaNixAudienceURI);

			messageService.DeleteMessageAsync(user.Xuid, msgId, null, null);
		}

		void AddLabAndHubToStack(GameComponents gcs)
		{
			var campScreen = gcs.MenuScreensGroup[EScreen.Laboratories];
			var cotwScreen = gcs.MenuScreensGroup[EScreen.Cotw];

			InsertScreenRightBelowTop(gcs.ScreenManager, campScreen);
			InsertScreenRightBelowTop(gcs.ScreenManager, cotwScreen);
		}

		ELaboratoryName GetDesiredStartLab(Microsoft.Xna.Framework.LaunchParameters launchParams)
		{
			// The third argument makes the lab name match case-insensitively.
			var desiredStartLab = (ELaboratoryName)Enum.Parse(typeof(ELaboratoryName), launchParams["Start"], true);
			return desiredStartLab;
		}

		void GoToDesiredCampaignScreen(GameComponents gcs, ELaboratoryName desiredStartLab)
		{
			var campScreen = gcs.MenuScreensGroup[EScreen.Laboratories];
			var campaignScr = gcs.MenuScreensGroup.GetScreen<CampaignScreen>(EScreen.Campaign);
			campaignScr.SelectPage(desiredStartLab);

			// Each insert goes just below this screen, so the stack becomes menu, laboratories,
			// campaign, splash. Once the splash is removed, the campaign page is on top with
			// laboratories behind it.
			InsertScreenRightBelowTop(gcs.ScreenManager, campScreen);
			InsertScreenRightBelowTop(gcs.ScreenManager, campaignScr);
		}

		void InsertScreenRightBelowTop(ScreenManager sm, GameScreen screen)
		{
			// With menu and splash on the stack the count is 2, so the index is 1 and the new
			// screen lands between them. An empty stack gives index 0.
			int index = sm.ScreensCount > 0 ? sm.ScreensCount - 1 : 0;

			sm.InsertScreen(screen, index, true, false);
		}

		protected override void HandleBackButton()
		{
			this._components.Game.Exit();
		}

		public override void OnGainedFocus()
		{
			base.OnGainedFocus();

			// disable Idle Detection Mode so that screen stays on during loading
			PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
		}

		public override void OnLostFocus()
		{
			base.OnLostFocus();

			PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
		}

		public override void LoadContent()
		{
			base.LoadContent();

			// The thread is only created here; it is started by the first active Update.
			_drawTh = new Thread(DrawingThread);
			_drawThExit = new ManualResetEvent(false);

			_backgroundLeft = SpriteSheet.GetSprite("BackgroundLeft");
			_backgroundLeft.Position = Vector2.Zero;

			_backgroundRight = SpriteSheet.GetSprite("BackgroundRight");
			_backgroundRight.Position = new Vector2(480, 0);
			// The origin is the sprite's right edge, so the position x of 480 places that edge at
			// 480 and the sprite extends to the left.
			_backgroundRight.Origin = new Vector2(_backgroundRight.UnscaledSize.X, 0);

			_loadingWheel = SpriteSheet.GetSprite("LoadingWheel");
			_loadingWheel.Position = loadingWheelOffset;
			// A centred origin makes the wheel spin in place rather than around its corner.
			_loadingWheel.Origin = _loadingWheel.UnscaledSize / 2;

			_asLogo = SpriteSheet.GetSprite("as_logo");
			_asLogo.Position = new Vector2(240, 0);
			_asLogo.Origin = new Vector2(_asLogo.UnscaledSize.X / 2, 0);

			// Drives the door slide from 0 to 300 pixels over 0.6 seconds.
			_doorsTransition = new Transition1D(0, 300, TimeSpan.FromSeconds(0.6f));

			// The wheel is not added to Controls; it is drawn only by UpdateAndDrawBackgrounds.
			Controls.Add(_backgroundLeft);
			Controls.Add(_backgroundRight);
			Controls.Add(_asLogo);

			_startedLoading = false;
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			if (ScreenState == ScreenState.Active && !_loadingDone && !_startedLoading)
			{
				_startedLoading = true;
				_loadStartTime = gameTime;
				// The drawing thread must start before LoadGame, because LoadGame blocks this
				// thread until loading ends or the resume prompt appears.
				_drawTh.Start();
				LoadGame();
			}

			if(_hideMessageBoxAndContinueLoading)
			{
				var screens = ScreenManager.GetScreens();
				var lastScreenInStack = screens.FastLast();

				if (lastScreenInStack is MessageBoxScreen)
				{
					// Only a message box on top is removed, so the prompt is dismissed without
					// touching the screen stack beneath it.
					ScreenManager.RemoveScreen(lastScreenInStack);
				}

				// Clearing the flag hands drawing back to the background thread before the
				// blocking load begins.
				_stopOffThreadDrawing = false;
				LoadComponentsAndScreens();
				_hideMessageBoxAndContinueLoading = false;
			}

			if (_loadingDone && !_doorsSliding)
			{
				// The _doorsSliding flag makes this run once, so the menu and launch screens are
				// inserted a single time.
				AddNewScreen();
				_doorsSliding = true;
			}

			if (_doorsSliding && _doorsTransition.IsFinished)
			{
				RemoveThisScreen();
			}
		}

		void DoAfterLoading()
		{
			TilesHelper.RefreshMainTile();
			_components.Game.ResetElapsedTime();
			_loadingDone = true;
		}

		void JoinDrawThread()
		{
			// to set threadExit event
			_drawThExit.Set();
			// The event wakes the loop's WaitOne at once. Join waits at most one second, after
			// which loading carries on regardless.
			_drawTh.Join(1000);
		}

		void LoadGame()
		{
			var gcs = GameComponents.Instance;

			switch (gcs.StartupMode)
			{
				case ChickenStartupMode.FastAppSwitching:
					// tombstoned state is already in memory
					gcs.TombstonedState = new Dictionary<string, object>();
					break;
				case ChickenStartupMode.FromTombstoning:
					gcs.LoadStateFromDisk();
					break;
				case ChickenStartupMode.NewInstance:
					// load gameplay state, may be session resume
					gcs.LoadStateFromDisk();

					if (gcs.TombstonedState.Count > 0)
					{
						if (HaveSessionToResume())
						{
							// Message box resources are loaded before the prompt so it can be
							// shown. The early return leaves the rest of loading to the prompt's
							// callbacks.
							gcs.LoadDependenciesForMessageBox();
							PromptUserForResume();
							return;
						}
						else
						{
							// A saved state without a gameplay screen to resume is discarded so
							// the game starts fresh.
							gcs.TombstonedState.Clear();
						}
					}

					break;
			}

			gcs.LoadDependenciesForMessageBox();
			LoadComponentsAndScreens();
		}

		bool HaveSessionToResume()
		{
			var gcs = GameComponents.Instance;

			// All three conditions must hold: some saved state, saved screen ids, and at least one
			// of those ids belonging to the gameplay screen group.
			return gcs.TombstonedState.Count > 0
				&& gcs.ScreenManager.HasTombstonedScreenIds
				&& HasGameplayScreenOnSavedStack(gcs);
		}

		bool HasGameplayScreenOnSavedStack(GameComponents gcs)
		{
			return gcs.ScreenManager.GetTombstoned<EScreen[]>(false)
				.Any(id =>
				{
					return gcs.GameplayScreensGroup.HasId(id);
				});
		}

		void LoadComponentsAndScreens()
		{
			var gcs = GameComponents.Instance;

			gcs.LoadContent();
			ScreenManager.LoadScreens();

			DoAfterLoading();
			JoinDrawThread();
		}

		void PromptUserForResume()
		{
			_stopOffThreadDrawing = true;

			MessageBoxScreen.Show(Strings.ResumePromptTitle, Strings.ResumePromptDescription, "HappyChicken",
				"BtnCancel", "BtnOkay", Strings.Discard.ToUpper(), Strings.Resume.ToUpper(),
				OnResumed, OnDiscarded, 0f, 0.4f, NumberOfButtons.Two, NumberOfButtons.Two);
		}

		void OnResumed()
		{
			_hideMessageBoxAndContinueLoading = true;
		}

		void OnDiscarded()
		{
			var gcs = GameComponents.Instance;
			// Clearing the state before loading means the screens load without the saved session.
			gcs.TombstonedState.Clear();
			_hideMessageBoxAndContinueLoading = true;
		}

		void DrawingThread()
		{
			long lastTime = Stopwatch.GetTimestamp();

			// WaitOne returns false after each 16 ms timeout, giving roughly 60 frames a second
			// until the exit event is set.
			while (!_drawThExit.WaitOne(16))
			{
				if (!_stopOffThreadDrawing)
				{
					var gameTime = GetGameTime(ref lastTime);

					DrawBackgrounds(gameTime);
				}
			}
		}

		void UpdateAndDrawBackgrounds(GameTime gameTime)
		{
			var floatDtSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
			timeElapsed += floatDtSeconds;
			// Capping the step at 1/60 s stops a long stall from making the wheel jump. A 0.5 s
			// frame advances the wheel timer by only about 0.0167 s, turning it by about 0.052
			// rad. timeElapsed still takes the full delta.
			var clampedAnimElapsed = System.Math.Min(floatDtSeconds, 1f / 60f);
			wheelTimer += clampedAnimElapsed;

			// Multiplying by Pi turns the wheel half a revolution per second of capped time.
			_loadingWheel.Rotation = wheelTimer * MathHelper.Pi;

			Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, Camera.NoCamera);
			_backgroundLeft.Draw(gameTime);
			_backgroundRight.Draw(gameTime);
			_asLogo.Draw(gameTime);
			_loadingWheel.Draw(gameTime);
			Renderer.EndBatch();
		}

		void DrawBackgrounds(GameTime gameTime)
		{
			try
			{
				// Any exception from drawing or presenting is caught so the loop moves on to the
				// next tick.
				UpdateAndDrawBackgrounds(gameTime);
				_components.GraphicsDevice.Present();
			}
			catch
			{
			}
		}

		public override void Draw(GameTime gameTime)
		{
			if (_doorsSliding)
			{
				var floatDtSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
				var clampedAnimElapsed = System.Math.Min(floatDtSeconds, 1f / 60f);
				_doorsTransition.Update(clampedAnimElapsed);

				// At the end value of 300, the left half sits at x = -300, the right half's edge
				// at 780, the logo at y = -150 (half speed) and the wheel 300 pixels right.
				_backgroundLeft.Position = new Vector2(-_doorsTransition.Value, 0);
				_backgroundRight.Position = new Vector2(480 + _doorsTransition.Value, 0);
				_asLogo.Position = new Vector2(240, -_doorsTransition.Value * 0.5f);
				_loadingWheel.Position = loadingWheelOffset + new Vector2(_doorsTransition.Value, 0);

				UpdateAndDrawBackgrounds(gameTime);
			}

			// While the prompt is shown, the background thread is paused, so the backgrounds are
			// drawn here on the game thread.
			if (_stopOffThreadDrawing)
				UpdateAndDrawBackgrounds(gameTime);
		}

		GameTime GetGameTime(ref long lastTime)
		{
			long curTime = Stopwatch.GetTimestamp();
			long delta = curTime - lastTime;

			lastTime = curTime;

			// This converts Stopwatch ticks to 100 ns TimeSpan ticks. With Frequency 1,000,000 and
			// a delta of 16,000, the result is 160,000 ticks, or 16 ms.
			TimeSpan dt = TimeSpan.FromTicks(delta * 10000000L / Stopwatch.Frequency);

			// The total time is the load start time plus only this frame's delta, not a running
			// sum.
			return new GameTime(_loadStartTime.TotalGameTime + dt, dt);
		}

		public override void OnRemoving()
		{
			// Saved state is removed from disk once the splash leaves the stack, after it has been
			// read during loading.
			GameComponents.Instance.DeleteStateFromDisk();
			base.OnRemoving();
		}
	}
}
