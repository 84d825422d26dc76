/*
 * A pop-up screen that slides down from above and shows one CampaignPage at a time, chosen by
 * laboratory name. On load it builds a page for each unlocked campaign lab and for the trial lab
 * if it is unlocked. The selected lab is stored on deactivation and restored on the next load.
 * OnShown inserts the selected page as the first control, so it draws beneath the buttons. The
 * view toggle flips a user setting and applies it to every page. The pin button pins a tile for
 * the selected lab and is shown for every lab except Trial.
 */
using System;
using System.Collections.Generic;
using Chicken.Extensions;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Sound;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Chicken.Screens
{
	class CampaignScreen : SlidingPopUpScreen
	{
		private GameComponents _components = GameComponents.Instance;
		private Chicken.Experiments.Campaign _campaign;
		private UserControls.PushedButton _btnListToThumbs;
		private UserControls.FancyButtons.Button _btnSkins;
		private UserControls.FancyButtons.Button _pinToStartButton;
		private Vector2 _btnListToThumbsPos;
		private ELaboratoryName _selectedLab;
		/// <summary>
		/// Holds pages only for unlocked labs plus any added by CreateCampaignPage. SelectedPage
		/// needs _selectedLab to have an entry here.
		/// </summary>
		private Dictionary<ELaboratoryName, CampaignPage> _pages;

		public CampaignScreen(Chicken.Screens.Base.ScreenGroupBase group)
			: base(group, false)
		{
			_campaign = _components.Campaign;
			RandomDirection = false;
			// Starts 800 px above, one full screen height, and slides in from there.
			StartPosition = new Vector2(0, -800);
			FadeToBlackTarget = .5f;
			IsPopup = true;
			TransitionOnTime = TimeSpan.FromSeconds(0.4);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);
			UpdateControlsAlpha = true;
		}

        public override bool IsNotAvailableInTrial
        {
            get { return false; }
        }

        public override void LoadContent()
		{
			base.LoadContent();
			// The dictionary is rebuilt on every load. Dictionary.Add throws if two labs share an
			// Id.
			_pages = new Dictionary<ELaboratoryName, CampaignPage>();
			foreach (var lab in _campaign.Laboratories)
				AddPageForLab(lab);

			AddPageForLab(_campaign.TrialLaboratory);

			// Without stored data, _selectedLab keeps the enum's default value of 0.
			if (this.HasTombstonedData("SelectedIndex"))
				SelectPage(this.GetTombstoned<ELaboratoryName>("SelectedIndex"));

			CreateListThumbnailsButton();
			_pinToStartButton = CreatePintoStartButton(SpriteSheet, pinToStart_Click);
			CreateSkinsButton();
		}

		private void AddPageForLab(Experiments.Laboratory lab)
		{

			if (!lab.Locked)
			{
				var page = new CampaignPage();
				page.CreateControls(SpriteSheet, lab, slidingCamera, GameComponents.Instance.UserTemplate.UseIconsInLabView);
				_pages.Add(lab.Id, page);
			}
		}

		/// <summary>
		/// Unlike AddPageForLab, this ignores Locked, uses the indexer so it replaces any existing
		/// page, and selects the new page.
		/// </summary>
		public void CreateCampaignPage(Experiments.Laboratory lab)
		{
			var page = new CampaignPage();
			page.CreateControls(SpriteSheet, lab, slidingCamera, GameComponents.Instance.UserTemplate.UseIconsInLabView);
			_pages[lab.Id] = page;
			SelectPage(lab.Id);
		}

		private void CreateSkinsButton()
		{
			var spr = SpriteSheet.GetSprite("CustomizeChickenButton");
			var txt = new UserControls.TextBlock(Strings.ChangeSkin.ToUpperInvariant(),
				EFont.SFCartoonist18, Color.Black, 100) { MaxLines = 1 };
			var orgAllTouch = new Vector2(spr.Size.X / 2, spr.Size.Y);
			var sprBtn = new UserControls.FancyButtons.ScalingGraphics(spr, orgAllTouch) { StartScale = 0.1f };
			_btnSkins = new UserControls.FancyButtons.Button(sprBtn, null, txt, new Vector2(0, -27)) { StartScale = 0.1f, HoverScale = 0.2f };
			_btnSkins.Position = new Vector2(240, 800);
			_btnSkins.Click += _btnSkins_Click;
			Controls.Add(_btnSkins);
		}

		void _btnSkins_Click(UserControls.FancyButtons.Button source)
		{
			ScreenManager.AddScreen(_components.MenuScreensGroup[Base.EScreen.ChangeSkin]);
		}

		/// <summary>
		/// This only records the key. The visible page changes the next time OnShown runs.
		/// </summary>
		public void SelectPage(ELaboratoryName lab)
		{
			_selectedLab = lab;
		}

		private void CreateListThumbnailsButton()
		{
			var thumbsToListSpr = SpriteSheet.GetSprite("ListToThumbnailsButton");
			var listToThumbsSpr = SpriteSheet.GetSprite("ThumbnailsToListButton");
			_btnListToThumbs = new UserControls.PushedButton(new UserControls.FancyButtons.ScalingGraphics(listToThumbsSpr, listToThumbsSpr.Size),
				new UserControls.FancyButtons.ScalingGraphics(thumbsToListSpr, thumbsToListSpr.Size), false,
				new UserControls.TextBlock(Strings.ChangeView.ToUpperInvariant(), EFont.SFCartoonist18, Color.Black, 90) { MaxLines = 1 },
				new Vector2(-listToThumbsSpr.Size.X / 2 + 5, -30));

			_btnListToThumbs.Alpha = 1;
			_btnListToThumbs.Click += _btnListToThumbs_Click;
			_btnListToThumbs.Camera = Camera.NoCamera;
			bool useIconsInLabView = _components.UserTemplate.UseIconsInLabView;
			// The toggle starts in the state that matches the stored view preference.
			if (useIconsInLabView)
				_btnListToThumbs.Activated = true;
			_btnListToThumbsPos = new Vector2(480, 800);
			_btnListToThumbs.Position = _btnListToThumbsPos;
			Controls.Add(_btnListToThumbs);
		}

		/// <summary>
		/// Static, and takes the sheet and click handler as arguments, so it uses no state of this
		/// screen.
		/// </summary>
		public static UserControls.FancyButtons.Button CreatePintoStartButton(Textures.ISpriteSheet sheet, UserControls.FancyButtons.Button.ClickHandler handler)
		{
			var spr = sheet.GetSprite("PinToStartButton");
			var txt = new UserControls.TextBlock(Strings.PinToStart.ToUpperInvariant(),
				EFont.SFCartoonist18, Color.Black, 100) { MaxLines = 2 };
			var orgAllTouch = new Vector2(0, spr.Size.Y);
			var sprBtn = new UserControls.FancyButtons.ScalingGraphics(spr, orgAllTouch) { StartScale = 0.1f };
			// The text offset is worked out for the point (65, 85) inside the sprite, given the
			// anchor and the text height.
			var offset = Chicken.UserControls.FancyButtons.Button.OffsetForPointInSprite(new Vector2(65, 85), spr.Size,
				orgAllTouch, txt.Size.Y);
			var btn = new UserControls.FancyButtons.Button(sprBtn, null, txt, offset) { StartScale = 0.1f, HoverScale = 0.2f };
			btn.Alpha = 1;
			btn.Click += handler;
			btn.Camera = Camera.NoCamera;
			btn.Position = new Vector2(0, 800);
			return btn;
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
			// The wobble runs only on the update where the screen goes from Hidden to Active.
			if (ScreenState == Base.ScreenState.Active && LastScreenState == Base.ScreenState.Hidden)
			{
				SelectedPage.StartWobble();
			}
		}

		public override void OnDeactivated()
		{
			base.OnDeactivated();

		    // The lab enum is stored under the key "SelectedIndex", which LoadContent reads back.
		    this.StoreForTombstoning("SelectedIndex", _selectedLab);
		}

		public override void OnShown()
		{
			base.OnShown();
			// Any previous page is removed first, so exactly one page is a child. Index 0 makes it
			// draw first.
			Controls.RemoveWhere(x => x is CampaignPage);
			Controls.Insert(0, SelectedPage);
			// Removing before the conditional Add keeps at most one copy of the pin button.
			Controls.Remove(_pinToStartButton);
			if (SelectedPage.Lab.Id != ELaboratoryName.Trial)
				Controls.Add(_pinToStartButton);
		}

		public override void Reset()
		{
			base.Reset();
			foreach (var page in _pages)
				if (page.Value != null)
					page.Value.Reset();
		}
		CampaignPage SelectedPage { get { return _pages[_selectedLab]; } }

		void pinToStart_Click(UserControls.FancyButtons.Button source)
		{
			Experiments.Laboratory lab;
			// If LabByName throws IndexOutOfRangeException, the click is treated as having no lab
			// and does nothing.
			try
			{
				lab = _campaign.LabByName(_selectedLab);
			}
			catch (IndexOutOfRangeException)
			{
				lab = null;
			}
			if (lab != null)
			{
				
				if (Mango.TilesHelper.IsPinned(lab.Id.ToString()))
				{
					// The message box opens only when the Guide is not already showing.
					if (!Guide.IsVisible)
						Guide.BeginShowMessageBox(Strings.Pinned, Strings.AlreadyPinned, new List<string> { Strings.Ok }, 0, MessageBoxIcon.None, null, null);
				}
				else
					Mango.TilesHelper.CreateLabTile(Mango.TilesHelper.GetTileStats(lab));
			}
		}

		private void _btnListToThumbs_Click(UserControls.PushedButton source)
		{
			var userOpts = GameComponents.Instance.UserTemplate;
			// The stored preference is flipped first, then every page switches to the new view.
			userOpts.UseIconsInLabView = !userOpts.UseIconsInLabView;
			foreach (var page in _pages)
				if (page.Value != null)
					page.Value.SetView(userOpts.UseIconsInLabView);
		}
	}
}
