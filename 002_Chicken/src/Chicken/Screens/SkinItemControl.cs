/*
 * Represents one skin in the skin list as a Button with the skin's icon in front and a background
 * that switches between neutral and selected sprites, plus a lock overlay and a checkmark.
 * LoadContent must run before Position, Update or Draw, since it loads the sprites those members
 * use and creates the button. A click on the button is re-raised as Selected with this control as
 * the source. The owner then calls SkinSelected on each entry to move the highlight.
 */
using Chicken.DLCFramework;
using Chicken.DLCFramework.Chicken;
using Chicken.DLCFramework.Chicken.Previews;
using Chicken.Screens;
using Chicken.Textures;
using Chicken.UserControls;
using Chicken.UserControls.FancyButtons;
using Chicken.Utils;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Input;
using Microsoft.Xna.Framework.Input.Touch;


namespace Chicken.Screens
{
    internal class SkinItemControl : IControl, IAm2D, IHavePosition
    {
		public delegate void ClickHandler(SkinItemControl source);
		/// <summary>
		/// Carries the item itself as the source, not the inner Button.
		/// </summary>
		public event ClickHandler Selected;

        private int _skinId;
        private StaticSprite _icon;
        private RenderElement2D _preview;
        private string _localizedName;
        private Button _button;

        private GameComponents _components = GameComponents.Instance;

	    #region Properties
        public int SkinId { get { return _skinId; } }
        public StaticSprite Icon { get { return _icon; } }
        public RenderElement2D Preview { get { return _preview; } }
        public string LocalizedName { get { return _localizedName; } }
        /// <summary>
        /// Compares against the skin stored in the user template, not the one being browsed; this
        /// is what shows the checkmark.
        /// </summary>
        public bool IsSelected { get { return _components.UserTemplate.SelectedSkin.Id == _skinId; } }
        /// <summary>
        /// IsUnlocked returns true, so IsLocked is false for every item.
        /// </summary>
        public bool IsLocked { get { return !IsUnlocked(); } }
	    #endregion

        #region Public Methods

		public SkinItemControl()
		{

		}

        public SkinItemControl(int skinId)
        {
            _skinId = skinId;
        }


        /// <summary>
        /// Scales the lock sprite to the icon's size: a 50x40 lock over a 100x80 icon gets a scale
        /// of (2, 2), around a centred origin.
        /// </summary>
        public void LoadLockIcon(Vector2 iconSize)
        {
            _lockIcon = GameComponents.Instance.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("LockIcon");
			_lockIcon.Alpha = 0.7f;
            Vector2 lockIconSize = _lockIcon.Size;
			_lockIcon.Scale = new Vector2(iconSize.X / lockIconSize.X, iconSize.Y / lockIconSize.Y);
			_lockIcon.Origin = _lockIcon.UnscaledSize / 2f;
        }

        private bool IsUnlocked()
        {
            return true;
        }

        public void LoadContent(ISpriteSheet sheet)
        {
            string spriteSheetName = CCFDLCConstants.SkinIdToSpriteName[_skinId];
            _localizedName = CCFDLCConstants.LocalizedSkinNames[_skinId];
            // The icon sprite's name is the mapped sprite name followed by "Icon".
            _icon = sheet.GetSprite(string.Format("{0}Icon", spriteSheetName));

            _preview = new SkinPreviewRetriever().GetSkinPreview(_skinId);

			// The checkmark and backgrounds are built only when absent, so they survive another
			// LoadContent call; the lock icon and the button are rebuilt each time.
			TryCreateCheckmark();

			TryCreateButtonBackgrounds(sheet);

            // These two run last, because CreateButton uses _icon, _bgNeutral and _lockIcon.
            LoadLockIcon(_icon.Size);

            CreateButton();
        }

	    #region Image Creation

		private void TryCreateCheckmark()
		{
			if (_checkMark == null)
				CreateCheckmark();
		}

		private void CreateCheckmark()
		{
			_checkMark = GameComponents.Instance.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("check");
			_checkMark.Origin = _checkMark.UnscaledSize / 2f;
		}

		private void TryCreateButtonBackgrounds(ISpriteSheet sheet)
		{
			if (_bgNeutral == null)
				CreateButtonBackgrounds(sheet);
		}

		private void CreateButtonBackgrounds(ISpriteSheet sheet)
		{
			_bgSelected = sheet.GetSprite("css_button_selected");
			_bgNeutral = sheet.GetSprite("css_button_neutral");
		}
		#endregion

	    public void UpdateLockStatus()
        {
            // Only the unlocked case changes anything; a locked item keeps its overlay.
            if (!IsLocked)
			{
				_lockIcon.Alpha = 0;
                if (_preview != null)
				    _preview.Color = Color.White; // revert picture color when skin is unlocked

            }
        }

        private void CreateButton()
        {
            _button  = new Button(new ScalingGraphics(_icon),
                                         new ScalingGraphics(_bgNeutral));
            
            if (!IsLocked)
                _lockIcon.Alpha = 0;

	        // Re-raises the click as Selected with this item; nothing happens when no handler is
	        // attached.
	        _button.Click += source =>
		        {
			        if (Selected != null)
			            Selected(this);
		        };
        }
        #endregion

        #region Overrides
	    /// <summary>
	    /// Filled in by LoadContent; Position and Draw both use these.
	    /// </summary>
	    private StaticSprite _lockIcon;
	    private StaticSprite _bgSelected;
	    private StaticSprite _bgNeutral;
        private StaticSprite _checkMark;

		public void Update(GameTime time)
        {
           _button.Update(time);
        }

        public void Draw(GameTime time)
		{
			_button.Draw(time);
			// The lock overlay and checkmark draw above the button, the checkmark only for the
			// applied skin.
			_lockIcon.Draw(time);
            if (IsSelected)
                _checkMark.Draw(time);
        }

        public void HandleInput(InputState input)
        {
           _button.HandleInput(input);   
        }

        public float Alpha
        {
            get { return _button.Alpha; }
            set { _button.Alpha = value; }
        }

        public Vector2 Size
        {
            get { return _button.Size; }
        }

        public Vector2 Position
        {
            get { return _button.Position; }
            set
            {
                _button.Position = value;
				// The overlays share the button's position; the lock and checkmark are centred on
				// it through their origins.
				_bgSelected.Position = _bgNeutral.Position = value;
                if (_lockIcon != null)
				_lockIcon.Position = value;
                _checkMark.Position = _button.Position;
            }
        }
		#endregion

        public void SkinSelected(SkinItemControl sic)
        {
            // Highlights this item only when its id equals the chosen item's id.
            bool youAreTheGreatestOfAllTime = sic.SkinId == _skinId;
            ChangeBackground(youAreTheGreatestOfAllTime);
        }

	    public void ChangeBackground(bool makeItSelected)
	    {
	        _button.Background.Graphics = makeItSelected ? _bgSelected : _bgNeutral;
	    }
	}


}
