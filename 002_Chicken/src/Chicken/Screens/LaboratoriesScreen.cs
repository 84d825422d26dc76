/*
 * Builds a vertically scrolling lab-selection screen with one entry per laboratory and a
 * multiplayer entry at the bottom. LoadContent must run its steps in order: the background size
 * sets the slider range, and the slider camera must exist before any lab button refers to it. Each
 * lab is a stack of sprites (lights, doors, title, button) placed from LabOverlayPositions, and
 * unlocked labs also get flickering groups. A lab queued with SetNewLabToShow is revealed in
 * OnGainedFocus: the view scrolls to it, its lights flicker with input blocked, and the campaign
 * screen then opens on it. Otherwise Update runs the idle arrow pulse and flickers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Experiments;
using Chicken.UserControls;
using Chicken.UserControls.FancyButtons;
using Chicken.Utils;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Chicken.Extensions;
using Chicken.Screens.Base;
using Chicken.Storage;

namespace Chicken.Screens
{
	class LaboratoriesScreen : SlidingPopUpScreen
	{
		/// <summary>
		/// Door rows are shrunk to fit AvailableDoorsSize in width, but a door is never drawn
		/// larger than this scale.
		/// </summary>
		const float MaxDoorScale = 0.9f;
		const float DoorsSpacing = 3f;
		const float AvailableDoorsSize = 212f;

		/// <summary>
		/// Vertical scroll per lab index, used by OnGainedFocus to bring a newly revealed lab into
		/// view.
		/// </summary>
		const float DifferenceBetweenLabs = 118f;

		/// <summary>
		/// Touch area for lab and multiplayer titles; its origin is set to the center so it lines
		/// up with the centered text.
		/// </summary>
		readonly Vector2 SensorSize = new Vector2(270, 100);

		List<FlickeringSprites> _flickeringSpritesOnShown;
		Dictionary<Button, FlickeringSprites> _flickeringLightsOnButtons;
		bool _multiplayerAvailable;

		GameComponents _components;
		SomethingSlider _slider;
		ComposedCamera _composedCamera;
		Camera _sliderCamera;

		Button _btnArrow;

		readonly Vector2 BackgroundPos = Vector2.Zero;
		DampedOscillator _oscillator;

		/// <summary>
		/// Per lab: [0] lights-on sprite, [1] light glow sprite, [2] title and button center, [3]
		/// bottom-left anchor of the first door.
		/// </summary>
		readonly Dictionary<ELaboratoryName, Vector2[]> LabOverlayPositions = new Dictionary<ELaboratoryName, Vector2[]>()
		{
			{ELaboratoryName.Trial, new[]{	new Vector2(79, 191),
											new Vector2(171, 322),
										    new Vector2(279, 370),
										    new Vector2(175, 413)}},

			{ELaboratoryName.Hatchery, new[]{	new Vector2(79, 191),
												new Vector2(171, 322),
												new Vector2(279, 370),
												new Vector2(175, 413)}},

			{ELaboratoryName.Butchery, new[]{	new Vector2(78, 400),
												new Vector2(171, 443 ),
												new Vector2(279, 485),
												new Vector2(165, 529)}},

			{ELaboratoryName.Cemetery, new[]{	new Vector2(91, 525),
												new Vector2(179, 593),
												new Vector2(279, 638),
												new Vector2(165, 678)}},

			{ELaboratoryName.Military, new[]{	new Vector2(92, 698),
												new Vector2(186, 740),
												new Vector2(279, 784),
												new Vector2(165, 824)}},

			{ELaboratoryName.Physics, new[]{	new Vector2(88, 829),
												new Vector2(176, 864),
												new Vector2(279, 902),
												new Vector2(165, 948)}},

			{ELaboratoryName.Aquarium, new[]{	new Vector2(93, 950),
												new Vector2(174, 1003),
												new Vector2(279, 1033),
												new Vector2(172, 1082)}},

			{ELaboratoryName.Ninja, new[]{	new Vector2(94, 1098),
											new Vector2(167, 1095),
											new Vector2(279, 1176),
											new Vector2(172, 1216)}},
		};

		readonly Vector2 MultiplayerOnPos = new Vector2(95, 1245);
		readonly Vector2 MultiplayerArrowOnPos = new Vector2(15, 664);
		readonly Vector2 MultiplayerTubeOnPos = new Vector2(15, 217);
		readonly Vector2 MultiplayerTitlePos = new Vector2(271, 1300);
		readonly Vector2 TitlePosition = new Vector2(242, 167);

		StaticSprite _background;

		Transition1D _arrowAlphaTransition;

		SpriteFont _labTitleFont;

		/// <summary>
		/// Set in OnGainedFocus when a reveal starts and cleared in AddNextLab; while set, input is
		/// ignored and only the reveal flicker is updated.
		/// </summary>
		public bool _showNextLab;
		ELaboratoryName? _nameOfNextLab;
		FlickeringSprites _nextLabFlickers;

		public override bool IsNotAvailableInTrial
		{
			get { return false; }
		}

		public LaboratoriesScreen(ScreenGroupBase sgb) : base(sgb, true)
		{
			_components = GameComponents.Instance;
			RandomDirection = false;
			// With RandomDirection off, the slide-in always starts from this fixed vertical
			// offset.
			StartPosition = new Vector2(0f, -1381);
			FadeToBlackTarget = 1f;
			IsPopup = false;
			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);
		}

		public override void LoadContent()
		{
			base.LoadContent();

			_labTitleFont = _components.Fonts[EFont.CartonSix54];

			// Order matters: CreateSliderAndCamera reads _background.Size, and the lab and
			// multiplayer buttons use _sliderCamera.
			CreateOscillator();
			CreateBackgroundAndTitle();
			CreateSliderAndCamera();
			CreateLaboratories();
			ValidateMultiplayer();
		}

		private void CreateOscillator()
		{
			// The oscillation amplitude decays from 50 to 0 over 0.6125 s; UpdateOscillator turns
			// the value into a slider offset for a bounce when the screen appears.
			_oscillator = new DampedOscillator(
				new Transition1D(50f, 0, TimeSpan.FromSeconds(0.6125)), TimeSpan.FromSeconds(0.35));
		}

		private void CreateBackgroundAndTitle()
		{
			_background = SpriteSheet.GetSprite("back_off");
			_background.Position = BackgroundPos;

			var txtTitle = new TextBlock(Strings.SelectLab, _components.Fonts[EFont.CartonSix46], Color.Black, 280f) { Alpha = 1f, Position = TitlePosition };
			txtTitle.ScaleToFit(1, false);
			// Centering the origin makes TitlePosition the middle of the title, not its corner.
			txtTitle.Origin = txtTitle.UnscaledSize / 2f;

			Controls.Add(_background);
			Controls.Add(txtTitle);
		}

		private void CreateSliderAndCamera()
		{
			_slider = new SomethingSlider(Vector2.Zero, Orientation.Vertical, TargetType.Camera)
			{
				Position = Vector2.Zero,
				Size = _background.Size
			};

			_slider.TargetPositionChanged += _slider_TargetPositionChanged;

			_slider.Min = 0;
			// Scroll range is background height minus 800, so a 1400-tall background allows 600
			// units of scroll.
			_slider.Max = _background.Size.Y - 800f;

			_sliderCamera = new Camera();
			// Draws combine the user's scroll with the screen's slide-in camera; DrawControls
			// passes this composed camera.
			_composedCamera = new ComposedCamera(new[] { _sliderCamera, slidingCamera });
		}

		private void CreateLaboratories()
		{
			_flickeringSpritesOnShown = new List<FlickeringSprites>();
			_flickeringLightsOnButtons = new Dictionary<Button, FlickeringSprites>();
			_unlockedLabs = new List<ELaboratoryName>();

			foreach (var lab in _components.Campaign.Laboratories)
			{
				if (_components.IsTrial)
				{
					// in trial the trial laboratory stands where the Hatchery does (the same overlay positions)
					if (lab.Id == ELaboratoryName.Hatchery)
					{
						CreateLabUnlocked(_components.Campaign.TrialLaboratory);
					}
					else
					{
						CreateLabLocked(lab);
					}
				}
				else
				{
					// Outside trial every lab gets its locked layer, plus the unlocked layer when
					// the lab is open.
					CreateLabButtons(lab);
				}
			}
		}

		private void CreateLabButtons(Laboratory lab)
		{
			// The locked layer is always built, so an unlocked lab draws its lit layer over the
			// black doors and gray title.
			CreateLabLocked(lab);

			if (!lab.Locked)
			{
				CreateLabUnlocked(lab);
			}
		}

		private void CreateLabLocked(Laboratory lab)
		{
			var labPositions = LabOverlayPositions[lab.Id];
			List<RenderElement2D> doors;
			CreateLabLockedDoors(lab, out doors);

			var txtLabTitle = GetLabTitle(lab, new Color(0.505f, 0.5f, 0.59f));

			var btnToShowPopUp = new Button(txtLabTitle, touchSensor:
				new TouchSensor(SensorSize)
				{
					Origin = SensorSize / 2f
				})
			{
				Camera = _sliderCamera,
				Position = labPositions[2]
			};

			// Locked state is read at click time, so after a lab unlocks this button does nothing
			// and the unlocked layer's button handles it.
			btnToShowPopUp.Click += btn =>
			{
				if (!lab.Locked) return;

				if (_components.IsTrial)
				{
					// In trial, confirming opens the marketplace; the full game only shows an
					// explanation with one OK button.
					MessageBoxScreen.Show(Strings.LabLockedInTrialTitle, Strings.BuyTheGameTitle + " " + Strings.BuyTheGameDescription,
										  "HappyChicken",
										  "BtnCancel", "BtnOkay",
										  Strings.NotNow.ToUpper(), Strings.Yes.ToUpper(),
										  () => Guide.ShowMarketplace(PlayerIndex.One));
				}
				else
				{
					MessageBoxScreen.Show(Strings.UnlockLabTitle, Strings.UnlockLabDescription,
										  "SadChicken",
										  "BtnOkay", null, Strings.Ok.ToUpper());
				}
			};

			if (lab.Locked)
			{
				var lockIconGlow = _components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("LockIconGlow");
				lockIconGlow.Color = Color.White;
				lockIconGlow.Scale = new Vector2(0.6f);
				// Puts the lock to the left of the title, half the title width plus 60 units from
				// its center and raised by half its own height plus 15.
				lockIconGlow.Position = labPositions[2] +
					new Vector2(-txtLabTitle.Size.X / 2f - 60, -lockIconGlow.Size.Y / 2f - 15);
				Controls.Add(lockIconGlow);
			}
			

			foreach (var door in doors)
			{
				Controls.Add(door);
			}
			Controls.AddRange(doors.ToArray());
			Controls.Add(btnToShowPopUp);
		}

		/// <summary>
		/// One black door per experiment factory except hopeless ones, so the door count matches
		/// the unlocked layer's.
		/// </summary>
		private void CreateLabLockedDoors(Laboratory lab, out List<RenderElement2D> doors)
		{
			var expFactoriesWithoutHopeless = lab.ExperimentFactoriesWithoutHopeless;
			doors = new List<RenderElement2D>();

			foreach (var exFactory in expFactoriesWithoutHopeless)
			{
				var doorBlack = SpriteSheet.GetSprite("door_black");
				doors.Add(doorBlack);
			}
			SetDoorsScaleAndPositions(lab, doors);
		}

		private void CreateLabUnlocked(Laboratory lab)
		{
			var positions = LabOverlayPositions[lab.Id];

			// Sprite names come from the lab id, so every lab id needs matching _on and _lights
			// sprites.
			var lightsOn = SpriteSheet.GetSprite(lab.Id + "_on");
			lightsOn.Position = positions[0];

			List<RenderElement2D> darkGrayDoors, grayDoors, greenDoors;
			CreateLabUnlockedDoors(lab, out darkGrayDoors, out grayDoors, out greenDoors);

			var lightsGlow = SpriteSheet.GetSprite(lab.Id + "_lights");
			lightsGlow.Position = positions[1];

			var txtLabTitle = GetLabTitle(lab, new Color(0.505f, 0.5f, 0.59f));
			txtLabTitle.Position = positions[2];

			var txtLabTitleActive = GetLabTitle(lab, Color.White);

			var btnToCampaign = new Button(txtLabTitleActive, txtLabTitle, touchSensor: new TouchSensor(SensorSize)
			{
				Origin = SensorSize / 2f
			})
			{
				Camera = _sliderCamera,
				Position = positions[2]
			};

			btnToCampaign.Click += source =>
			{
				CampaignScreen screen = _components.MenuScreensGroup[EScreen.Campaign] as CampaignScreen;
				screen.SelectPage(lab.Id);
				ScreenManager.AddScreen(screen, true, true);
			};

			// Green and gray doors, glow and white title are the flickering parts; the lights-on
			// sprite, dark doors and gray title stay steady.
			var allControls = new List<RenderElement2D>();
			allControls.AddRange(greenDoors);
			allControls.AddRange(grayDoors);
			allControls.Add(lightsGlow);
			allControls.Add(txtLabTitleActive);

			// The first group runs every idle frame; the second is tied to the button so a touch
			// can boost it, and it plays the reveal in OnGainedFocus.
			_flickeringSpritesOnShown.Add(new FlickeringSprites(lab.Id, allControls));

			_flickeringLightsOnButtons.Add(btnToCampaign, new FlickeringSprites(lab.Id, allControls));

			// Add order sets the layering: lights, dark doors, gray, green, glow, title, then the
			// button.
			Controls.Add(lightsOn);

			Controls.AddRange(darkGrayDoors.ToArray());
			Controls.AddRange(grayDoors.ToArray());
			Controls.AddRange(greenDoors.ToArray());

			Controls.Add(lightsGlow);
			Controls.Add(txtLabTitle);
			Controls.Add(btnToCampaign);

			_unlockedLabs.Add(lab.Id);
		}

		private List<ELaboratoryName> _unlockedLabs;

		public void TryCreateLabUnlocked(ELaboratoryName labName)
		{
			// Skips labs already built so a lab's sprites and flicker entries are not added twice.
			if (!_unlockedLabs.Contains(labName))
			{
				Laboratory lab = _components.Campaign.LabByName(labName);
				CreateLabUnlocked(lab);
				_unlockedLabs.Add(labName);
			}
		}

		/// <summary>
		/// Each experiment always gets a dark gray door, a gray door if it is unlocked, and a green
		/// door if it has a medal. Overlays are kept by slot so each sits on its own dark door, and
		/// missing ones leave gaps.
		/// </summary>
		private void CreateLabUnlockedDoors(Laboratory lab,
			out List<RenderElement2D> darkGrayDoors, out List<RenderElement2D> grayDoors, out List<RenderElement2D> greenDoors)
		{
			var expFactoriesWithoutHopeless = lab.ExperimentFactoriesWithoutHopeless;
			int numOfDoors = expFactoriesWithoutHopeless.Count();
			var grayDoorsTexs = new RenderElement2D[numOfDoors];
			var greenDoorsTexs = new RenderElement2D[numOfDoors];

			darkGrayDoors = new List<RenderElement2D>();
			grayDoors = new List<RenderElement2D>();
			greenDoors = new List<RenderElement2D>();

			foreach (var exFactory in expFactoriesWithoutHopeless)
			{
				RenderElement2D
					doorGray = null,
					doorGreen = null;

				var doorGrayDark = SpriteSheet.GetSprite("door_gray_dark");

				if (!exFactory.IsLocked)
				{
					doorGray = SpriteSheet.GetSprite("door_gray");
				}

				if ((_components.UserTemplate.MedalForExperiment(exFactory.Name) != EMedalType.None))
				{
					doorGreen = SpriteSheet.GetSprite("door_green");
				}

				darkGrayDoors.Add(doorGrayDark);

				// Gives this experiment's slot, which indexes the overlay arrays so the overlays
				// line up with the dark doors.
				var indexOf = darkGrayDoors.IndexOf(doorGrayDark);
				if (doorGray != null)
				{
					grayDoorsTexs[indexOf] = doorGray;
				}
				if (doorGreen != null)
				{
					greenDoorsTexs[indexOf] = doorGreen;
				}
			}

			// Only the dark doors are laid out; UpdateProperties then copies their placement onto
			// the overlays in the same slots.
			SetDoorsScaleAndPositions(lab, darkGrayDoors);
			UpdateProperties(grayDoorsTexs, darkGrayDoors);
			UpdateProperties(greenDoorsTexs, darkGrayDoors);

			foreach (var door in grayDoorsTexs)
			{
				if (door != null)
				{
					grayDoors.Add(door);
				}
			}

			foreach (var door in greenDoorsTexs)
			{
				if (door != null)
				{
					greenDoors.Add(door);
				}
			}
		}

		private void UpdateProperties(RenderElement2D[] doors, List<RenderElement2D> darkGrayDoors)
		{
			for (int i = 0; i < doors.Length; i++)
			{
				var door = doors[i];
				if (door != null)
				{
					var doorBG = darkGrayDoors[i];
					door.Position = doorBG.Position;
					door.Scale = doorBG.Scale;
					door.Origin = doorBG.Origin;
				}
			}
		}

		private void SetDoorsScaleAndPositions(Laboratory lab, List<RenderElement2D> doors)
		{
			if (doors.Count == 0) return;

			// Worked example: 4 doors 60 wide give 4 × 63 = 252, a fit scale of 212 / 252 ≈ 0.84,
			// spacing ≈ 2.5, and a step of about 2.5 + 50.5 = 53 per door.
			float groupOfDoorsScale = doors.Count * (doors[0].Size.X + DoorsSpacing);

			float scaleNeededToFit = AvailableDoorsSize / groupOfDoorsScale;
			float scaleForDoorSpacing = DoorsSpacing * scaleNeededToFit;

			// The drawn scale is capped, but positions below use the uncapped factor: two 60-wide
			// doors need 1.68, are drawn at 0.9, and are placed about 106 units apart.
			var doorsTargetScale = new Vector2(Math.Min(scaleNeededToFit, MaxDoorScale));
			var targetDoorCenter = LabOverlayPositions[lab.Id][3];

			for (int i = 0; i < doors.Count; i++)
			{
				if (doors[i] != null)
				{
					// Bottom-left origin makes position [3] the base of the first door, and later
					// doors extend to the right.
					doors[i].Origin = new Vector2(0, doors[i].Size.Y);
					doors[i].Scale = doorsTargetScale;
					doors[i].Position =
						targetDoorCenter +
						new Vector2(scaleForDoorSpacing * i, 0) +
						new Vector2(doors[i].UnscaledSize.X * scaleNeededToFit * i, 0);
				}
			}
		}

		private DrawableText GetLabTitle(Laboratory lab, Color c)
		{
			var text = lab.LaboratoryName;
			var txt = new DrawableText(_labTitleFont, text, 180) { Color = c };
			// Centered origin, so a title position is its middle, matching the centered touch
			// sensor.
			txt.Origin = txt.UnscaledSize / 2f;

			return txt;
		}

		private void ValidateMultiplayer()
		{
			// Multiplayer is always created and marked available, which turns on the arrow pulse
			// in Update.
			CreateMultiplayerUnlocked();
			_multiplayerAvailable = true;
		}

		private void CreateMultiplayerUnlocked()
		{
			var arrowOn = SpriteSheet.GetSprite("down_arrow_on");
			arrowOn.Origin = arrowOn.UnscaledSize / 2f;
			_btnArrow = new Button(arrowOn)
			{
				Position = MultiplayerArrowOnPos + arrowOn.Origin,
				Camera = _sliderCamera
			};

			_btnArrow.Click += _btnArrow_Click;

			// Fades the arrow from 1 to 0 in 0.25 s; Update reverses it at each end so it keeps
			// pulsing.
			_arrowAlphaTransition = new Transition1D(1f, 0, TimeSpan.FromSeconds(0.25));

			var txtMultiplayerTitle = CreateMultiplayerTitle(Color.White);
			txtMultiplayerTitle.Position = MultiplayerTitlePos;

			var multiplayerButton = new Button(txtMultiplayerTitle, touchSensor: new TouchSensor(SensorSize)
			{
				Origin = SensorSize / 2f
			})
			{
				Position = MultiplayerTitlePos,
				Camera = _sliderCamera
			};

			multiplayerButton.Click += btnMultiplayer_Click;

			Controls.Add(_btnArrow);
			Controls.Add(multiplayerButton);
		}

		void btnMultiplayer_Click(Button source)
		{
			ScreenManager.AddScreen(_components.MenuScreensGroup[EScreen.Cotw]);
		}

		private DrawableText CreateMultiplayerTitle(Color c)
		{
			var txtMultiplayerTitle = new DrawableText(_labTitleFont, Strings.Multiplayer, 250);
			txtMultiplayerTitle.Origin = txtMultiplayerTitle.UnscaledSize / 2f;
			txtMultiplayerTitle.Color = c;

			return txtMultiplayerTitle;
		}

		void _slider_TargetPositionChanged(object sender, TargetPositionChangedArgs<Vector2> e)
		{
			// The slider moves the slider camera, so every control with Camera = _sliderCamera
			// scrolls with it.
			_sliderCamera.Position = e.NewPosition.ToVector3();
		}

		void _btnArrow_Click(Button source)
		{
			// Scrolls to the slider's maximum, where the multiplayer entry is, over one second.
			_slider.TravelTo(new Vector2(0, _background.Size.Y - 800f), TimeSpan.FromSeconds(1));
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			_slider.Update(gameTime);
			_composedCamera.Update(gameTime);

			UpdateOscillator(gameTime);

			// In reveal mode only the chosen lab's flicker advances; the arrow and idle flickers
			// pause until it finishes.
			if (_showNextLab && _nextLabFlickers != null)
			{
				_nextLabFlickers.Update(gameTime);

				if (_nextLabFlickers.IsFinished)
				{
					AddNextLab();
				}
			}
			else
			{
				if (_multiplayerAvailable)
				{
					_arrowAlphaTransition.Update(gameTime);
					_btnArrow.Alpha = _arrowAlphaTransition.Value;

					if (_arrowAlphaTransition.IsFinished)
					{
						_arrowAlphaTransition.Reverse();
					}
				}

				foreach (var lab in _flickeringSpritesOnShown)
				{
					lab.Update(gameTime);
				}

				foreach (var touche in _flickeringLightsOnButtons.Keys)
				{
					if (touche.Touching)
					{
						// A touched lab's lights get a stronger flicker target while the finger
						// stays down.
						_flickeringLightsOnButtons[touche].ExpandTarget(0.25f);
					}

					_flickeringLightsOnButtons[touche].Update(gameTime);
				}
			}
		}

		private void AddNextLab()
		{
			// The flag is cleared first so the next Update returns to idle once the campaign
			// screen is added.
			_showNextLab = false;
			var screen = _components.MenuScreensGroup.GetScreen<CampaignScreen>(EScreen.Campaign);
			var targetLab = _components.Campaign.Laboratories.FirstOrDefault(x => x.Id == _nameOfNextLab);
			screen.SelectPage(targetLab.Id);
			_components.ScreenManager.AddScreen(screen);
			_nameOfNextLab = null;
		}

		public override void HandleInput(InputState input)
		{
			// Scroll and taps are ignored while a lab reveal plays.
			if (!_showNextLab)
			{
				base.HandleInput(input);
				_slider.HandleInput(input);
			}
		}

		private void UpdateOscillator(GameTime gameTime)
		{
			// We are activated without a Transition
			if (LastScreenState == ScreenState.Hidden &&
				ScreenState == ScreenState.Active)
			{
				// Phase -π/2 starts the swing at one end instead of the middle.
				_oscillator.Start(1f, -MathHelper.PiOver2);
			}

			_oscillator.Update(gameTime);

			if (_oscillator.IsOscillating)
			{
				// If Value swings between -Amplitude and +Amplitude, the offset stays between 0
				// and Amplitude: with amplitude 50, values of -50, 0 and 50 give 0, 25 and 50.
				var mid = (_oscillator.Value + _oscillator.Amplitude) / 2f;
				_slider.Offset = new Vector2(0, mid);
			}

			// True only on the frame the oscillation stops, which clears the offset once.
			if (_oscillator.WasOscillating && !_oscillator.IsOscillating)
			{
				_slider.Offset = Vector2.Zero;
			}
		}

		public override void DrawControls(GameTime time)
		{
			base.DrawControls(time, _composedCamera);
		}

		public override void OnGainedFocus()
		{
			base.OnGainedFocus();

			if (_nameOfNextLab != null)
			{
				_showNextLab = true;

				var nextLab = _components.Campaign.Laboratories.FirstOrDefault(x => x.Id == _nameOfNextLab.Value);
				var indexOfLab = _components.Campaign.Laboratories.IndexOf(nextLab);

				var flicker = _flickeringLightsOnButtons.Values.FirstOrDefault(x => x.LabName == _nameOfNextLab.Value);
				_nextLabFlickers = flicker;
				// Two flicker passes for a reveal, against one for the normal show in OnShown.
				_nextLabFlickers.Init(2);

				// Scrolls so the lab before the target is at the top: index 3 gives 118 × 2 = 236,
				// and indexes 0 and 1 give 0.
				var secondLvl = new Vector2(0, DifferenceBetweenLabs * Math.Max(0, indexOfLab - 1));

				_slider.BasePosition = secondLvl;
			}
		}

		public override void OnShown()
		{
			base.OnShown();

			// When a reveal is queued, the normal flickers are skipped and OnGainedFocus plays
			// only that lab's flicker.
			if (_nameOfNextLab == null)
			{
				foreach (var flicker in _flickeringLightsOnButtons.Values)
				{
					flicker.Init(1);
				}

				foreach (var flicker in _flickeringSpritesOnShown)
				{
					flicker.Init(1);
				}
			}
		}

		/// <summary>
		/// Only queues the lab; the scroll and flicker start the next time this screen gains focus.
		/// </summary>
		public void SetNewLabToShow(ELaboratoryName name)
		{
			_nameOfNextLab = name;
		}
	}
}
