/*
 * Shows a sliding screen where the player browses skins in a horizontally scrolling row and
 * applies one. LoadContent builds the background, title and bottom bar, then fills a StackPanel
 * with SkinItemControl buttons and adds a Select/Buy button and a touch-driven slider. Dragging
 * the slider shifts the panel the opposite way. The applied skin lives in the user template:
 * _lastSelectedSkin mirrors it, while _selectedSkin tracks the skin being browsed.
 * UpdateSelectedSkinItem redraws the name, button and preview from these two, and the apply button
 * is shown only while they differ.
 */
using System;
using System.Collections.Generic;
using Chicken.DLCFramework;
using Chicken.Screens.Base;
using Chicken.Textures;
using Chicken.UserControls;
using Chicken.UserControls.FancyButtons;
using Chicken.Utils;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Button = Chicken.UserControls.FancyButtons.Button;
using System.Linq;
using Chicken.DLCFramework.Chicken;
using Chicken.DLCFramework.Chicken.Previews;

namespace Chicken.Screens
{
    internal class ChangeSkinScreen : SlidingPopUpScreen
    {
        #region Variables
        private readonly Color TitleColor = Color.Black;
        private readonly Color SkinNameColor = Color.White;

        /// <summary>
        /// X 240 is half the 480 width that the slider range and item centring work with.
        /// </summary>
        private readonly Vector2 TitlePos = new Vector2(240, 80);
        private readonly Vector2 ButtonsStartPos = new Vector2(75, 725);
        private readonly Vector2 PreviewAnimPos = new Vector2(240, 300);
		private readonly Vector2 SkinNameContainerPos = new Vector2(0, 530);
        private readonly Vector2 SkinNamePos = new Vector2(118, 582);
        private readonly Vector2 SelectButtonPos = new Vector2(365, 582);
        
        /// <summary>
        /// Preview of the browsed skin when it has one; it is shown or hidden through Alpha, never
        /// removed.
        /// </summary>
        private RenderElement2D _previewAnimation;
        /// <summary>
        /// Fallback animation, shown whenever the browsed skin has no Preview.
        /// </summary>
        private StaticSprite _defaultSkinPreview;

        private StackPanel _buttonsPanel;
        private SomethingSlider _slider;

        /// <summary>
        /// Holds ids added through CreateDlcSkinButton; used to skip duplicates and to find a DLC
        /// item's slot after the built-in skins.
        /// </summary>
        private List<int> _skinIds;
        /// <summary>
        /// UpdateSelectedSkinItem dereferences this, so it must be assigned before that method
        /// runs.
        /// </summary>
        private SkinItemControl _selectedSkin;
        private SkinItemControl _lastSelectedSkin;

        private DrawableText _skinName;

        private Button _selectSkinButton;
        /// <summary>
        /// Both labels are built once, and SetButtonText swaps them into the button's foreground.
        /// </summary>
        private DrawableText _dtSelect;
        private DrawableText _dtBuy;


        private GameComponents _components = GameComponents.Instance;
        #endregion

		#region Constructor
        public ChangeSkinScreen(ScreenGroupBase sgb) : base(sgb, true)
        {
            RandomDirection = false;
            StartPosition = new Vector2(0, 800);
            FadeToBlackTarget = 1f;
            IsPopup = false;
            TransitionOnTime = TimeSpan.FromSeconds(.4f);
            TransitionOffTime = TimeSpan.FromSeconds(.5f);
        }
        #endregion

        #region Methods
        #region Overrides
        public override void LoadContent()
        {
            base.LoadContent();

            _skinName = new DrawableText(_components.Fonts[EFont.CartonSix46], "", 150) { Color = SkinNameColor};
            
            UpdateSkinNamePosition();

            _skinIds = new List<int>();
            _defaultSkinPreview = SpriteSheet.GetSprite("SkinDefaultPreviewAnim");
            
            // A centred origin makes PreviewAnimPos the animation's centre.
            _defaultSkinPreview.Origin = _defaultSkinPreview.UnscaledSize/2;
            _defaultSkinPreview.Position = PreviewAnimPos;

            Controls.Add(_components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("blue_background"));

            CreateContainers();
            CreateTitle();
            CreateButtonsContainer();
            CreateSelectSkinButton();
            CreateSlider();
            // CreateAvailableSkins can reach UpdateSelectedSkinItem through
            // CheckIfSelectedSkinItem, which uses _skinName, both previews and the select button,
            // so all of those are created first.
            CreateAvailableSkins();

            Controls.Add(_skinName);

            // Relies on CreateAvailableSkins having set _selectedSkin from the saved skin id.
            UpdateSelectedSkinItem();
        }

        private void CreateContainers()
        {
            StaticSprite ss = SpriteSheet.GetSprite("css_support_thingy");
            ss.Position = SkinNameContainerPos;

            Controls.Add(ss);
        }

	    private void CreateSelectSkinButton()
	    {
	        StaticSprite support = SpriteSheet.GetSprite("css_support_thingy");

            // Flipped horizontally, with the origin moved to the right edge to match the flip.
            support.SpriteEffects = SpriteEffects.FlipHorizontally;
            support.Origin = new Vector2(support.Size.X, 0);

            _dtBuy = new DrawableText(_components.Fonts[EFont.CartonSix46], Strings.Buy, 115) { Color = Color.White};
            _dtSelect = new DrawableText(_components.Fonts[EFont.CartonSix46], Strings.Select, 115) { Color = Color.White };

	        // Starts with the Select label; UpdateSelectedSkinItem later switches it to Buy and
	        // adds the button to Controls or removes it.
	        _selectSkinButton = new Button(new ScalingGraphics(_dtSelect), new ScalingGraphics(support));
	        _selectSkinButton.CenterPosition = SelectButtonPos;
	        _selectSkinButton.Click += _selectSkinButton_Click;


	        Controls.Add(_selectSkinButton);
	    }

	    private void CreateTitle()
        {
			StaticSprite topContainer = SpriteSheet.GetSprite("css_top_thingy");
			// A top-centre origin lets x 240 centre the bar horizontally.
			topContainer.Origin = new Vector2(topContainer.Size.X / 2f, 0);
			topContainer.Position = new Vector2(240, 0);
            Controls.Add(topContainer);

		    // The title is scaled to fit first; the centred origin then places the fitted text
		    // around TitlePos.
		    TextBlock tb = new TextBlock(Strings.SelectSkin, EFont.LabTitle, TitleColor, 330, defaultGetMaxLength: false);
            tb.ScaleToFit(1);
			tb.Origin = tb.UnscaledSize / 2;
		    tb.Position = TitlePos;

            Controls.Add(tb);
        }

        private void CreateSlider()
        {
            Vector2 size = new Vector2(480, 120);
            // The sensor covers a 480x120 strip in slidingCamera space and reacts to free drags
            // and drag completion; _buttonsContainer_SizeChanged later resizes and moves the
            // slider over the panel.
            TouchSensor sensor = new TouchSensor(size, slidingCamera, ChickenGestureType.FreeDrag, ChickenGestureType.DragComplete);
            _slider = new SomethingSlider(Vector2.Zero, Orientation.Horizontal, sensor);
            _slider.TargetPositionChanged += _slider_TargetPositionChanged;

            Controls.Add(_slider);
        }

        private void CreateButtonsContainer()
		{
			StaticSprite buttonsContainer = SpriteSheet.GetSprite("css_bottom_bar");
			// A bottom-left origin at y 800 puts the bar's bottom edge at 800, whatever its
			// height.
			buttonsContainer.Origin = new Vector2(0, buttonsContainer.Size.Y);
			buttonsContainer.Position = new Vector2(0, 800);
            Controls.Add(buttonsContainer);
                        
            _buttonsPanel = new StackPanel(EStackPanelOrientation.Horizontal, 30);
            _buttonsPanel.SizeChanged += _buttonsContainer_SizeChanged;
			_buttonsPanel.Position = ButtonsStartPos;


            Controls.Add(_buttonsPanel);

        }


        public override void OnGainedFocus()
        {
            base.OnGainedFocus();
            
            // Lock states and the select/buy label are refreshed each time the screen regains
            // focus.
            RefreshSkinItemControls();
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                    bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // The default preview updates every frame; the skin preview updates only while
            // visible, meaning its alpha is not 0.
            _defaultSkinPreview.Update(gameTime);
            if (_previewAnimation != null && _previewAnimation.Alpha != 0)
            {
                _previewAnimation.Update(gameTime);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Previews are drawn in their own batch under slidingCamera; both are drawn every
            // frame, and Alpha decides which one shows.
            Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, slidingCamera);

            if (_previewAnimation != null)
            {
                _previewAnimation.Draw(gameTime);
            }
            _defaultSkinPreview.Draw(gameTime);
            Renderer.EndBatch();

        }
        #endregion

        #region Buttons Handling

        private void _selectSkinButton_Click(Button source)
        {
			// Stores the browsed skin as the applied one; with _lastSelectedSkin now equal to
			// _selectedSkin, UpdateSelectedSkinItem removes the button.
			_components.UserTemplate.SelectedSkin.Id = _selectedSkin.SkinId;
			_lastSelectedSkin = _selectedSkin;
			UpdateSelectedSkinItem();
        }
		#endregion

        #region Control Events

        private void _buttonsContainer_SizeChanged(SizeChangedEventArgs args)
        {
            // The slider range is how far the panel's right edge (ButtonsStartPos.X plus its
            // width) extends past 480, never negative. A width of 900 gives 75 + 900 - 480 = 495;
            // a width of 300 gives 0, so there is no scrolling.
            _slider.Max = Math.Max((ButtonsStartPos.X + args.NewSize.X) - 480, 0);
			_slider.Size = new Vector2(480, args.NewSize.Y);
			// Vertically, the slider sits half the panel's height above the panel's Y.
			_slider.Position = new Vector2(0, ((StackPanel)args.Control).Position.Y - (args.NewSize.Y / 2));
        }



		void _slider_TargetPositionChanged(object sender, TargetPositionChangedArgs<Vector2> e)
		{
			// The panel moves by the inverse of the slider's change: a slider moving from x 0 to
			// 40 moves the panel 40 to the left.
			_buttonsPanel.Position += e.OldPosition - e.NewPosition;
		}

		/// <summary>
		/// Every item's click lands here. After the name, preview and button refresh, each item
		/// compares ids to pick its own background, so only the clicked one is highlighted.
		/// </summary>
		private void sic_Selected(SkinItemControl source)
        {
			_selectedSkin = source;
	        UpdateSelectedSkinItem();
            foreach (IControl c in _buttonsPanel.Controls)
            {
                SkinItemControl sic = c as SkinItemControl;
                sic.SkinSelected(source);
            }
        }
        #endregion

        private void CreateAvailableSkins()
		{
			// Built-in skins are not put into _skinIds, so the duplicate check in
			// CreateDlcSkinButton only covers skins added there.
			foreach (int skinId in CCFDLCConstants.AvailableSkinPreviews)
			{
				SkinItemControl sic = new SkinItemControl(skinId);
				sic.LoadContent(SpriteSheet);
				_buttonsPanel.AddControl(sic);
                CheckIfSelectedSkinItem(sic);
                sic.Selected += sic_Selected;
			}
		}

        private void RefreshSkinItemControls()
		{
			foreach (SkinItemControl skinItem in _buttonsPanel.Controls.OfType<SkinItemControl>())
				skinItem.UpdateLockStatus();

			// Skipped while nothing is selected, because UpdateSelectedSkinItem reads
			// _selectedSkin.
			if (_selectedSkin != null)
				UpdateSelectedSkinItem();
		}

		#region Methods

		private void CreateDlcSkinButton(int skinId)
		{
			// Returns early for an id already added, so repeated calls leave one button per DLC
			// skin.
			if (_skinIds.Contains(skinId))
				return;

			SkinItemControl sic = new SkinItemControl(skinId);
			sic.LoadContent(SpriteSheet);
			// The id is added before CheckIfSelectedSkinItem runs, so IndexOf there finds this
			// item's slot.
			_skinIds.Add(skinId);
			_buttonsPanel.AddControl(sic);
			CheckIfSelectedSkinItem(sic);
			sic.Selected += sic_Selected;
		}

        private void UpdateSelectedSkinItem()
        {
            _skinName.Text = new System.Text.StringBuilder(_selectedSkin.LocalizedName);
            UpdateSkinNamePosition();

            // The button shows only while the browsed skin differs from the applied one; its label
            // is Buy for a locked skin and Select otherwise.
            if (_selectedSkin == _lastSelectedSkin)
            {
                RemoveSelectButton();
            }
            else
            {
                AddSelectButton();
                SetButtonText(_selectedSkin.IsLocked ? _dtBuy : _dtSelect);
            }

            // A skin preview, when present, replaces the default one at PreviewAnimPos; otherwise
            // the earlier skin preview is hidden and the default is shown.
            if (_selectedSkin.Preview != null)
            {
                _defaultSkinPreview.Alpha = 0;
                _previewAnimation = _selectedSkin.Preview;

                _previewAnimation.Position = PreviewAnimPos;
                _previewAnimation.Alpha = 1f;
            }
            else
            {
                if (_previewAnimation != null)
                {
                    _previewAnimation.Alpha = 0;
                }
                _defaultSkinPreview.Alpha = 1;
                _defaultSkinPreview.Position = PreviewAnimPos;
            }
		}

		private void AddSelectButton()
		{
			// The Contains checks keep the button from being added twice or removed when it is
			// absent.
			if (!Controls.Contains(_selectSkinButton))
				Controls.Add(_selectSkinButton);
		}

		private void RemoveSelectButton()
		{
			if (Controls.Contains(_selectSkinButton))
				Controls.Remove(_selectSkinButton);
		}

		private void SetButtonText(DrawableText dt)
		{
			_selectSkinButton.Foreground.Graphics = dt;
		}

        private void UpdateSkinNamePosition()
        {
            // Centres the text on SkinNamePos: a 100x40 name lands at (68, 562). It must rerun
            // after each text change, since Size depends on the text.
            _skinName.Position = SkinNamePos - _skinName.Size / 2f;
        }

        private void CheckIfSelectedSkinItem(SkinItemControl skinItem)
        {
            if (skinItem.SkinId == _components.UserTemplate.SelectedSkin.Id)
            {
                // If something was already selected, that item becomes _lastSelectedSkin and this
                // one the browsed skin. On the first match both point here, so no select button
                // shows.
                if (_selectedSkin != null)
                {
                    _lastSelectedSkin = _selectedSkin;
                    _selectedSkin = skinItem;
                }
                else
                {
                   _lastSelectedSkin=_selectedSkin = skinItem;
                }
                UpdateSelectedSkinItem();
                skinItem.ChangeBackground(true);
                // The slot is _skinIds.IndexOf plus the number of built-in skins; with 3 built-in
                // skins, the first DLC skin gives 3.
                MakeSliderGoToItem(_skinIds.IndexOf(skinItem.SkinId) + CCFDLCConstants.AvailableSkinPreviews.Length);
            }
        }

        private void MakeSliderGoToItem(int p)
        {
            // Average item width: the panel width spread evenly over its controls.
            float buttonWidth = _buttonsPanel.Size.X / _buttonsPanel.Controls.Count;
            float mySkinPos = buttonWidth*(p-1);

            // Scrolls so the item's centre lands at x 240, clamped at 0. A 600-wide panel of 4
            // items gives a width of 150; p 3 with the slider at x 0 gives 75 + 300 - 240 = 135.
            float newPosX = Math.Max(0, _slider.Position.X + buttonWidth / 2 + mySkinPos - 240);
            _slider.BasePosition = new Vector2(newPosX, 0);
        }
        #endregion
        #endregion
    }
}
