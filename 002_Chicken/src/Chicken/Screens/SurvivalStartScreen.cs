/*
 * Builds the slide-in screen shown before a survival run of one experiment factory. It picks a
 * random seed and lays out background art, a laboratory title, the room number with a change
 * button, a leaderboard button with the player's global position, and a start button. Show
 * constructs the screen, and the constructor builds every control at once. Controls also placed in
 * _controlsToDrawOnLoading are handed to the loading screen when the run starts. OnShown
 * subscribes to score snapshot events and requests snapshots. The seed screen reports a new room
 * number through a static event, and this screen listens for a single choice.
 */
using System;
using Chicken.Experiments;
using Chicken.Score;
using Chicken.Screens.Base;
using Chicken.Seeds;
using Chicken.UserControls;
using Chicken.UserControls.FancyButtons;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Chicken.Motions;
using WP7ServiceFramework.DataTypes;

namespace Chicken.Screens
{
	internal class SurvivalStartScreen : SlidingPopUpScreen
	{
		private const string Spaaaaaaace = " ";
		/// <summary>
		/// Horizontal gap between the global leaderboard button and its position text, also used to
		/// shift the title down onto the underline.
		/// </summary>
		private const float LdbTbPosOffset = 10;
		/// <summary>
		/// Extra margin kept between the position text and the start button when the text width is
		/// computed.
		/// </summary>
		private const float Padding = 5;
		
		public override bool IsNotAvailableInTrial { get { return false; } }

		private readonly Vector2 RoomNumberContainerPos = new Vector2(71, 174);
		private readonly Vector2 PurposeContainerPos = new Vector2(73, 372);
		private readonly Vector2 SelectRoomTextOffset = new Vector2(10);
		private readonly Vector2 PurposeOFExperimentTextOffset = new Vector2(10);
		private readonly Vector2 SurviveTextPos = new Vector2(250, 520);
		private readonly Vector2 MakeAGreatTextPos = new Vector2(250, 550);
		private readonly Vector2 UnderlineTopPos = new Vector2(128, 104);
		private readonly Vector2 PlaceStickerTextPos = new Vector2(27, 32);
		private readonly Vector2 LeaderboardsTextPos = new Vector2(47, 600);
		private readonly Vector2 TitleIconPos = new Vector2(72, 96);
		private readonly Vector2 TitleIconContainerPos = new Vector2(27, 51);
		private readonly Vector2 BtnStartPos = new Vector2(352, 684);
		private readonly Vector2 BtnLocalPos = new Vector2(46, 631);
		private readonly Vector2 BtnGlobalPos = new Vector2(61, 658);
		private readonly Vector2 RoomNrTextPos = new Vector2(183, 242);
		private readonly Vector2 RoomNrPos = new Vector2(183, 294);
		private readonly Vector2 BtnChangeSeedPos = new Vector2(298, 205);

		private GameComponents _components = GameComponents.Instance;
		/// <summary>
		/// Replaced rather than mutated when the room changes; the start callback reads this field
		/// at press time, so it always uses the latest room.
		/// </summary>
		private Seed _seed;
		
		/// <summary>
		/// A full-screen (480x800) group of the room and purpose panels that stays drawn on the
		/// loading screen while gameplay loads.
		/// </summary>
		private ControlsContainer _controlsToDrawOnLoading;

		private Button _btnLocal;
		private Button _btnGlobal;
		private Button _btnChangeSeed;
		private StartButton _btnStart;
		private readonly ExperimentFactory _survivalFactory;

		TextBlock _tbRoomNo;
		TextBlock _tbLocalPosition;
		TextBlock _tbGlobalPosition;


		/// <summary>
		/// Private: screens are created through Show, which also adds them to the screen manager.
		/// </summary>
		private SurvivalStartScreen(ScreenGroupBase sgb, ExperimentFactory survivalFactory)
			: base(sgb, false)
		{
			RandomDirection = false;
			// Starts one screen width to the left and slides in, since RandomDirection is off.
			StartPosition = new Vector2(-480, 0);
			FadeToBlackTarget = 0.6f;
			IsPopup = false;
			DontTombstoneMeBro = true;
			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);
			_survivalFactory = survivalFactory;
			// Runs last because the builders read _survivalFactory.
			CreateControls();
		}


		private void CreateControls()
		{

			// Runs before the control builders below, which read sprites from SpriteSheet.
			LoadContent();
			
			// Created before the builders, since several of them add controls to it.
			_controlsToDrawOnLoading = new ControlsContainer(Vector2.Zero, new Vector2(480, 800));

			// The seed must exist before CreateRoomNumber prints its number.
			_seed = _components.Seeder.RandomSeedForExperiment(_survivalFactory.Name);
			
			CreateBackgroundContainersAndTexts();
			CreateTitle();
			CreateStartButton();
			CreateLeaderboadsButtons();
			// Must follow CreateLeaderboadsButtons because it positions text relative to
			// _btnGlobal.
			CreateLeaderboardsPositionTextBlocks();
			CreateRoomNumber();

			// Forces every control added above to be fully opaque.
			foreach (var control in Controls)
			{
			  control.Alpha = 1.0f;
			}
		}

		private void CreateLeaderboardsPositionTextBlocks()
		{
			SpriteFont font = _components.Fonts[EFont.CartonSix46];

			_tbGlobalPosition = new TextBlock(Strings.LoadingLdbPosition, font, Color.Black, 
				480, null, false);
			// A centred origin makes Position the text's centre, so it sits to the right of the
			// global button and level with its middle.
			_tbGlobalPosition.Origin = _tbGlobalPosition.UnscaledSize / 2;
			_tbGlobalPosition.Position = new Vector2(_btnGlobal.Position.X + _btnGlobal.Size.X + LdbTbPosOffset, _btnGlobal.CenterPosition.Y);

			Controls.Add(_tbGlobalPosition);
		}

		private void CreateRoomNumber()
		{
			SpriteFont font = _components.Fonts[EFont.CartonSix46];
			TextBlock tbRoomNoT = new TextBlock(Strings.RoomNumber, font, Color.Black,
				300, null, false);
			// Origin is left at the corner, so subtracting half the size centres the label; a
			// 100x40 label ends up at (133, 222).
			tbRoomNoT.Position = RoomNrTextPos - tbRoomNoT.Size / 2;

			_tbRoomNo = new TextBlock(_seed.SeedNb.ToString(), font, Color.Black,
				300, null, false);
			_tbRoomNo.Position = RoomNrPos - _tbRoomNo.Size / 2;

			var butSprite = SpriteSheet.GetSprite("stupid_dialpad");
			butSprite.Origin = butSprite.UnscaledSize / 2;

			var tmpContainerTmpButGraphics = new ScalingGraphics(butSprite, null, 0.1f);

			_btnChangeSeed = new Button(tmpContainerTmpButGraphics, null, Strings.Change.ToUpperInvariant(), Color.Black, Vector2.Zero, 0.1f, 0.2f, EFont.SFCartoonist18);
			// Adding the centred origin puts the sprite's top-left corner at BtnChangeSeedPos.
			_btnChangeSeed.Position = BtnChangeSeedPos + butSprite.Origin;

			_btnChangeSeed.Click += _btnChangeSeed_Click;

			// The room number and its label also stay visible on the loading screen.
			_controlsToDrawOnLoading.AddControl(_tbRoomNo);
			_controlsToDrawOnLoading.AddControl(tbRoomNoT);
			
			Controls.Add(_tbRoomNo);
			Controls.Add(tbRoomNoT);
			Controls.Add(_btnChangeSeed);
		}

		private void CreateLeaderboadsButtons()
		{
			StaticSprite butSpriteGlobal = SpriteSheet.GetSprite("surv_start_global_btn_place_for_LABEL");
			butSpriteGlobal.Origin = butSpriteGlobal.UnscaledSize / 2;

			_btnGlobal = new Button(new ScalingGraphics(butSpriteGlobal, null, 0.1f), null, Strings.SeeAll.ToUpperInvariant(), Color.Black, Vector2.Zero, 0.1f, 0.2f, EFont.SFCartoonist18);
			_btnGlobal.Click += _btnGlobal_Click;
			_btnGlobal.TopLeft = BtnGlobalPos;


			Controls.Add(_btnGlobal);
		}


		private void CreateStartButton()
		{
			// The callback runs on press, so it loads the level from whatever seed is current
			// then.
			_btnStart = new StartButton(BtnStartPos, () =>
			{
				InGameLoadingScreen.StartLoading(() => InGameLoadingScreen.LoadGameplayScreenData(_seed, _survivalFactory, false), Color.White,
					   "Loading", "GeneratingRandomLevel",
					   InGameLoadingScreen.MenuToGameplayDefaultLoadingTransition, _controlsToDrawOnLoading, 650
				);
				
				//trackers
				_components.AnalyticsTracker.TrackPlayedSurvival(_survivalFactory.Name, _seed);
			});

			Controls.Add(_btnStart);
		}


		private void CreateTitle()
		{
			// Both the icon sprite name and the title resource key are built from the laboratory
			// id.
			var icon = _survivalFactory.Laboratory.Id + "Icon";
			var liconSpriteTitle = _components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite(icon);
			liconSpriteTitle.Position = TitleIconPos;
			liconSpriteTitle.Origin = liconSpriteTitle.UnscaledSize * 0.5f;

      
			var lIconContainerSpriteTitle = SpriteSheet.GetSprite("LaboratoryIconContainer");
			lIconContainerSpriteTitle.Position = TitleIconContainerPos;
			SpriteFont fontTitle = _components.Fonts[EFont.SFCartoonist40];
			TextBlock tb = new TextBlock(Strings.ResourceManager.GetString(_survivalFactory.Laboratory.Id + "Title") +" " +Strings.Survival , fontTitle, Color.Black,
										 335, 1, false);
			// Puts the title's bottom edge LdbTbPosOffset below the underline; a 50 px tall title
			// gets y = 104 - 40 = 64 and ends at 114.
			tb.Position = UnderlineTopPos - new Vector2(0, tb.Size.Y - LdbTbPosOffset);

			Controls.Add(lIconContainerSpriteTitle);
			Controls.Add(liconSpriteTitle);
			Controls.Add(tb);


		}

		private void CreateBackgroundContainersAndTexts()
		{


			var bkgSprite = GameComponents.Instance.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("ExperimentBackground");
			bkgSprite.Position = Vector2.Zero;

			var ss = _components.AlwaysLoadedScreensGroup.SpriteSheet;

			var roomNrContainerSprite = ss.GetSprite("survival_start_room_number");
			roomNrContainerSprite.Position = RoomNumberContainerPos;

			var purposeContainerSprite = ss.GetSprite("survival_purpose_box");
			purposeContainerSprite.Position = PurposeContainerPos;

			SpriteFont font = _components.Fonts[EFont.SFCartoonist18];
			SpriteFont survivalPurposeFont = _components.Fonts[EFont.SFCartoonist24];
			
			var underline = SpriteSheet.GetSprite("underline_top");
			underline.Position = UnderlineTopPos;

			TextBlock tb1 = new TextBlock(Strings.ChooseRoomNumber, font, Color.Black,
			                              400, null, false);
			tb1.Position = SelectRoomTextOffset + RoomNumberContainerPos;
			TextBlock tbPurpose = new TextBlock(Strings.PurposeOfExperiment, font, Color.Black,
			                                    400, null, false);
			tbPurpose.Position = PurposeOFExperimentTextOffset + PurposeContainerPos;

			TextBlock tb2 = new TextBlock(Strings.SurviveAsLongAsPossible.ToUpperInvariant(), survivalPurposeFont, Color.White,
				335, null, false);

			tb2.ScaleToFit(1);

			// Origin comes from the unscaled size, so the text stays centred on SurviveTextPos
			// whatever scale ScaleToFit applied.
			tb2.Origin = tb2.UnscaledSize / 2;
			tb2.Position = SurviveTextPos;

			TextBlock tb3 = new TextBlock(Strings.MakeAGreatScore, survivalPurposeFont, Color.Black,
				335, null, false);

			tb3.ScaleToFit(1);
			tb3.Origin = tb3.UnscaledSize / 2;
			tb3.Position = MakeAGreatTextPos;

			TextBlock tb4 = new TextBlock(Strings.PlaceSticker, font, Color.Black,
			                              400, null, false);
			tb4.Position = PlaceStickerTextPos;

			TextBlock tb5 = new TextBlock(Strings.LeaderboardsP, font, Color.Black,
			                              400, null, false);
			tb5.Position = LeaderboardsTextPos;

			AnimationClip clip = _components.CurrentContentManager.Load<AnimationClip>(@"Motions\survival_goal");
			AnimatedClip motionClip = new AnimatedClip();
			motionClip.LoadContent(ss, clip, "left_checkpoint_flag", 0f);
			motionClip.Position = new Vector2(89, 380);


			// Only the room and purpose panels and their texts go to the loading screen; the
			// background, title, underline, sticker and leaderboard texts do not.
			_controlsToDrawOnLoading.AddControl(roomNrContainerSprite);
			_controlsToDrawOnLoading.AddControl(tb1);
			_controlsToDrawOnLoading.AddControl(purposeContainerSprite);
			_controlsToDrawOnLoading.AddControl(tbPurpose);
			_controlsToDrawOnLoading.AddControl(tb2);
			_controlsToDrawOnLoading.AddControl(tb3);
			_controlsToDrawOnLoading.AddControl(motionClip);

			Controls.Add(bkgSprite);
			Controls.Add(roomNrContainerSprite);
		  Controls.Add(purposeContainerSprite);
		  Controls.Add(tb3);
		  Controls.Add(tbPurpose);
			Controls.Add(tb1);
			Controls.Add(tb2);
			Controls.Add(tb5);
			Controls.Add(tb4);

			Controls.Add(underline);
			Controls.Add(motionClip);
		}


		#region Screen management

		public override void OnShown()
		{
			base.OnShown();

			// Resets the start button each time the screen appears.
			_btnStart.Init();

			ScoresSnapshotRetriever scoresSnapshotRetriever = _components.ScoresSnapshotRetriever;
			
			// Subscribing before requesting means a request already in flight still reports back
			// here; requests are only issued when the retriever is idle, avoiding duplicates.
			scoresSnapshotRetriever.FriendsScoresSnapshotRetrieved += ScoresSnapshotRetriever_FriendsScoresSnapshotRetrieved;
			scoresSnapshotRetriever.GlobalScoresSnapshotRetrieved += scoresSnapshotRetriever_GlobalScoresSnapshotRetrieved;


			if (!scoresSnapshotRetriever.IsBusyWithFriends)
				scoresSnapshotRetriever.GetFriendsScoresSnapshot(_survivalFactory, true);
			if (!scoresSnapshotRetriever.IsBusyWithGlobal)
				scoresSnapshotRetriever.GetGlobalScoresSnapshot(_survivalFactory, true);

		}
		/// <summary>
		/// Unsubscribes again in case a snapshot never arrived; removing a handler that is not
		/// attached does nothing.
		/// </summary>
		public override void OnRemoving()
		{
			base.OnRemoving();
			_components.ScoresSnapshotRetriever.GlobalScoresSnapshotRetrieved -= scoresSnapshotRetriever_GlobalScoresSnapshotRetrieved;
			_components.ScoresSnapshotRetriever.FriendsScoresSnapshotRetrieved -= ScoresSnapshotRetriever_FriendsScoresSnapshotRetrieved;
		}
		#endregion

		#region Controls Management
		/// <summary>
		/// Unsubscribes itself so it runs once per showing; on cancel or error the loading text
		/// stays.
		/// </summary>
		void scoresSnapshotRetriever_GlobalScoresSnapshotRetrieved(object sender, ScoresSnapshotEventArgs e)
		{
			ScoresSnapshotRetriever ssr = _components.ScoresSnapshotRetriever;
			ssr.GlobalScoresSnapshotRetrieved -= scoresSnapshotRetriever_GlobalScoresSnapshotRetrieved;
			if (e.Canceled) return;
			if (e.Error == null)
			{
				int? total = ssr.GetGlobalTotal();
				ChickenGuid playerId = _components.UserTemplate.UserId;
				int? position = ssr.GetGlobalPosition(playerId);
				string positionString = ssr.GetPositionString(total, position);

				// Width runs from the position text's left edge to the start button's left edge
				// (its X minus half its width) minus Padding; with a 200 px start button and a 150
				// px global button that is 252 - 221 - 5 = 26.
				float backgroundedPositionWidth = _btnStart.Position.X - _btnStart.Size.X / 2 - (_btnGlobal.TopLeft.X + _btnGlobal.Size.X + LdbTbPosOffset) - Padding;
				_tbGlobalPosition.SetNewTextAndWidth(positionString, backgroundedPositionWidth);
				_tbGlobalPosition.ScaleToFit(1);


			}
		}

		/// <summary>
		/// Only unsubscribes; friends results change nothing on this screen.
		/// </summary>
		void ScoresSnapshotRetriever_FriendsScoresSnapshotRetrieved(object sender, ScoresSnapshotEventArgs e)
		{
			ScoresSnapshotRetriever ssr = _components.ScoresSnapshotRetriever;
			ssr.FriendsScoresSnapshotRetrieved -= ScoresSnapshotRetriever_FriendsScoresSnapshotRetrieved;
			if (e.Canceled) return;

			Exception error = e.Error;
			if (error != null)
			{
				return;
			}
		}

		void UpdateSeedTextBlock()
		{
			// The text's size changes with its content, so the number is re-centred on RoomNrPos
			// after replacing it.
			_tbRoomNo.SetNewTextAndWidth(_seed.SeedNb.ToString(), 400f);
			_tbRoomNo.Position = RoomNrPos - _tbRoomNo.Size / 2;
		}
		#endregion

		#region Events
	
		void ChangeSeed()
		{
			// Subscribes to the static event before opening the seed screen so the choice is not
			// missed.
			SeedScreen.SeedChosen += SeedChanged;

			ScreenManager.AddScreen(GameComponents.Instance.MenuScreensGroup[EScreen.Seed]);
		}

		void _btnChangeSeed_Click(Button source)
		{
			ChangeSeed();
		}

		void _btnGlobal_Click(Button source)
		{
			// Reuses the shared leaderboards screen, preselecting the global survival board for
			// this laboratory.
			LeaderboardsScreen ldb = GameComponents.Instance.AlwaysLoadedScreensGroup[EScreen.Leaderboards] as LeaderboardsScreen;
			ldb.SelectLeaderboard(ELeaderboardType.SurvivalGlobal, _survivalFactory.Laboratory.Id);
			ScreenManager.AddScreen(ldb);
		}

		private void btnLocal_Click(Button source)
		{
			LeaderboardsScreen ldb = GameComponents.Instance.AlwaysLoadedScreensGroup[EScreen.Leaderboards] as LeaderboardsScreen;
			ldb.SelectLeaderboard(ELeaderboardType.SurvivalFriends, _survivalFactory.Laboratory.Id);
			ScreenManager.AddScreen(ldb);
		}

		#endregion


		/// <summary>
		/// Unsubscribes so each open of the seed screen delivers one choice; null keeps the current
		/// seed, otherwise a new Seed keeps the experiment name with the chosen number.
		/// </summary>
		void SeedChanged(int? newSeed)
		{
			SeedScreen.SeedChosen -= SeedChanged;

			if (newSeed.HasValue)
			{
				Seed oldSeed = _seed;
				_seed = new Seed() { ExperimentName = oldSeed.ExperimentName, SeedNb = newSeed.Value };
				UpdateSeedTextBlock();
			}
		}

		/// <summary>
		/// Creates a fresh screen per call, so each showing rolls a new random room.
		/// </summary>
		public static void Show(ExperimentFactory survivalFactory)
		{
			var components = GameComponents.Instance;
			var survivalStart = new SurvivalStartScreen(components.MenuScreensGroup, survivalFactory);
			components.ScreenManager.AddScreen(survivalStart);
		}
	}
}
