/*
 * A pop-up keypad screen where the player types, randomizes or confirms a numeric seed of up to
 * five digits. LoadContent builds the background sprite, a 3x3 digit grid plus a zero button, a
 * right-aligned text display and backspace, OK and random buttons, each wired to a method that
 * changes the Seed property. The Seed setter keeps _seedDisplay in step with _seed, and the digit
 * limit is checked on that display text. Subscribers to the static SeedChosen event get the seed
 * on OK, or null when the back button dismisses the screen.
 */
using System;
using Chicken.UserControls;
using Chicken.UserControls.FancyButtons;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Screens
{
	internal class SeedScreen : SlidingPopUpScreen
	{
		private int Seed
		{
			get { return _seed; }
			set
			{
				_seed = value;
				// Zero shows as empty text, so leading zeros never appear: typing 0 then 5 leaves
				// Seed at 5 and the display at "5".
				var text = _seed > 0 ? _seed.ToString() : "";
				_seedDisplay.SetNewTextAndWidth(text, SeedDisplayWidth);
				// Putting the origin at the text's unscaled width pins its right edge to
				// TextPosRight, so new digits grow leftward.
				_seedDisplay.Origin = new Vector2(_seedDisplay.UnscaledSize.X, 0); //align to the right
			}
		}

		public SeedScreen(Screens.Base.ScreenGroupBase group)
			: base(group, needsContentLoaded: true)
		{
			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);

			DontTombstoneMeBro = true;
			IsPopup = true;
			FadeToBlackTarget = 0.75f;
		}

		public override void LoadContent()
		{
			base.LoadContent();
			CreateNumpad();
			CreateNumbersGrid();
			CreateSeedDisplay();
			CreateBackspaceBtn();
			CreateOkBtn();
			CreateRandomBtn();
		}

		private void CreateNumpad()
		{
			var background = SpriteSheet.GetSprite("keypad_background");
			background.Position = BackgroundPos;
			Controls.Add(background);
		}

		private void CreateOkBtn()
		{
			var graphics = new ScalingGraphics(SpriteSheet.GetSprite("keypad_ok_button"), null, 0.1f);
			var btn = new Button(graphics, null, null, new Vector2(), 0.1f, 0.2f, GridBtnSensor());
			// Adding half the button size turns the top-left offset into the button's center
			// position.
			btn.Position = BackgroundPos + BtnOkayOffset + btn.Size / 2f;
			btn.Click += b => Ok();
			Controls.Add(btn);
		}

		private void CreateRandomBtn()
		{
			var graphics = new ScalingGraphics(SpriteSheet.GetSprite("keypad_random_button"), null, 0.1f);
			var btn = new Button(graphics, null, null, new Vector2(), 0.1f, 0.2f, GridBtnSensor());
			btn.Position = BackgroundPos + BtnRandomOffset + btn.Size / 2f;
			btn.Click += b => Rand();
			Controls.Add(btn);
		}

		private void CreateBackspaceBtn()
		{
			var graphics = new ScalingGraphics(SpriteSheet.GetSprite("keypad_backspace_button"), null, 0.1f);
			var btn = new Button(graphics, null, null, new Vector2(), 0.1f, 0.2f, null);
			btn.Position = BackgroundPos + BackspaceOffset + btn.Size / 2f;
			btn.Click += b => Backspace();
			Controls.Add(btn);
		}

		private void CreateSeedDisplay()
		{
			_seedDisplay = new TextBlock("", EFont.CartonSix54, new Color(103, 220, 71), SeedDisplayWidth);
			_seedDisplay.Position = TextPosRight;
			Controls.Add(_seedDisplay);
		}

		private void CreateNumbersGrid()
		{
			var components = GameComponents.Instance;
			var font = components.Fonts[EFont.LabTitle];

			for (int row = 0; row < 3; ++row)
			{
				for (int col = 0; col < 3; ++col)
				{
					// row * 3 + col + 1 gives 1–3 on row 0, 4–6 on row 1 and 7–9 on row 2; zero is
					// added below in the middle of a fourth row.
					CreateGridButton(row, col, row * 3 + col + 1, font);
				}
			}

			CreateGridButton(3, 1, 0, font);
		}

		private void CreateGridButton(int row, int col, int number, SpriteFont font)
		{
			var text = new DrawableText(font, number + "", GridBtnWidth)
			{
				Color = new Color(0, 111, 125),
			};

			var btn = new Button(new ScalingGraphics(text, null, 0.1f), null, null, new Vector2(), 0.1f, 0.2f, GridBtnSensor());
			btn.Position = GridBtnPosition(row, col);
			btn.Click += b => AddDigit(number);
			Controls.Add(btn);
		}

		private static Vector2 GridBtnPosition(int row, int col)
		{
			// The 47.5 and 50 are half the button width and height, matching the sensor origin.
			// For row 1, col 2: x = 2 * 110 + 47.5 + 69 + 16 = 352.5, y = 1 * 110 + 50 + 205 + 49
			// = 414.
			return GridTopLeft + BackgroundPos + new Vector2(col * (GridBtnWidth + NumbersGridSpacingX) + 47.5f, row * (GridBtnHeight + NumbersGridSpacingY) + 50f);
		}

		private static TouchSensor GridBtnSensor()
		{
			var sensor = new TouchSensor(new Vector2(GridBtnWidth, GridBtnHeight), ChickenGestureType.Tap);
			// Half of the 95x100 button size, so the tap area is centered on the button position.
			sensor.Origin = new Vector2(47.5f, 50f);
			return sensor;
		}

		private static readonly Vector2 GridTopLeft = new Vector2(69, 205);
		private static readonly Vector2 BackspaceOffset = new Vector2(297, 96);
		private static readonly Vector2 BtnOkayOffset = new Vector2(287, 527);
		private static readonly Vector2 BtnRandomOffset = new Vector2(69, 527);

		private static readonly Vector2 BackgroundPos = new Vector2(16, 49);
		private static readonly Vector2 TextPosRight = new Vector2(232, 142);

		private const float NumbersGridWidth = 315;
		private const float NumbersGridHeight = 430;
		private const float NumbersGridSpacingX = 15;
		private const float NumbersGridSpacingY = 10; //10 will make the buttons cover the vertical space (of the entire keypad, including the numbers) completely.
		private const float GridBtnWidth = 95;
		private const float GridBtnHeight = 100;
		private const float SeedDisplayWidth = 480;

		public static event Action<int?> SeedChosen
		{
			add { _onSeedChosen += value; }
			remove { _onSeedChosen -= value; }
		}
		/// <summary>
		/// Static, so handlers are shared by every instance and stay attached after the screen
		/// exits until removed.
		/// </summary>
		private static Action<int?> _onSeedChosen;

		private TextBlock _seedDisplay;
		private int _seed;

		private void AddDigit(int number)
		{
			// The length of the display text caps the seed at five digits (at most 99999). Zeros
			// typed while Seed is 0 add no text, so they do not count.
			if (_seedDisplay.Text.Length >= 5) return;
			Seed = Seed * 10 + number;
		}

		private void Backspace()
		{
			var len = _seedDisplay.Text.Length;
			if (len > 0)
			{
				// Integer division drops the last digit: 1234 becomes 123, and 7 becomes 0, which
				// empties the display.
				Seed = Seed / 10;
			}
		}

		private void Rand()
		{
			var seed = RandomHelper.NextInt(0, 99999);
			Seed = seed;
		}

		private void Ok()
		{
			// Zero means no seed has been entered, so OK does nothing and the screen stays open.
			if (Seed == 0) return;
			if (_onSeedChosen != null) _onSeedChosen(Seed);

			ExitScreen();
		}

		protected override void HandleBackButton()
		{
			// Null tells subscribers the choice was cancelled before the base class handles the
			// back button.
			if (_onSeedChosen != null) _onSeedChosen(null);
			base.HandleBackButton();
		}
	}
}
