/*
 * Runs a pop-up leaderboard screen that fetches score pages from a leaderboard retriever and shows
 * them as a vertically scrolling list. The user's lab and leaderboard choices pick a leaderboard
 * id, and every retriever in _retrievers is polled once per frame in Update. Each arriving page is
 * laid out above or below the pages already shown and stored in _scorePages in ascending page
 * order. The slider limits follow the first and last stored page. Scrolling past a limit requests
 * the neighbouring page, and pages that scroll far out of view are dropped. A damped oscillator
 * briefly shakes the list each time a page lands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Extensions;
using Chicken.Score;
using Chicken.Score.Adapters;
using Chicken.Score.Adapters.Global;
using Chicken.Screens.Base;
using Chicken.Textures;
using Chicken.UserControls;
using Chicken.UserControls.FancyButtons;
using Chicken.Utils;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Jalnonor.Games.Common.UserControls;
using Jalnonor.Games.Common.Utils;
using GlobalScores.Exceptions;
using Chicken.Score.SurvivalScores;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Touch = Microsoft.Xna.Framework.Input.Touch;
using WP7ServiceFramework.DataTypes;

namespace Chicken.Screens
{
	internal class LeaderboardsScreen : SlidingPopUpScreen
	{
		/// <summary>
		/// Clip rectangle for the score list, in screen pixels. Its height of 487 also appears as a
		/// literal in the slider-limit maths.
		/// </summary>
		private static readonly Viewport ScoresViewport = new Viewport(0, 170, 480, 487);

		private static readonly Color MarkerColor = Color.Red;

		private Chicken.UserControls.SelectionContainer<ELaboratoryName> _labSelectionContainer;

		private Chicken.UserControls.SelectionContainer<ELeaderboardType> _leaderboardSelectionContainer;

		private ILeaderboardsRetriever _currentScoresRetriever;

		private ILeaderboardsRetriever _globalSurvivalScoresRetriever;

		private ILeaderboardsRetriever _cotwScoresRetriever;

		private List<ILeaderboardsRetriever> _retrievers;

		private AnimatedSprite _loadingAnimation;

		private Camera _scoreEntriesCamera;

		private ComposedCamera _composedCamera;

		private SomethingSlider _slider;

		private List<ScorePage> _scorePages;

		/// <summary>
		/// Index of the page that arrived most recently, not the one last asked for. TryGetNextPage
		/// and TryGetPreviousPage compare against it to decide between the retriever's relative
		/// next/previous call and an absolute page request.
		/// </summary>
		private int _lastRequestedIndex = 0;

		/// <summary>
		/// Lab sprites, reused as the lab button's foreground. Filled in
		/// CreateLabSelectionContainer, so every lab in that grid has a key here.
		/// </summary>
		private Dictionary<ELaboratoryName, StaticSprite> _spritesForLabs;

		/// <summary>
		/// Holds only SurvivalGlobal and CotW, the two types added in
		/// CreateLeaderboardSelectionContainer. A lookup for any other type throws.
		/// </summary>
		private Dictionary<ELeaderboardType, StaticSprite> _spritesForLeaderboards;

		private Chicken.UserControls.FancyButtons.Button _selectLabBtn;

		private Chicken.UserControls.FancyButtons.Button _selectLeaderboardBtn;

		private DampedOscillator _oscillator;

		private const float TitleYOffset = 120f;

		private const int PageSize = 100;

		private TextBlock _leaderboardName;

		private bool _labSelectionEnabled = true;

		private const float SelectionSpacingPixels = 10f;

		private const float ScoreEntrySpacing = 2f;

		private const float AverageEntryHeight = 100f;

		private TextBlock _noScoresLabel;

		/// <summary>
		/// Latches that make one overscroll past the slider's min or max issue a single page
		/// request. They stay set until the camera moves back inside the limit.
		/// </summary>
		private bool _wasAlreadyLessThanMin = false;

		private bool _wasAlreadyGreaterThanMax = false;

		private readonly Vector2 ScoreEntriesStartPosition = new Vector2(80f, 0f);

		private ILeaderboardsRetriever CurrentScoreRetriever
		{
			// Assigning the instance already in use does nothing. A different retriever wipes the
			// list and immediately requests fresh scores through OnRetrieverChanged.
			set
			{
				if (value == _currentScoresRetriever)
				{
					return;
				}
				_currentScoresRetriever = value;
				OnRetrieverChanged();
			}
		}

		public override bool IsNotAvailableInTrial
		{
			get
			{
				return false;
			}
		}

		public LeaderboardsScreen(ScreenGroupBase group)
			: base(group, false)
		{
			base.RandomDirection = false;
			base.StartPosition = new Vector2(480f, 0f);
			base.FadeToBlackTarget = 0.8f;
			base.IsPopup = true;
			base.TransitionOnTime = TimeSpan.FromSeconds(0.4000000059604645);
			base.TransitionOffTime = TimeSpan.FromSeconds(0.4000000059604645);
		}

		/// <summary>
		/// Order matters here. _leaderboardName must exist before SetBoardName. Both selection
		/// containers and their sprite dictionaries must exist before CreateFooter reads their
		/// Selection. The footer buttons must exist before UpdateButtonsForLeaderboardType sets
		/// their graphics. No scores are requested here; that happens in OnShown.
		/// </summary>
		public override void LoadContent()
		{
			base.LoadContent();
			CreateOscillator();
			CreateBackground();
			CreateTitle();
			CreateScoreRetrievers();
			CreateLoadingAnimation();
			_leaderboardName = new TextBlock("Survival", GameComponents.Instance.Fonts[EFont.SFCartoonist24], Color.White, 480f, null, false);
			_leaderboardName.Alpha = 1f;
			SetBoardName(ELeaderboardType.SurvivalGlobal);
			base.Controls.Add(_leaderboardName);
			_labSelectionContainer = CreateLabSelectionContainer();
			_labSelectionContainer.ForceSelection(ELaboratoryName.Butchery, false);
			_leaderboardSelectionContainer = CreateLeaderboardSelectionContainer();
			_leaderboardSelectionContainer.ForceSelection(ELeaderboardType.SurvivalGlobal, false);
			// Assigned directly, bypassing the CurrentScoreRetriever setter, so no request is sent
			// during loading.
			_currentScoresRetriever = _globalSurvivalScoresRetriever;
			_noScoresLabel = new TextBlock(Strings.LeaderboardEmpty, GameComponents.Instance.Fonts[EFont.SFCartoonist24], Color.White, 480f, null, false);
			_noScoresLabel.Position = new Vector2(240f, 340f);
			_noScoresLabel.Origin = _noScoresLabel.Size * 0.5f;
			_noScoresLabel.Alpha = 0f;
			base.Controls.Add(_noScoresLabel);
			CreateFooter();
			CreateScoreList();
			UpdateButtonsForLeaderboardType(ELeaderboardType.SurvivalGlobal);
		}

		private void SetBoardName(ELeaderboardType ldbType)
		{
			// The resource key is the enum name plus "Name", for example SurvivalGlobal gives
			// "SurvivalGlobalName". The text is upper-cased, fitted to 250 px on one line, then
			// centred at (240, 140).
			string newTextAndWidth = Strings.ResourceManager.GetString(ldbType + "Name", Strings.Culture).ToUpperInvariant();
			_leaderboardName.SetNewTextAndWidth(newTextAndWidth, 250f);
			_leaderboardName.ScaleToFit(1, false);
			_leaderboardName.Position = new Vector2(240f, 140f);
			_leaderboardName.Origin = _leaderboardName.Size * 0.5f;
		}

		private void CreateOscillator()
		{
			_oscillator = new DampedOscillator(new Transition1D(20f, 0f, TimeSpan.FromSeconds(0.7)), TimeSpan.FromSeconds(0.35));
		}

		private void CreateBackground()
		{
			ISpriteSheet spriteSheet = base.ScreenGroup.SpriteSheet;
			StaticSprite sprite = spriteSheet.GetSprite("LeaderboardsBackground");
			base.Controls.Add(sprite);
		}

		private void CreateTitle()
		{
			StaticSprite staticSprite = base.SpriteSheet.GetSprite("LdbTitleUnderline");
			staticSprite.Origin = staticSprite.Size * 0.5f;
			staticSprite.Position = new Vector2(240f, 120f);
			base.Controls.Add(staticSprite);
			SpriteFont font = GameComponents.Instance.Fonts[EFont.CartonSix46];
			string text = Strings.Leaderboards.TrimEnd(':', ' ');
			TextBlock textBlock = new TextBlock(text, font, Color.White, 245f, null, false);
			textBlock.Alpha = 1f;
			textBlock.ScaleToFit(1, false);
			textBlock.Origin = textBlock.Size * 0.5f;
			textBlock.Position = staticSprite.Position - new Vector2(0f, 25f);
			base.Controls.Add(textBlock);
		}

		/// <summary>
		/// Two separate retriever instances, one per supported board, so cancelling or paging one
		/// does not disturb the other's state. Both are listed so that Update and
		/// CancelAllAsyncActions reach each of them.
		/// </summary>
		private void CreateScoreRetrievers()
		{
			_retrievers = new List<ILeaderboardsRetriever>();
			_globalSurvivalScoresRetriever = new GlobalLeaderboardsRetriever();
			_cotwScoresRetriever = new GlobalLeaderboardsRetriever();
			_retrievers.Add(_cotwScoresRetriever);
			_retrievers.Add(_globalSurvivalScoresRetriever);
		}

		/// <summary>
		/// Builds a 3×2 grid of lab icons, centred on the 480×800 screen. The grid has a 10 px
		/// margin, and each cell step is the sprite size plus 10. For a sprite of w×h the container
		/// is (3w+40)×(2h+30), and the Aquarium cell sits at the container origin plus (10, 10)
		/// plus (10+w, 10+h).
		/// </summary>
		private Chicken.UserControls.SelectionContainer<ELaboratoryName> CreateLabSelectionContainer()
		{
			Rectangle rectangle = base.ScreenGroup.SpriteSheet.GetRectangle("LeaderboardsButchery");
			Vector2 spriteSize = new Vector2(rectangle.Width, rectangle.Height);
			Vector2 vector = new Vector2(10f);
			Vector2 size = new Vector2(3f * spriteSize.X + 40f, 2f * spriteSize.Y + 30f);
			Vector2 containerPosition = ControlHelpers.CenterPosition(Vector2.Zero, new Vector2(480f, 800f), size);
			Chicken.UserControls.SelectionContainer<ELaboratoryName>.Data[] array = new Chicken.UserControls.SelectionContainer<ELaboratoryName>.Data[6]
			{
				new Chicken.UserControls.SelectionContainer<ELaboratoryName>.Data(ELaboratoryName.Butchery, "LeaderboardsButchery", containerPosition + vector),
				new Chicken.UserControls.SelectionContainer<ELaboratoryName>.Data(ELaboratoryName.Cemetery, "LeaderboardsCemetery", containerPosition + vector + new Vector2(10f + spriteSize.X, 0f)),
				new Chicken.UserControls.SelectionContainer<ELaboratoryName>.Data(ELaboratoryName.Military, "LeaderboardsMilitary", containerPosition + vector + 2f * new Vector2(10f + spriteSize.X, 0f)),
				new Chicken.UserControls.SelectionContainer<ELaboratoryName>.Data(ELaboratoryName.Physics, "LeaderboardsPhysics", containerPosition + vector + new Vector2(0f, 10f + spriteSize.Y)),
				new Chicken.UserControls.SelectionContainer<ELaboratoryName>.Data(ELaboratoryName.Aquarium, "LeaderboardsAquarium", containerPosition + vector + new Vector2(10f + spriteSize.X, 10f + spriteSize.Y)),
				new Chicken.UserControls.SelectionContainer<ELaboratoryName>.Data(ELaboratoryName.Ninja, "LeaderboardsNinja", containerPosition + vector + new Vector2(2f * (10f + spriteSize.X), 10f + spriteSize.Y))
			};
			_spritesForLabs = new Dictionary<ELaboratoryName, StaticSprite>();
			Chicken.UserControls.SelectionContainer<ELaboratoryName>.Data[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				Chicken.UserControls.SelectionContainer<ELaboratoryName>.Data data = array2[i];
				_spritesForLabs.Add(data.Value, SpriteSheet.GetSprite(data.SpriteKey));
			}
			List<ToggleSprite<ELaboratoryName>> sprites = Chicken.UserControls.SelectionContainer<ELaboratoryName>.CreateToggleSprites(SpriteSheet, array, Color.DarkOrange, Color.White);
			// Centre of the grid. The blank background sprite is centred on this point.
			Vector2 pos = containerPosition + size / 2f;
			Chicken.UserControls.SelectionContainer<ELaboratoryName> container = new Chicken.UserControls.SelectionContainer<ELaboratoryName>(sprites, GetLabSelectionBackground(pos))
			{
				Position = containerPosition,
				Size = size
			};
			container.SelectionChanged += LabSelectionChanged;
			return container;
		}

		private Jalnonor.Games.Common.UserControls.IControl GetLabSelectionBackground(Vector2 pos)
		{
			return GetBlankWithSizeAndPos(new Vector2(300f, 200f), pos);
		}

		private StaticSprite GetBlankWithSizeAndPos(Vector2 size, Vector2 pos)
		{
			// Builds a solid rectangle from the shared "Blank" sprite. Scale is size divided by
			// the unscaled size, so the drawn sprite is exactly size pixels. The origin is its
			// middle, so pos is its centre. It is tinted black at 85% opacity.
			ISpriteSheet spriteSheet = GameComponents.Instance.AlwaysLoadedScreensGroup.SpriteSheet;
			Rectangle source = spriteSheet.GetRectangle("Blank").WithoutBorders();
			StaticSprite staticSprite = new StaticSprite(spriteSheet.GetTexture("Blank"), source);
			staticSprite.Alpha = 1f;
			staticSprite.Scale = size / staticSprite.UnscaledSize;
			staticSprite.Origin = staticSprite.UnscaledSize / 2f;
			staticSprite.Color = Color.Black * 0.85f;
			staticSprite.Position = pos;
			return staticSprite;
		}

		/// <summary>
		/// Builds a one-column picker for the two supported leaderboard types, anchored at (309,
		/// 280). The background is a 100×180 blank centred 50 px right of and 250 px below that
		/// anchor.
		/// </summary>
		private Chicken.UserControls.SelectionContainer<ELeaderboardType> CreateLeaderboardSelectionContainer()
		{
			Rectangle rectangle = base.ScreenGroup.SpriteSheet.GetRectangle("LeaderboardsGlobal");
			Vector2 vector = new Vector2(rectangle.Width, rectangle.Height);
			// Width is the sprite width plus 20. Height is a fixed 20 plus 30, so 50 px.
			Vector2 size = new Vector2(vector.X, 20f) + new Vector2(20f, 30f);
			Vector2 containerPosition = new Vector2(309f, 280f);
			Chicken.UserControls.SelectionContainer<ELeaderboardType>.Data[] array = new Chicken.UserControls.SelectionContainer<ELeaderboardType>.Data[2]
			{
				new Chicken.UserControls.SelectionContainer<ELeaderboardType>.Data(ELeaderboardType.SurvivalGlobal, "LeaderboardsGlobal", LdbSpritePosition(containerPosition, vector, 2)),
				new Chicken.UserControls.SelectionContainer<ELeaderboardType>.Data(ELeaderboardType.CotW, "LeaderboardsCotw", LdbSpritePosition(containerPosition, vector, 3))
			};
			_spritesForLeaderboards = new Dictionary<ELeaderboardType, StaticSprite>();
			Chicken.UserControls.SelectionContainer<ELeaderboardType>.Data[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				Chicken.UserControls.SelectionContainer<ELeaderboardType>.Data data = array2[i];
				_spritesForLeaderboards.Add(data.Value, SpriteSheet.GetSprite(data.SpriteKey));
			}
			List<ToggleSprite<ELeaderboardType>> sprites = Chicken.UserControls.SelectionContainer<ELeaderboardType>.CreateToggleSprites(SpriteSheet, array, Color.DarkOrange, Color.White);
			Vector2 pos = containerPosition + new Vector2(50f, 250f);
			Chicken.UserControls.SelectionContainer<ELeaderboardType> selectionContainer = new Chicken.UserControls.SelectionContainer<ELeaderboardType>(sprites, GetLeaderboardsSelectionBackground(pos))
			{
				Position = containerPosition,
				Size = size
			};
			selectionContainer.SelectionChanged += LeaderboardSelectionChanged;
			return selectionContainer;
		}

		/// <summary>
		/// Stacks icon i down the column. The y offset is 10 px for any i of 1 or more, plus i
		/// sprite heights. With sprite height h, i = 2 gives containerPos + (10, 10 + 2h) and i = 3
		/// gives containerPos + (10, 10 + 3h).
		/// </summary>
		private Vector2 LdbSpritePosition(Vector2 containerPos, Vector2 spriteSize, int i)
		{
			return containerPos + new Vector2(10f, 10f * (float)Math.Min(i, 1) + spriteSize.Y * (float)i);
		}

		private Jalnonor.Games.Common.UserControls.IControl GetLeaderboardsSelectionBackground(Vector2 pos)
		{
			return GetBlankWithSizeAndPos(new Vector2(100f, 180f), pos);
		}

		private void CreateScoreList()
		{
			_scorePages = new List<ScorePage>();
			_scoreEntriesCamera = new Camera();
			// The slider drives a camera target, not a control position. Every change of its
			// target reaches SliderSlid, which moves _scoreEntriesCamera. The composed camera
			// combines that scroll with the base screen's slidingCamera, so the list follows the
			// pop-up's slide-in.
			_slider = new SomethingSlider(Vector2.Zero, Orientation.Vertical, TargetType.Camera);
			_slider.Size = new Vector2(480f, 600f);
			_slider.Position = new Vector2(0f, 100f);
			_slider.TargetPositionChanged += SliderSlid;
			_composedCamera = new ComposedCamera(_scoreEntriesCamera, slidingCamera);
		}

		private void CreateFooter()
		{
			// Each button shows the sprite of its container's current selection, so both
			// containers must already have a forced selection.
			StaticSprite background = _spritesForLabs[_labSelectionContainer.Selection];
			_selectLabBtn = new Chicken.UserControls.FancyButtons.Button(new ScalingGraphics(background), null, new TextBlock(Strings.LdbrdsSelectLab.ToUpperInvariant(), EFont.SFCartoonist18, Color.White, 125f, 1));
			_selectLabBtn.TopLeft = new Vector2(100f, 660f);
			_selectLabBtn.Click += delegate
			{
				// Types without labs only set the lab button's alpha to 0, so this flag is what
				// keeps its click from opening the lab picker.
				if (_labSelectionEnabled)
				{
					OverlayScreen.OpenOverlay(_labSelectionContainer);
				}
			};
			base.Controls.Add(_selectLabBtn);
			StaticSprite background2 = _spritesForLeaderboards[_leaderboardSelectionContainer.Selection];
			_selectLeaderboardBtn = new Chicken.UserControls.FancyButtons.Button(new ScalingGraphics(background2), null, new TextBlock(Strings.LdbrdsSelectBoard.ToUpperInvariant(), EFont.SFCartoonist18, Color.White, 125f, 1));
			_selectLeaderboardBtn.TopLeft = new Vector2(319f, 660f);
			_selectLeaderboardBtn.Click += delegate
			{
				OverlayScreen.OpenOverlay(_leaderboardSelectionContainer);
			};
			base.Controls.Add(_selectLeaderboardBtn);
		}

		private void CreateLoadingAnimation()
		{
			_loadingAnimation = new AnimatedSprite();
			ISpriteSheet spriteSheet = base.ScreenGroup.SpriteSheet;
			// Sprite-sheet animation built from the "HighScoreLoading" region. Update(0f) steps it
			// once with zero elapsed time before it is first drawn.
			AnimationSettings animationSettings = new AnimationSettings(2, 2, 4, 16f, 0f, Vector2.Zero, spriteSheet.GetRectangle("HighScoreLoading"));
			Animation animation = new Animation(spriteSheet.GetSprite("HighScoreLoading").CurrentTexture, animationSettings);
			AnimationState animationState = new AnimationState(animation);
			_loadingAnimation.LoadContent(animationState);
			_loadingAnimation.Position = new Vector2(240f, 300f);
			_loadingAnimation.Update(0f);
		}

		/// <summary>
		/// Public entry point for opening a given board, optionally with a lab. The retriever is
		/// assigned directly rather than through the CurrentScoreRetriever setter, so nothing is
		/// cleared or requested here. The list is loaded by OnShown when the screen appears.
		/// ldbType must be SurvivalGlobal or CotW, or the sprite lookup in
		/// UpdateButtonsForLeaderboardType throws.
		/// </summary>
		public void SelectLeaderboard(ELeaderboardType ldbType, ELaboratoryName labName = ELaboratoryName.None)
		{
			if (labName != ELaboratoryName.None)
			{
				_labSelectionContainer.ForceSelection(labName, false);
			}
			// Refreshed here as well because ForceSelection is called with false and the button
			// graphic is otherwise only updated in LabSelectionChanged.
			_selectLabBtn.Foreground.Graphics = _spritesForLabs[_labSelectionContainer.Selection];
			_leaderboardSelectionContainer.ForceSelection(ldbType, false);
			UpdateButtonsForLeaderboardType(ldbType);
			SetBoardName(ldbType);
			_currentScoresRetriever = RetrieverFromLeaderboardType(ldbType);
		}

		/// <summary>
		/// User picked a board in the overlay. Going through the property setter means a real
		/// change of retriever clears the list and requests new scores. Picking another board
		/// served by the same retriever changes only the buttons and title.
		/// </summary>
		private void LeaderboardSelectionChanged(object sender, SingleSelectionChangedEventArgs<ELeaderboardType> e)
		{
			UpdateButtonsForLeaderboardType(e.NewSelection);
			SetBoardName(e.NewSelection);
			CurrentScoreRetriever = RetrieverFromLeaderboardType(e.NewSelection);
		}

		/// <summary>
		/// Survival boards show and enable the lab button with the current lab's icon. Every other
		/// type hides the button with alpha 0 and disables its click through _labSelectionEnabled.
		/// The board button then always takes the sprite for ldbType.
		/// </summary>
		private void UpdateButtonsForLeaderboardType(ELeaderboardType ldbType)
		{
			switch (ldbType)
			{
			case ELeaderboardType.SurvivalFriends:
				_labSelectionEnabled = true;
				_selectLabBtn.Foreground.Graphics = _spritesForLabs[_labSelectionContainer.Selection];
				_selectLabBtn.Alpha = 1f;
				break;
			case ELeaderboardType.SurvivalGlobal:
				_labSelectionEnabled = true;
				_selectLabBtn.Foreground.Graphics = _spritesForLabs[_labSelectionContainer.Selection];
				_selectLabBtn.Alpha = 1f;
				break;
			case ELeaderboardType.TopScientists:
				_labSelectionEnabled = false;
				_selectLabBtn.Alpha = 0f;
				break;
			case ELeaderboardType.EotW:
				_labSelectionEnabled = false;
				_selectLabBtn.Alpha = 0f;
				break;
			case ELeaderboardType.CotW:
				_labSelectionEnabled = false;
				_selectLabBtn.Alpha = 0f;
				break;
			case ELeaderboardType.MultiplayerChallenge:
				_labSelectionEnabled = false;
				_selectLabBtn.Alpha = 0f;
				break;
			}
			_selectLeaderboardBtn.Foreground.Graphics = _spritesForLeaderboards[ldbType];
		}

		/// <summary>
		/// CotW maps to its own retriever. Every other type, including ones with no sprite or
		/// picker entry, falls back to the global survival retriever.
		/// </summary>
		private ILeaderboardsRetriever RetrieverFromLeaderboardType(ELeaderboardType ldbType)
		{
			switch (ldbType)
			{
			case ELeaderboardType.SurvivalGlobal:
				return _globalSurvivalScoresRetriever;
			case ELeaderboardType.CotW:
				return _cotwScoresRetriever;
			default:
				return _globalSurvivalScoresRetriever;
			}
		}

		/// <summary>
		/// A new lab changes the leaderboard id but not the retriever, so the list is wiped and
		/// re-requested here directly.
		/// </summary>
		private void LabSelectionChanged(object sender, SingleSelectionChangedEventArgs<ELaboratoryName> e)
		{
			Clear();
			RequestNewScores();
			_selectLabBtn.Foreground.Graphics = _spritesForLabs[e.NewSelection];
		}

		private void OnRetrieverChanged()
		{
			Clear();
			RequestNewScores();
		}

		/// <summary>
		/// Resets the list to an empty state: overscroll latches off, camera back at the origin,
		/// both slider limits at 0 and no pages. NewScoresArrived then treats the next page as the
		/// first and places it at ScoreEntriesStartPosition.
		/// </summary>
		private void Clear()
		{
			_wasAlreadyGreaterThanMax = (_wasAlreadyLessThanMin = false);
			_scoreEntriesCamera.Position = Vector3.Zero;
			_slider.Min = (_slider.Max = 0f);
			_scorePages.Clear();
		}

		private void RequestNewScores()
		{
			// Cancels every retriever first, so a reply still pending from another board or lab
			// cannot land in the freshly cleared list.
			CancelAllAsyncActions();
			// The id combines the lab and board selections. The request asks for 100 scores, the
			// same page size used by the paging calls.
			ELeaderboardId leaderboardId = ScoreRetriever.GetLeaderboardId(_labSelectionContainer.Selection, _leaderboardSelectionContainer.Selection);
			_currentScoresRetriever.GetScoresAsync(leaderboardId, 100);
		}

		private void CancelAllAsyncActions()
		{
			_retrievers.ForEach(delegate(ILeaderboardsRetriever r)
			{
				r.Cancel();
			});
		}

		/// <summary>
		/// Handles a page reported by the current retriever in Update. The empty-label is hidden
		/// first, so it stays visible only while the latest result is empty. Cancelled results are
		/// ignored.
		/// </summary>
		private void NewScoresArrived(ScoresRetrievedEventArgs newScores)
		{
			_noScoresLabel.Alpha = 0f;
			if (newScores.Canceled)
			{
				return;
			}
			if (newScores.Error != null)
			{
				try
				{
					// Rethrows the stored error so the catch list can map its type to one of two
					// error dialogs. C# takes the first matching catch, so a derived exception
					// type must stay above any base type it derives from. The final Exception
					// catch covers anything unlisted.
					throw newScores.Error;
				}
				catch (GlobalScoresRetrievalException)
				{
					ErrorMessages.ShowCCFServerConnectionErrorMsg();
				}
				catch (GlobalScoresDeserializationException)
				{
					ErrorMessages.ShowCCFServerConnectionErrorMsg();
				}
				catch (InvalidOperationException)
				{
					ErrorMessages.ShowXboxLIVEErrorMsg();
				}
				catch (NullGamerException)
				{
					ErrorMessages.ShowXboxLIVEErrorMsg();
				}
				catch (Chicken.Score.Initializers.XBLSignInInitializationException)
				{
					ErrorMessages.ShowXboxLIVEErrorMsg();
				}
				catch (Chicken.Score.Initializers.GuidInitializationException)
				{
					ErrorMessages.ShowCCFServerConnectionErrorMsg();
				}
				catch (Chicken.Score.Initializers.InitializationException)
				{
					ErrorMessages.ShowXboxLIVEErrorMsg();
				}
				catch (NetworkNotAvailableException)
				{
					ErrorMessages.ShowXboxLIVEErrorMsg();
				}
				catch (Exception)
				{
					ErrorMessages.ShowXboxLIVEErrorMsg();
				}
				return;
			}
			if (newScores.Scores.Count == 0)
			{
				_noScoresLabel.Alpha = 1f;
				return;
			}
			// Null means the page index is neither at or before the first stored page nor after
			// the last one, so the page is dropped without changing any state.
			Vector2? firstEntry = GetFirstEntryForPagePosition(newScores);
			if (!firstEntry.HasValue)
			{
				return;
			}
			// Recorded only for pages that are actually shown, so the relative next/previous calls
			// are used only when the edge page is the one that last arrived.
			_lastRequestedIndex = newScores.PageIndex;
			ScorePage scorePage = new ScorePage(newScores.PageIndex, newScores.CanGoToLowerIndex, newScores.CanGoToHigherIndex);
			// Entries are stacked downward from the start point, each placed its own height plus 2
			// px below the previous one. For 107 px entries starting at y = 0, the second starts
			// at 109 and the third at 218.
			foreach (IScore score in newScores.Scores)
			{
				Jalnonor.Games.Common.UserControls.IControl control = CreateScoreEntry(score);
				control.Position = firstEntry.Value;
				Vector2? currentEntry = firstEntry;
				Vector2 vector = new Vector2(0f, control.Size.Y + 2f);
				firstEntry = ((!currentEntry.HasValue) ? null : new Vector2?(currentEntry.GetValueOrDefault() + vector));
				scorePage.Entries.Add(control);
			}
			// A page with a lower index than the current first page goes to the front, keeping
			// _scorePages in ascending index order, top to bottom. Everything else is appended at
			// the end.
			if (_scorePages.Count > 0 && newScores.PageIndex < _scorePages[0].Index)
			{
				_scorePages.Insert(0, scorePage);
			}
			else
			{
				_scorePages.Add(scorePage);
			}
			UpdateSliderLimits();
			StartSliderOscillator();
		}

		private Jalnonor.Games.Common.UserControls.IControl CreateScoreEntry(IScore score)
		{
			// Assumes every score from the current retriever is a GlobalSurvivalScoreAdapter. Any
			// other IScore makes this cast throw.
			return new SurvivalGlobalScoreEntry((GlobalSurvivalScoreAdapter)score, base.ScreenGroup.SpriteSheet);
		}

		private void StartSliderOscillator()
		{
			_oscillator.Start();
		}

		/// <summary>
		/// Lets the camera travel a margin past the list ends. The margin is 1.5 times the
		/// oscillator's MaxAmplitude plus 33.333332. If MaxAmplitude were 20, it would be 63.33.
		/// Min is the first page's top minus the margin. Max is the larger of the last page's top
		/// and its bottom minus the viewport height 487 plus the margin. Max is kept at least 10
		/// above Min.
		/// </summary>
		private void UpdateSliderLimits()
		{
			if (_scorePages.Count != 0)
			{
				float num = _oscillator.MaxAmplitude * 1.5f;
				float num2 = num + 33.333332f;
				_slider.Min = _scorePages.First().YStart - num2;
				float num3 = Math.Max(_scorePages.FastLast().YStart, _scorePages.FastLast().YEnd - 487f + num2);
				_slider.Max = Math.Max(_slider.Min + 10f, num3);
			}
		}

		/// <summary>
		/// Chooses where a new page's first entry goes. The first page starts at (80, 0). A page at
		/// or before the current first page is stacked above it. For example, 100 entries of 107 px
		/// above a first page starting at y = 0 start at 0 − 109×100 = −10900. A page after the
		/// last one starts 2 px below its bottom.
		/// </summary>
		private Vector2? GetFirstEntryForPagePosition(ScoresRetrievedEventArgs args)
		{
			if (_scorePages.Count == 0)
			{
				return ScoreEntriesStartPosition;
			}
			IScore score = args.Scores.First();
			float pageSecondDelta = GetEntrySize(score);
			if (args.PageIndex <= _scorePages.First().Index)
			{
				return new Vector2(ScoreEntriesStartPosition.X, _scorePages.First().YStart - (pageSecondDelta + 2f) * (float)args.Scores.Count);
			}
			ScorePage scorePage = _scorePages.Last();
			if (args.PageIndex > scorePage.Index)
			{
				return new Vector2(ScoreEntriesStartPosition.X, scorePage.YEnd + 2f);
			}
			return null;
		}

		private static float GetEntrySize(IScore firstScore)
		{
			// Both branches yield the global survival entry height, so every page is stacked using
			// that height.
			float result = SurvivalGlobalScoreEntry.EntrySize.Y;
			if (firstScore is GlobalSurvivalScoreAdapter)
			{
				result = SurvivalGlobalScoreEntry.EntrySize.Y;
			}
			return result;
		}

		/// <summary>
		/// Moves the list camera to the slider's new target and handles paging. Scrolling above Min
		/// asks for the previous page, and scrolling past Max plus 1.5 times the oscillator
		/// amplitude asks for the next page. Requests are sent only when the retriever is idle, and
		/// the latches limit each overscroll to one request. The movement direction then decides
		/// which edge page may be discarded.
		/// </summary>
		private void SliderSlid(object sender, TargetPositionChangedArgs<Vector2> e)
		{
			if (_scorePages.Count != 0)
			{
				_scoreEntriesCamera.Position = e.NewPosition.ToVector3();
				bool flag = !_currentScoresRetriever.IsBusy;
				if (_scoreEntriesCamera.Position.Y < _slider.Min)
				{
					if (flag && !_wasAlreadyLessThanMin)
					{
						TryGetPreviousPage();
						_wasAlreadyLessThanMin = true;
					}
				}
				else
				{
					_wasAlreadyLessThanMin = false;
				}
				if (_scoreEntriesCamera.Position.Y > _slider.Max + _oscillator.MaxAmplitude * 1.5f)
				{
					if (flag && !_wasAlreadyGreaterThanMax)
					{
						TryGetNextPage();
						_wasAlreadyGreaterThanMax = true;
					}
				}
				else
				{
					_wasAlreadyGreaterThanMax = false;
				}
				// A positive delta means the camera moved down, so the top page may have left the
				// view. Any other delta, zero included, tests the bottom page.
				float num = e.NewPosition.Y - e.OldPosition.Y;
				if (num > 0f)
				{
					TryRemoveFirstPage();
				}
				else
				{
					TryRemoveLastPage();
				}
			}
		}

		/// <summary>
		/// Does nothing once the last page reports no higher index. If that page is the one that
		/// last arrived, the retriever's relative next-page call continues from it. Otherwise an
		/// absolute request for index + 1 is made with the current lab and board.
		/// </summary>
		private void TryGetNextPage()
		{
			ScorePage scorePage = _scorePages[_scorePages.Count - 1];
			if (scorePage.CanGoToHigherIndex)
			{
				if (scorePage.Index == _lastRequestedIndex)
				{
					_currentScoresRetriever.GetNextScoresPageAsync();
					return;
				}
				ELeaderboardId leaderboardId = ScoreRetriever.GetLeaderboardId(_labSelectionContainer.Selection, _leaderboardSelectionContainer.Selection);
				_currentScoresRetriever.GetScoresAsync(leaderboardId, 100, scorePage.Index + 1);
			}
		}

		/// <summary>
		/// Mirror of TryGetNextPage for the top of the list, asking for the first page's index − 1.
		/// </summary>
		private void TryGetPreviousPage()
		{
			ScorePage scorePage = _scorePages[0];
			if (scorePage.CanGoToLowerIndex)
			{
				if (scorePage.Index == _lastRequestedIndex)
				{
					_currentScoresRetriever.GetPreviousScoresPageAsync();
					return;
				}
				ELeaderboardId leaderboardId = ScoreRetriever.GetLeaderboardId(_labSelectionContainer.Selection, _leaderboardSelectionContainer.Selection);
				_currentScoresRetriever.GetScoresAsync(leaderboardId, 100, scorePage.Index - 1);
			}
		}

		/// <summary>
		/// Drops the bottom page once it is no longer near the view. At least one page always
		/// remains, so YStart and YEnd stay readable. The slider limits are then recomputed from
		/// the remaining pages.
		/// </summary>
		private void TryRemoveLastPage()
		{
			if (_scorePages.Count >= 2 && !_scorePages[_scorePages.Count - 1].IsInViewOrClose(_scoreEntriesCamera, ScoresViewport))
			{
				_scorePages.RemoveAt(_scorePages.Count - 1);
				_slider.Max = _scorePages[_scorePages.Count - 1].YEnd - 487f - 303f;
				UpdateSliderLimits();
			}
		}

		/// <summary>
		/// Drops the top page once it is no longer near the view, keeping at least one page, then
		/// recomputes the slider limits from the new first page.
		/// </summary>
		private void TryRemoveFirstPage()
		{
			if (_scorePages.Count >= 2 && !_scorePages[0].IsInViewOrClose(_scoreEntriesCamera, ScoresViewport))
			{
				_scorePages.RemoveAt(0);
				_slider.Min = _scorePages[0].YStart - 10f;
				UpdateSliderLimits();
			}
		}

		/// <summary>
		/// The current retriever's new-scores check runs after every retriever's Update and before
		/// any FrameEnded. Keep that order when moving these calls. The oscillator's value then
		/// offsets the slider while it runs, and the offset returns to zero on the frame the
		/// oscillation stops.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
			_composedCamera.Update(gameTime);
			_slider.Update(gameTime);
			foreach (ILeaderboardsRetriever retriever in _retrievers)
			{
				retriever.Update(gameTime);
			}
			if (_currentScoresRetriever.IsBusy)
			{
				_loadingAnimation.Update(gameTime);
			}
			if (_currentScoresRetriever.HaveNewScoresThisFrame)
			{
				NewScoresArrived(_currentScoresRetriever.NewlyRetrievedScores);
			}
			foreach (ILeaderboardsRetriever retriever2 in _retrievers)
			{
				retriever2.FrameEnded(gameTime);
			}
			_oscillator.Update(gameTime);
			if (_oscillator.IsOscillating)
			{
				_slider.Offset = new Vector2(0f, _oscillator.Value);
			}
			if (_oscillator.WasOscillating && !_oscillator.IsOscillating)
			{
				_slider.Offset = Vector2.Zero;
			}
		}

		/// <summary>
		/// Scrolling is frozen while a request is in flight, so the camera cannot move past a limit
		/// and queue another page during a load.
		/// </summary>
		public override void HandleInput(InputState input)
		{
			base.HandleInput(input);
			if (!_currentScoresRetriever.IsBusy)
			{
				_slider.HandleInput(input);
			}
		}

		/// <summary>
		/// The score list is drawn through the composed camera into the clipped ScoresViewport.
		/// Only pages and entries within the camera's view, with a margin of 5, are drawn. The
		/// original viewport is restored afterwards, so the loading animation is drawn full-screen
		/// with the pop-up's slidingCamera.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			base.Draw(gameTime);
			GraphicsDevice graphicsDevice = GameComponents.Instance.GraphicsDevice;
			Viewport viewport = graphicsDevice.Viewport;
			graphicsDevice.Viewport = ScoresViewport;
			Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, _composedCamera);
			foreach (ScorePage scorePage in _scorePages)
			{
				if (scorePage.IsInViewport(_scoreEntriesCamera, ScoresViewport, 5))
				{
					foreach (Jalnonor.Games.Common.UserControls.IControl entry in scorePage.Entries)
					{
						if (entry.IsInViewport(_scoreEntriesCamera, ScoresViewport, 5))
						{
							entry.Draw(gameTime);
						}
					}
				}
			}
			Renderer.EndBatch();
			graphicsDevice.Viewport = viewport;
			if (_currentScoresRetriever.IsBusy)
			{
				Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, slidingCamera);
				_loadingAnimation.Draw(gameTime);
				Renderer.EndBatch();
			}
		}

		/// <summary>
		/// Each showing starts from an empty list and requests the first page for the current
		/// selections and retriever.
		/// </summary>
		public override void OnShown()
		{
			base.OnShown();
			Clear();
			RequestNewScores();
		}

		/// <summary>
		/// Cancels pending requests, so no retriever keeps working or reports results after the
		/// screen goes away.
		/// </summary>
		public override void OnRemoving()
		{
			base.OnRemoving();
			CancelAllAsyncActions();
		}

		/// <summary>
		/// Score row for a friends board. It shows rank and display name, score, checkpoints and
		/// play time. The row is tinted MarkerColor when the display name matches, ignoring case,
		/// the gamertag of the gamer signed in at PlayerIndex.One.
		/// </summary>
		private class SurvivalFriendsScoreEntry : Chicken.UserControls.PanelBase
		{
			private static readonly Vector2 _checkpointOffset = new Vector2(34f, 78f);

			private static readonly Vector2 _timeOffset = new Vector2(134f, 78f);

			private static readonly Vector2 _nameOffset = new Vector2(34f, 11f);

			private static readonly Vector2 _scoreOffset = new Vector2(34f, 35f);

			private static readonly Vector2 _totalSize = new Vector2(321f, 107f);

			private SpriteFont _nameFont;

			private SpriteFont _scoreFont;

			private SpriteFont _miscFont;

			private Chicken.UserControls.Label _timeLabel;

			private Chicken.UserControls.Label _checkpointLabel;

			private Vector2 _namePos;

			private Vector2 _scorePos;

			private string _nameString;

			private string _scoreString;

			private StaticSprite _background;

			private Color _drawColor;

			/// <summary>
			/// Moving the row moves every part by its fixed offset from the row's top-left. This is
			/// how NewScoresArrived lays rows out.
			/// </summary>
			public override Vector2 Position
			{
				get
				{
					return base.Position;
				}
				set
				{
					base.Position = value;
					_background.Position = value;
					_namePos = value + _nameOffset;
					_scorePos = value + _scoreOffset;
					_timeLabel.Position = value + _timeOffset;
					_checkpointLabel.Position = value + _checkpointOffset;
				}
			}

			public override Vector2 Size
			{
				get
				{
					return _totalSize;
				}
			}

			public static Vector2 EntrySize
			{
				get
				{
					return _totalSize;
				}
			}

			public SurvivalFriendsScoreEntry(ISurvivalScore score, ISpriteSheet sheet)
			{
				_background = sheet.GetSprite("LeaderboardsRectangle");
				AddControl(_background);
				GameComponents components = GameComponents.Instance;
				_nameFont = components.Fonts[EFont.Cartonsix19];
				_scoreFont = components.Fonts[EFont.Cartonsix19];
				_miscFont = components.Fonts[EFont.CartonSix];
				_nameString = score.Rank + ". " + score.DisplayName;
				_scoreString = Strings.Score + " " + score.ScoreValue.ToString();
				// Reads the first signed-in gamer, so a gamer must be signed in at PlayerIndex.One
				// when this row is built.
				string gamertag = Gamer.SignedInGamers[PlayerIndex.One].Gamertag;
				_drawColor = (score.DisplayName.Equals(gamertag, StringComparison.OrdinalIgnoreCase) ? MarkerColor : Color.White);
				_background.Color = _drawColor;
				_checkpointLabel = new Chicken.UserControls.Label(_miscFont, 300f);
				StaticSprite checkpointIcon = sheet.GetSprite("LeaderboardsIconCheckpoints");
				checkpointIcon.Scale = new Vector2(25f) / checkpointIcon.UnscaledSize;
				_checkpointLabel.Icon = checkpointIcon;
				_checkpointLabel.Text = score.Checkpoints.ToString();
				AddControl(_checkpointLabel);
				_timeLabel = new Chicken.UserControls.Label(_miscFont, 300f);
				StaticSprite timeIcon = sheet.GetSprite("LeaderboardsIconTime");
				timeIcon.Scale = new Vector2(25f) / timeIcon.UnscaledSize;
				_timeLabel.Icon = timeIcon;
				_timeLabel.Text = MiscExtensions.SecondsToHoursMinsSeconds(score.Seconds);
				AddControl(_timeLabel);
			}

			public override void Draw(GameTime time)
			{
				base.Draw(time);
				Renderer.DefaultSpriteBatch.DrawString(_nameFont, _nameString, _namePos, Color.White);
				Renderer.DefaultSpriteBatch.DrawString(_scoreFont, _scoreString, _scorePos, Color.White);
			}
		}

		/// <summary>
		/// Score row for the global survival board. Unlike the friends row, the name text holds
		/// only the rank, and the score is drawn on the same line right after it. The row is tinted
		/// MarkerColor when the score's display name equals the local user id's GUID string,
		/// ignoring case.
		/// </summary>
		private class SurvivalGlobalScoreEntry : Chicken.UserControls.PanelBase
		{
			private static readonly Vector2 _checkpointOffset = new Vector2(34f, 68f);

			private static readonly Vector2 _timeOffset = new Vector2(134f, 68f);

			private static readonly Vector2 _nameOffset = new Vector2(34f, 11f);

			private static readonly Vector2 _scoreOffset = new Vector2(5f, 0f);

			private static readonly Vector2 _totalSize = new Vector2(321f, 107f);

			private SpriteFont _nameFont;

			private SpriteFont _scoreFont;

			private SpriteFont _miscFont;

			private Chicken.UserControls.Label _timeLabel;

			private Chicken.UserControls.Label _checkpointLabel;

			private Vector2 _namePos;

			private Vector2 _scorePos;

			private string _nameString;

			private string _scoreString;

			private StaticSprite _background;

			private Color _drawColor;

			public override Vector2 Position
			{
				get
				{
					return base.Position;
				}
				set
				{
					base.Position = value;
					_background.Position = value;
					_namePos = value + _nameOffset;
					// The score starts 5 px right of the measured rank text. If "12. " measured 40
					// px at name x = 114, the score would be drawn at x = 159 on the same y.
					_scorePos = new Vector2(_namePos.X + _nameFont.MeasureString(_nameString).X + _scoreOffset.X, _namePos.Y + _scoreOffset.Y);
					_timeLabel.Position = value + _timeOffset;
					_checkpointLabel.Position = value + _checkpointOffset;
				}
			}

			public override Vector2 Size
			{
				get
				{
					return _totalSize;
				}
			}

			public static Vector2 EntrySize
			{
				get
				{
					return _totalSize;
				}
			}

			public SurvivalGlobalScoreEntry(GlobalSurvivalScoreAdapter score, ISpriteSheet sheet)
			{
				_background = sheet.GetSprite("LeaderboardsRectangle");
				AddControl(_background);
				GameComponents components = GameComponents.Instance;
				_nameFont = components.Fonts[EFont.Cartonsix19];
				_scoreFont = components.Fonts[EFont.Cartonsix19];
				_miscFont = components.Fonts[EFont.CartonSix];
				_nameString = score.Rank + ". ";
				_scoreString = Strings.Score + " " + score.ScoreValue.ToString();
				ChickenGuid userId = GameComponents.Instance.UserTemplate.UserId;
				_drawColor = (score.DisplayName.Equals(userId.Guid.ToString(), StringComparison.OrdinalIgnoreCase) ? MarkerColor : Color.White);
				_background.Color = _drawColor;
				_checkpointLabel = new Chicken.UserControls.Label(_miscFont, 300f);
				StaticSprite checkpointIcon = sheet.GetSprite("LeaderboardsIconCheckpoints");
				checkpointIcon.Scale = new Vector2(25f) / checkpointIcon.UnscaledSize;
				_checkpointLabel.Icon = checkpointIcon;
				_checkpointLabel.Text = score.Checkpoints.ToString();
				AddControl(_checkpointLabel);
				_timeLabel = new Chicken.UserControls.Label(_miscFont, 300f);
				StaticSprite timeIcon = sheet.GetSprite("LeaderboardsIconTime");
				timeIcon.Scale = new Vector2(25f) / timeIcon.UnscaledSize;
				_timeLabel.Icon = timeIcon;
				_timeLabel.Text = MiscExtensions.SecondsToHoursMinsSeconds(score.Seconds);
				AddControl(_timeLabel);
			}

			public override void Draw(GameTime time)
			{
				base.Draw(time);
				Renderer.DefaultSpriteBatch.DrawString(_nameFont, _nameString, _namePos, Color.White);
				Renderer.DefaultSpriteBatch.DrawString(_scoreFont, _scoreString, _scorePos, Color.White);
			}
		}

		/// <summary>
		/// A group of score rows from one retriever page, plus that page's paging flags. Its
		/// vertical bounds come from its first and last rows, so Entries must not be empty before
		/// any bound is read. NewScoresArrived only builds pages with at least one score.
		/// </summary>
		private class ScorePage : Jalnonor.Games.Common.UserControls.IAm2D, IHavePosition
		{
			private Vector2 _size;

			public List<Jalnonor.Games.Common.UserControls.IControl> Entries = new List<Jalnonor.Games.Common.UserControls.IControl>();

			public int Index { get; private set; }

			public bool CanGoToLowerIndex { get; private set; }

			public bool CanGoToHigherIndex { get; private set; }

			public float YStart
			{
				get
				{
					return Entries[0].Position.Y;
				}
			}

			public float YEnd
			{
				get
				{
					Jalnonor.Games.Common.UserControls.IControl lastEntry = Entries[Entries.Count - 1];
					return lastEntry.Position.Y + lastEntry.Size.Y;
				}
			}

			/// <summary>
			/// Computed on first read and cached. A zero result is not cached and is computed again
			/// on the next read.
			/// </summary>
			Vector2 Jalnonor.Games.Common.UserControls.IAm2D.Size
			{
				get
				{
					if (_size == Vector2.Zero)
					{
						_size = ComputeSize();
					}
					return _size;
				}
			}

			public Vector2 Position
			{
				get
				{
					return Entries[0].Position;
				}
				// Ignores writes; the page's position always follows its first entry.
				set
				{
				}
			}

			public ScorePage(int index, bool canGoToLowerIndex, bool canGoToHigherIndex)
			{
				Index = index;
				CanGoToLowerIndex = canGoToLowerIndex;
				CanGoToHigherIndex = canGoToHigherIndex;
			}

			private Vector2 ComputeSize()
			{
				Jalnonor.Games.Common.UserControls.IControl lastEntry = Entries[Entries.Count - 1];
				return lastEntry.Position + lastEntry.Size - Entries[0].Position;
			}

			/// <summary>
			/// Widens the viewport by 200 px above and below around the camera. With the camera at
			/// y = 0 the band runs from −30 to 857. The page counts as near if IsBetween holds for
			/// either band edge within the page's span, or if the band encloses the whole page.
			/// </summary>
			public bool IsInViewOrClose(Camera cam, Viewport viewport)
			{
				float top = cam.Position.Y + viewport.Y - 200f;
				float bottom = top + viewport.Height + 400f;
				return MiscExtensions.IsBetween(top, YStart, YEnd) || MiscExtensions.IsBetween(bottom, YStart, YEnd) || (top < YStart && bottom > YEnd);
			}
		}
	}
}
