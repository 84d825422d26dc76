/*
 * Builds one laboratory's page: a tinted background, the lab title with its icon, a heading, a
 * survival button, and an experiment list that can be shown as a list or as a grid. Both views
 * share one ExperimentFactoriesModel, whose View property picks the active view. Page-level
 * drawing, updating, input handling and the slider all act on that active view. CreateControls
 * must run before any other member is used. Inside it, the views are built before the slider,
 * because the slider's range reads the active view's height and the slider is then handed to both
 * views.
 */
using System;
using Chicken.UserControls;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Jalnonor.Games.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Chicken.Extensions;
using S = Chicken.UserControls.FancyButtons;
using Jalnonor.Games.Common.UserControls;

namespace Chicken.Screens
{
	class CampaignPage : UserControls.ControlsContainer
	{
		private Textures.ISpriteSheet _sheet;
		private Experiments.Laboratory _lab;
		/// <summary>
		/// Screen rectangle that shows the experiment view: it starts 270 px down and is 380 px
		/// tall, so it ends at 650 within the 800 px page.
		/// </summary>
		const int ViewportX = 0;
		const int ViewportY = 270;
		const int ViewportWidth = 480;
		const int ViewportHeight = 380;
		/// <summary>
		/// Drives a temporary vertical offset on the slider after StartWobble; Update reads it
		/// every frame.
		/// </summary>
		private Chicken.Utils.DampedOscillator _oscillator;
		/// <summary>
		/// Gray when the lab is locked and white otherwise; it tints the background and the lab
		/// icon.
		/// </summary>
		private Color _lockedTintColor;
		private ExperimentFactoriesModel _model;
		private ExperimentFactoriesListView _listView;
		private ExperimentFactoriesGridView _gridView;
		private UserControls.SomethingSlider _slider;
		private Jalnonor.Games.Common.Rendering.Camera _camera;
		/// <summary>
		/// Backs the overridden Position. The base constructor assigns Position through the
		/// override while Controls is still empty, so at that point only this field is set.
		/// </summary>
		private Vector2 _position;
		private Viewport _expViewport;

		private GameComponents _components = GameComponents.Instance;

		public Experiments.Laboratory Lab { get { return _lab; } }

		public ExperimentFactoriesModel Model
		{
			get { return _model; }
			set { _model = value; }
		}

		internal SomethingSlider Slider
		{
			get { return _slider; }
			set { _slider = value; }
		}

		public CampaignPage()
			: base(Vector2.Zero, new Vector2(480, 800))
		{
		}

		public void CreateControls(Textures.ISpriteSheet sheet, Experiments.Laboratory lab, Camera cam, bool isGridView)
		{
			_sheet = sheet;
			_lab = lab;
			_camera = cam;
			// Must be set before CreateBackground and CreateLabTitle, which read it.
			_lockedTintColor = _lab.Locked ? Color.Gray : Color.White;
			_expViewport = new Viewport(ViewportX, ViewportY, ViewportWidth, ViewportHeight);

			CreateBackground();
			CreateLabTitle();
			// Lab id 0 uses the tutorial heading key; every other lab shows the "Experiments"
			// string.
			string name = (int)_lab.Id == 0 ? "tutorialTitle" : "Experiments";
			CreateExperimentsLabel(name);
			CreateExperimentFactories(isGridView);

			//Don't allow Endless mod in the 'tutorial' and trial lab
			if (((int)_lab.Id) != 0 && _lab.Id != ELaboratoryName.Trial)
			{
				if (_lab.IsEndlessUnlocked)
				{
					// The survival factory is fetched once, when the page is built, and captured
					// by the click closure.
					var factory = _lab.GetEndlessExperimentFactory();
					CreateEndlessButton(Color.White, () =>
					{
						SurvivalStartScreen.Show(factory);
					});
				}
				else //Show lock
				{
					CreateEndlessButton(Color.Gray, () =>
						MessageBoxScreen.Show(Strings.UnlockSurvivalMode, "", "LockIcon", "BtnOkay", null, Strings.Ok.ToUpper()));

					// The glow is added only in the locked branch and sits at a fixed spot near
					// the survival button.
					var lockGlow = _components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("LockIconGlow");
					lockGlow.SpriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally;
					lockGlow.Color = Color.White;
					lockGlow.Position = new Vector2(354, 37);
					lockGlow.Scale = new Vector2(0.85f);
					AddControl(lockGlow);
				}
			}

			// The Transition1D goes from 20 to 0 over 0.7 seconds. The oscillator stays idle until
			// StartWobble calls Start.
			_oscillator = new Chicken.Utils.DampedOscillator(new Transition1D(20, 0, TimeSpan.FromSeconds(0.7)), TimeSpan.FromSeconds(0.35));
			CreateSlider();
		}

		private void CreateSlider()
		{
			var touchable = new Vector2(_expViewport.X, _expViewport.Y);
			// The touch area is 480 wide and as tall as the view's height plus the viewport's
			// height. With a 1000 px view that is 1380.
			var size = new Vector2(480, _model.View.Size.Y + _expViewport.Height);
			var pos = touchable;
			var trigger = new UserControls.TouchSensor(
			   size, _camera, ChickenGestureType.HorizontalDrag, ChickenGestureType.VerticalDrag)
			{
				Position = pos,
			};
			_slider = new UserControls.SomethingSlider(Vector2.Zero, UserControls.Orientation.Vertical, trigger, UserControls.TargetType.Camera);
			_slider.Min = 0;
			// The scroll range is the part of the view that does not fit. A 1000 px view gives Max
			// 620. A 300 px view gives 0, which disables scrolling.
			_slider.Max = Math.Max(_model.View.Size.Y - _expViewport.Height, 0);
			_slider.Size = size;
			_slider.TargetPositionChanged += _slider_TargetPositionChanged;
			AddControl(_slider);


			// Both views keep the same slider, so switching views later needs no rewiring.
			_listView.Slider = _slider;
			_gridView.Slider = _slider;
		}

		private void CreateExperimentFactories(bool isGridView)
		{
			_model = new ExperimentFactoriesModel(_lab);

			_listView = new ExperimentFactoriesListView(_model, _components.AlwaysLoadedScreensGroup.SpriteSheet, _camera);
			_listView.CreateControls(_expViewport);

			_gridView = new ExperimentFactoriesGridView(_model, _components.AlwaysLoadedScreensGroup.SpriteSheet, _camera);
			_gridView.CreateControls(_expViewport);

			// SetView runs here before the slider exists. Its null check skips the slider setup
			// this first time, and CreateSlider then computes the range itself.
			SetView(isGridView);
		}

		private void CreateExperimentsLabel(string name)
		{
			string parsed = Strings.ResourceManager.GetString(name, Strings.Culture);
			var lb = new UserControls.Label(_components.Fonts[EFont.CartonSixReallyLarge], 460)
			{
				Text = parsed,
				Position = new Vector2(45, 235),
				Alpha = 1,
				Color = Color.Black,
			};

			AddControl(lb);
		}

		void CreateEndlessButton(Color polaroidColor, Action onClick)
		{
			var spr = _sheet.GetSprite("polaroidnotext");
			spr.Color = polaroidColor;
			var fnt = _components.Fonts[EFont.CartonSix40];
            // The label is rotated by −20 degrees and kept to one line.
            var txt = new TextBlock(Strings.Survival.ToUpperInvariant(), fnt, Color.Black, 120) { MaxLines = 1, Rotation = MathHelper.ToRadians(-20) };
			var orgAllTouch = new Vector2(30, -82);
			var sprB = new S.ScalingGraphics(spr) { StartScale = 0.1f };
			_btnSurvival = new S.Button(sprB, null, txt, new Vector2(orgAllTouch.X, orgAllTouch.Y)) { StartScale = 0.1f, HoverScale = 0.2f };
			// The left edge is 480 − sprite width + 16. The button's right edge therefore ends 16
			// px past the 480 px page width: a 150 px sprite gives x = 346.
			_btnSurvival.TopLeft = new Vector2(480 - spr.Size.X + 16, 0);
			_btnSurvival.Camera = _camera;
			_btnSurvival.Click += (_) => onClick();
			AddControl(_btnSurvival);
		}

		private S.Button _btnSurvival;

		private void CreateLabTitle()
		{
			var lbName = _lab.Id.ToString();
			var fnt = _components.Fonts[EFont.LabTitle];
			// The resource key is the lab id's enum name followed by "Title".
			var txt = new TextBlock(Strings.ResourceManager.GetString(_lab.Id.ToString() + "Title", Strings.Culture), fnt, new Color(23, 23, 23), 210);
			txt.ScaleToFit();
			txt.Position = new Vector2(130, 155);
			// The text origin is at half its height, so Position.Y is the text's vertical centre.
			// The icon uses the same origin and Y, and sits 10 px to the left, so their centres
			// line up.
			txt.Origin = new Vector2(0, txt.Size.Y / 2);
			var stIconBig = _components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite(lbName + "Icon");
			stIconBig.Origin = new Vector2(0, stIconBig.Size.Y / 2);
			stIconBig.Position = new Vector2
			{
				X = txt.Position.X - stIconBig.Size.X - 10,
				Y = txt.Position.Y
			};
			stIconBig.Color = _lockedTintColor;
			var stLines = _sheet.GetSprite("title_lines");
			stLines.Position = new Vector2(120, 170);
			AddControl(stIconBig);
			AddControl(stLines);
			AddControl(txt);

		}

		private void CreateBackground()
		{
			var spr = _sheet.GetSprite("GenericBackground");
			spr.Position = Vector2.Zero;
			spr.Color = _lockedTintColor;
			AddControl(spr);
		}

		/// <summary>
		/// The view is assigned first so that the slider range is recomputed from the new view's
		/// height. The slider target and the view's position then both go back to the top.
		/// </summary>
		public void SetView(bool isGridView)
		{
			if (isGridView)
				_model.View = _gridView;
			else
				_model.View = _listView;

			if (_slider != null)
			{
				_slider.Min = 0;
				_slider.Max = Math.Max(_model.View.Size.Y - _expViewport.Height, 0);
				_slider.ResetTarget(Vector2.Zero);
			}
			_model.View.ResetPosition();
		}

		//Control overrides
		public override Vector2 Position
		{
			get
			{
				return _position;
			}
			set
			{
				// Children and the active view move by the change in position. A move from (0, 0)
				// to (0, −800) shifts each of them up by 800.
				var offset = value - _position;
				_position = value;
				if (this.Controls.Length > 0)
				{
					foreach (IControl ctrl in Controls)
						((IHavePosition)ctrl).Position += offset;
					_model.View.Position += offset;
				}
			}
		}

		void _slider_TargetPositionChanged(object sender, TargetPositionChangedArgs<Vector2> e)
		{
			// The view moves opposite to the slider target. A target moving from 0 to 100 shifts
			// the view up by 100 px.
			_model.View.Position += e.OldPosition - e.NewPosition;
		}

		public override void Draw(GameTime time)
		{
			base.Draw(time);

			//We have to end the batch since we will change the viewport
			Renderer.EndBatch();
			var device = GameComponents.Instance.GraphicsDevice;
			var originalViewport = device.Viewport;

			// The clip rectangle follows the render camera: x = −camera X and y = 270 − camera Y.
			// A camera at (0, −800) gives y = 1070 before ClipToScreen.
			_expViewport = new Viewport((int)(-Renderer.Camera.Position.X), (int)(ViewportY - Renderer.Camera.Position.Y), ViewportWidth, ViewportHeight);
			_expViewport = _expViewport.ClipToScreen();

			device.Viewport = _expViewport;
			Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, _camera);
			_model.View.Draw(time);
			Renderer.EndBatch();
			// Restores the full viewport and reopens the batch, so later drawing continues in an
			// open batch as before this call.
			device.Viewport = originalViewport;
			Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, _camera);
		}

		public override void Update(GameTime time)
		{
			base.Update(time);
			_model.View.Update(time);

			_oscillator.Update(time);
			// While oscillating, the slider is shifted vertically by the oscillator's current
			// value.
			if (_oscillator.IsOscillating)
			{
				_slider.Offset = new Vector2(0, _oscillator.Value);
			}
			// On the first frame after oscillation ends, the offset is cleared to zero so no
			// leftover value stays.
			if (_oscillator.WasOscillating && !_oscillator.IsOscillating)
			{
				_slider.Offset = Vector2.Zero;
			}
		}

		public override void HandleInput(Jalnonor.Games.Common.Input.InputState input)
		{
			base.HandleInput(input);
			_model.View.HandleInput(input);
		}

		public override float Alpha
		{
			get
			{
				return base.Alpha;
			}
			set
			{
				base.Alpha = value;
				// The views are not children, so base.Alpha does not reach them; both are set, not
				// only the active one.
				_listView.Alpha = value;
				_gridView.Alpha = value;
			}
		}

		internal void StartWobble()
		{
			_oscillator.Start(1, 0);
		}

		public void Reset()
		{
			// Only the grid view is reset here.
			_gridView.Reset();
		}
	}
}
