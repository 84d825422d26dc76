/*
 * Builds a full-screen card describing one experiment, with its title, details, earned medals and
 * a start button, and slides it in from the left. ShowDescriptionScreen is the only way to create
 * it because the constructor is private. The constructor sets the transition options, builds every
 * control through CreateControls, and then checks trial mode. CreateControls resolves the selected
 * factory once, and each Create method reads it while adding its controls, with the background
 * added first. Pressing start picks a random seed, hands the seed and factory to the loading
 * screen with the details control kept on screen, and records the play in analytics.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework.Content;
using Chicken.Screens.Base;
using Chicken.Textures;
using Chicken.Storage;
using Chicken.UserControls;
using Chicken.Experiments;
using Chicken.Seeds;
using Chicken.Motions;
using Chicken.Sounds;

namespace Chicken.Screens
{
	class ExperimentDetailedScreen : SlidingPopUpScreen
	{
		private ExperimentDetailsControl _details;
		private StartButton _btnStart;
		private SpriteFont _fontTitle;

		/// <summary>
		/// Fixed layout positions in screen coordinates; the details control below spans the full
		/// 480 by 800 area.
		/// </summary>
		private readonly Vector2 BtnStartPos = new Vector2(352, 714);
		private readonly Vector2 TitlePosition = new Vector2(127, 45);
		private readonly Vector2 TitleIconPosition = new Vector2(30, 51);
		private readonly Vector2 BronzeMedalPos = new Vector2(44, 657);
		private readonly Vector2 SilverMedalPos = new Vector2(92, 654);
		private readonly Vector2 GoldMedalPos = new Vector2(143, 648);
		private readonly Vector2 PlaceStickerPos = new Vector2(27, 32);
		private readonly Vector2 ResultsSoFarPos = new Vector2(56, 628);
		private readonly Vector2 SignatureTextPos = new Vector2(50, 731);
		private readonly Vector2 BarcodePosition = new Vector2(399, 754);
		private readonly Vector2 SignaturePos = new Vector2(110, 765);
		private readonly Vector2 SignatureUnderlinePos = new Vector2(58, 779);
		private readonly Vector2 UnderlineTopPos = new Vector2(125, 84);
		private readonly Vector2 UnderlineBottomPos = new Vector2(125, 134);

		private GameComponents _components = GameComponents.Instance;
		private readonly Color TextColorBlack = Color.Black;

		private EExperiment _selectedExpName;
		/// <summary>
		/// Resolved from the laboratory's non-hopeless factories in CreateControls; every Create
		/// method after that relies on it.
		/// </summary>
		private ExperimentFactory _selectedFactory;
		private Laboratory _laboratory;

		public override bool IsNotAvailableInTrial
		{
			get
			{
				return _isNotAvailableInTrial;
			}
		}

		/// <summary>
		/// Set only in the constructor, when the game is a trial and the selected experiment is not
		/// available in trial mode.
		/// </summary>
		private bool _isNotAvailableInTrial;

		private ExperimentDetailedScreen(ScreenGroupBase sgb, Laboratory lab, EExperiment selected)
			: base(sgb, false)
		{
			RandomDirection = false;
			// RandomDirection is off, so the screen always starts one full screen width (480) to
			// the left and slides in to the origin.
			StartPosition = new Vector2(-480, 0);
			FadeToBlackTarget = 0.6f;
			IsPopup = false;
			DontTombstoneMeBro = true;
			_laboratory = lab;
			_selectedExpName = selected;
			_isNotAvailableInTrial = false;

			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);

			CreateControls();

			// Looks the factory up again because the trial check runs after CreateControls and
			// works from the constructor argument.
			ExperimentFactory temp = lab.ExperimentFactoriesWithoutHopeless.FirstOrDefault(x => x.Name == selected);

			// Only in trial mode: the trial overlay is pushed on top of this screen, which is
			// still built but flagged as not available.
			if (_components.IsTrial && !temp.IsAvailableInTrialMode)
			{
				_isNotAvailableInTrial = true;

				var trialScreen = GameComponents.Instance.MenuScreensGroup.GetScreen<TrialOverlayScreen>(EScreen.TrialOverlay);

				_components.ScreenManager.AddScreen(trialScreen, true, true);
			}
		}


		private void CreateControls()
		{
			// Content is loaded before any control is built, and the factory is resolved before
			// the Create calls, which all read _selectedFactory.
			this.LoadContent();

			_fontTitle = _components.Fonts[EFont.SFCartoonist40];

			_selectedFactory = _laboratory.ExperimentFactoriesWithoutHopeless.FirstOrDefault(x => x.Name == _selectedExpName);

			// The background goes into Controls before every other control.
			CreateAndPopulateBackground();

			CreateTitle();

			CreateStartButton();

			CreateExperimentDetails();

			CreateTextBlocks();

			CreateResultsSoFar();
		}


		private void CreateTextBlocks()
		{
			SpriteFont fontB = _components.Fonts[EFont.SFCartoonist18];

			// All three labels share the 18-point font, black text and a width of 200.
			TextBlock tbPlaceSticker = new TextBlock(Strings.PlaceSticker,
													 fontB, 
													 Color.Black,
													 200,
													 null);

			tbPlaceSticker.Position = PlaceStickerPos;

			TextBlock tbResultSoFar = new TextBlock(Strings.ResultsSoFar,
													fontB,
													Color.Black,
													200,
													null);

			tbResultSoFar.Position = ResultsSoFarPos;

			TextBlock tbSignatureText = new TextBlock(Strings.Signature,
													  fontB,
													  Color.Black,
													  200,
													  null);

			tbSignatureText.Position = SignatureTextPos;

			Controls.Add(tbPlaceSticker);
			Controls.Add(tbResultSoFar);
			Controls.Add(tbSignatureText);
		}


		private void CreateExperimentDetails()
		{
			_details = new ExperimentDetailsControl(Vector2.Zero, new Vector2(480, 800), _selectedFactory);

			Controls.Add(_details);
		}

		private void CreateResultsSoFar()
		{
			ExperimentTemplate template;

			// If the player has no saved template for this experiment, template stays null and the
			// medal type falls back to None, so all three medals use the black-and-white sprites.
			_components.UserTemplate.Experiments.TryGetValue(_selectedFactory.Name, out template);

			EMedalType type = template != null ? template.MedalType : EMedalType.None;

			var sheet = _components.AlwaysLoadedScreensGroup.SpriteSheet;

			// Each medal is shown in colour when the earned type's enum value reaches that medal's
			// value, so an earned higher medal also colours every lower one whose value it
			// reaches.
			StaticSprite bronze = sheet.GetSprite((int)type >= (int)EMedalType.Bronze ? "Bronze" : "BronzeBW");
			StaticSprite silver = sheet.GetSprite((int)type >= (int)EMedalType.Silver ? "Silver" : "SilverBW");
			StaticSprite gold = sheet.GetSprite((int)type >= (int)EMedalType.Gold ? "Gold" : "GoldBW");

			// One chained assignment gives all three medals the same 0.7 scale.
			bronze.Scale = silver.Scale = gold.Scale = new Vector2(0.7f);

			bronze.Position = BronzeMedalPos;
			silver.Position = SilverMedalPos;
			gold.Position = GoldMedalPos;

			Controls.Add(bronze);
			Controls.Add(silver);
			Controls.Add(gold);
		}

		private void CreateTitle()
		{
			// The icon sprite name is the experiment enum name plus "Icon"; when the sheet has no
			// such sprite the default experiment icon is used.
			string provided = _selectedFactory.Name.ToString() + "Icon";

			StaticSprite icon;

			if (!_components.AlwaysLoadedScreensGroup.SpriteSheet.TryGetSprite(provided, out icon))
			{
				icon = _components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("ExperimentDefaultIcon");
			}

			icon.Position = TitleIconPosition;
			icon.Color = Color.Black;

			// The title number is the factory's position in the non-hopeless list plus one, so the
			// third factory is titled "3. " followed by its description title.
			int index = _laboratory.ExperimentFactoriesWithoutHopeless.IndexOf(_selectedFactory);

			TextBlock title = new TextBlock((index + 1) + ". " + _selectedFactory.Descriptions.Title,
											_fontTitle,
											TextColorBlack,
											322f,
											null);

			// The title is created with a 322 width and then scaled to fit.
			title.ScaleToFit(2, true);

			title.Position = TitlePosition;
			title.Origin = Vector2.Zero;
			title.Alpha = 1f;

			Controls.Add(icon);
			Controls.Add(title);
		}

		private void CreateStartButton()
		{
			_btnStart = new StartButton(BtnStartPos, new Action(() =>
			{
				// A fresh random seed is drawn on every press, and the same seed is passed to the
				// loader and to analytics.
				Seed seed = _components.Seeder.RandomSeedForExperiment(_selectedFactory.Name);

				// The lambda loads the gameplay data for this seed and factory; _details is handed
				// over as a control the loading screen keeps.
				InGameLoadingScreen.StartLoading(() => InGameLoadingScreen.LoadGameplayScreenData(seed, _selectedFactory, false),
												 Color.White,
												 "Loading",
												 "GeneratingRandomLevel",
												 InGameLoadingScreen.MenuToGameplayDefaultLoadingTransition,
												 _details,									//Controls To Keep
												 650f);

				// The details control now handed to the loading screen is suppressed here so this
				// screen does not draw it as well.
				SupressDraw(_details);

				_components.AnalyticsTracker.TrackPlayedExperiment(_selectedFactory.Name, seed);
			}));

			Controls.Add(_btnStart);
		}


		private void CreateAndPopulateBackground()
		{
			StaticSprite background = GameComponents.Instance.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("ExperimentBackground");
			background.Position = Vector2.Zero;

			StaticSprite barcode = SpriteSheet.GetSprite("Barcode");
			barcode.Position = BarcodePosition;

			// Each laboratory has its own signature sprite, chosen by its Id. Its top-left is
			// shifted back by half its size so it is centred on SignaturePos: a 100 by 40 sprite
			// lands at (60, 745).
			StaticSprite signature = SpriteSheet.GetSprite("Signature" + _laboratory.Id);
			signature.Position = SignaturePos - (signature.Size / 2f);

			StaticSprite underline = SpriteSheet.GetSprite("signature_underline");
			underline.Position = SignatureUnderlinePos;

			StaticSprite underlineTop = SpriteSheet.GetSprite("underline_top");
			underlineTop.Position = UnderlineTopPos;

			StaticSprite underlineBottom = SpriteSheet.GetSprite("underline_bottom");
			underlineBottom.Position = UnderlineBottomPos;

			Controls.Add(background);
			Controls.Add(barcode);
			Controls.Add(signature);
			Controls.Add(underline);
			Controls.Add(underlineTop);
			Controls.Add(underlineBottom);
		}


		#region GameScreen Methods

		/// <summary>
		/// Runs on each showing of the screen.
		/// </summary>
		public override void OnShown()
		{
			base.OnShown();

			// The start button is initialised after the base has handled the showing.
			_btnStart.Init();
		}

		#endregion


		public static void ShowDescriptionScreen(Laboratory lab, EExperiment selectedExp)
		{
			var gc = GameComponents.Instance;

			var expScreen = new ExperimentDetailedScreen(gc.MenuScreensGroup, lab, selectedExp);

			gc.ScreenManager.AddScreen(expScreen);
		}
	}
}
