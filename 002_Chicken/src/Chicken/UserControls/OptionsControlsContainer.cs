/*
 * Builds the options panel (background, title, language picker, three sliders, two checkboxes, and
 * tutorial and reset buttons) and adds each piece to the container as it is created. The controls
 * start from the settings object held in _userSettings, and every change handler writes back into
 * that same object. Sound changes are also applied at once to SoundEngine and the soundtrack. The
 * language picker is a separate selection container shown in an overlay; picking an entry relabels
 * the language button, stores the culture key and may show a notice. The Camera and UserSettings
 * setters push their value into the child controls, so they rely on CreateControls having run in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using Chicken.Screens.Base;
using Chicken.Storage;
using Chicken.Textures;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Sound;
using Chicken.UserControls.FancyButtons;
using Button = Chicken.UserControls.FancyButtons.Button;
using Chicken.Screens;
using Chicken.Extensions;
using System.Diagnostics;
using System.Linq;

namespace Chicken.UserControls
{
    class OptionsControlsContainer : ControlsContainer
    {
        /// <summary>
        /// The slider range runs 0.1 past each end of 0..1. The sound handlers clamp to 0..1 before
        /// applying, but the raw value is what gets stored in the settings.
        /// </summary>
        private const float SliderMin = -0.1f; //hack
        private const float SliderMax = 1.1f;  //hack
        private readonly Color TextColor = Color.Black;

        #region Fields
        StaticSprite _background;

        NamedSlider _fxSoundSlider, _ambientSoundsSlider, _accSlider;

        ScalableDrawableText _languageBtnText;
        SelectionContainer<string> _languageSelectionContainer;
        Dictionary<string, string> _cultureNames;

        PushedButton _btnMute, _btnVibrate;
        Button _btnPlayTutorial, _btnResetSettings, _btnLanguageSelect;
        StaticSprite _btnPlayBackground, _btnResetBackground, _btnLanguageBackground;
        ISpriteSheet _sheet;
        SpriteFont _font;
        GameScreen _parent;
        Camera _camera;
        Settings _userSettings;
        GameComponents _components = GameComponents.Instance;
        #endregion

        #region Properties
        public NamedSlider AccSlider { get { return _accSlider; } }
        public NamedSlider SoundSlider { get { return _fxSoundSlider; } }
        /// <summary>
        /// Hides the base Camera with new, so only an assignment through this type reaches the
        /// slider touch sensors and the five buttons.
        /// </summary>
        public new Camera Camera 
        { 
            get { return _camera; }
            set 
            {
                _camera = value;
                _accSlider.Slider.TouchSensor.Camera = value;
                _fxSoundSlider.Slider.TouchSensor.Camera = value;
                _ambientSoundsSlider.Slider.TouchSensor.Camera = value;
                _btnMute.Camera = value;
                _btnVibrate.Camera = value;
                _btnPlayTutorial.Camera = value;
                _btnResetSettings.Camera = value;
                _btnLanguageSelect.Camera = value;
            }
        }
        /// <summary>
        /// Only copies the values into the sliders and checkboxes; it neither applies audio levels
        /// nor touches the language selection, which ResetSettingsToDefault and
        /// LoadLanguageSelection handle separately.
        /// </summary>
        public Settings UserSettings { 
            get { return _userSettings; }
            set 
            {
                _userSettings = value;

                _fxSoundSlider.Slider.ProgressBar.Value = value.EffectsVolume;
                _accSlider.Slider.ProgressBar.Value = value.AccelerometerSensitivity;
                _ambientSoundsSlider.Slider.ProgressBar.Value = value.MusicVolume;
                _btnMute.Activated = value.MuteAllSounds;
                // The checkbox means "vibrations enabled", so it holds the inverse of
                // DisableVibrations.
                _btnVibrate.Activated = !value.DisableVibrations;
            }
        }
        #endregion

        public OptionsControlsContainer(Vector2 position, Vector2 size, GameScreen parent)
            : base(position, size)
        {
            _parent = parent;
            _sheet = _components.AlwaysLoadedScreensGroup.SpriteSheet;
            CreateControls();
        }

        /// <summary>
        /// Goes through the UserSettings setter so the controls show the defaults, then applies
        /// mute and both volumes directly. From here on, handlers write into the new object rather
        /// than the one read from UserTemplate in CreateControls.
        /// </summary>
        public void ResetSettingsToDefault()
        {
            UserSettings = new Settings();//reset settings
            SoundEngine.IsMute = UserSettings.MuteAllSounds;
            _components.Audio.Soundtrack.IsMute = UserSettings.MuteAllSounds;
            _components.Audio.Soundtrack.Volume = UserSettings.MusicVolume;
            SoundEngine.Volume = UserSettings.EffectsVolume;
        }

        #region Create Controls
        /// <summary>
        /// The font and _userSettings must be set before the Create* calls, because the sliders,
        /// checkboxes and LoadLanguageSelection read them. The background is added ahead of every
        /// other control.
        /// </summary>
        private void CreateControls()
        {
            _font = _components.Fonts[EFont.SFCartoonist24];
            _sheet = _components.AlwaysLoadedScreensGroup.SpriteSheet;
            _userSettings = GameComponents.Instance.UserTemplate.Settings;
            _background = _sheet.GetSprite("ScrollBackground");
            AddControl(_background);

            CreateTitle();
            CreateLanguageSelect();
            CreateSliders();
            CreatePushButtons();
            CreatePlayButton();
            CreateResetButton();
        }

        private void CreateResetButton()
        {
            // An x of 240 is the shared horizontal centre used by the title, the buttons and the
            // language list.
            var btnPosition = new Vector2(240, 735);
            var btnSprite = _sheet.GetSprite("options_button");
            btnSprite.Scale = new Vector2(.58f);
            // The label width is capped at the scaled sprite width minus 40, which leaves a margin
            // inside the button.
            var text = new ScalableDrawableText(_components.Fonts[EFont.CartonSix36], Strings.OptionsResetDefaultTitle, btnSprite.Size.X - 40);
            text.Origin = text.UnscaledSize / 2;
            text.Color = TextColor;
            var sensor = new TouchSensor(btnSprite.Size);
            sensor.Origin = btnSprite.Size / 2;
            _btnResetSettings = new Button(text, btnSprite, sensor: sensor, downScale: 0.1f);//center button       
            _btnResetSettings.Position = btnPosition;
            _btnResetSettings.Click += _btnResetSettings_Click;
            AddControl(_btnResetSettings);
        }

        private void CreateTitle()
        {
            var color = Color.Black;
            var titleBackGear = _sheet.GetSprite("LeftGear");
            titleBackGear.Origin = titleBackGear.UnscaledSize / 2;
            titleBackGear.Color = color;

            var titleForwardGear = _sheet.GetSprite("RightGear");
            titleForwardGear.Origin = titleForwardGear.UnscaledSize / 2;
            titleForwardGear.Color = color;

            var titleUnderline = _sheet.GetSprite("TitleUnderline");
            titleUnderline.Origin = titleUnderline.UnscaledSize / 2;
            titleUnderline.Color = color;
            
            var titlePosition = new Vector2(240, 90);

            var title = new DrawableText(_components.Fonts[EFont.CartonSix46], Strings.Options);
            title.Origin = title.UnscaledSize / 2;
            title.Color = TextColor;
            title.Position = titlePosition;
            
            // Separates the gears from the title by half the title width, a 15-unit gap and half a
            // gear width. For example, a 200-wide title with 40-wide gears gives a delta of
            // 100+15+20 = 135, placing the gears at x 105 and 375.
            var delta = new Vector2(title.Size.X / 2 + 15 + titleBackGear.Size.X / 2, 0);
            
            titleBackGear.Position = titlePosition - delta;
            titleForwardGear.Position = titlePosition + delta;
            // The title's origin is its centre, so adding half its height puts the underline at
            // the title's bottom edge.
            titleUnderline.Position = titlePosition + new Vector2(0, title.Size.Y / 2 + 0);

            AddControl(title);
            AddControl(titleBackGear);
            AddControl(titleForwardGear);
            AddControl(titleUnderline);
        }

        private void CreatePlayButton()
        {//forth button
            var btnPosition = new Vector2(240, 185);
            var sprite = _sheet.GetSprite("options_button");
            sprite.Scale = new Vector2(.65f);
            sprite.Origin = sprite.Size / 2;
            var textOfButton = new DrawableText(_components.Fonts[EFont.CartonSix40], Strings.PlayTutorial);
            textOfButton.Origin = textOfButton.UnscaledSize / 2;
            textOfButton.Color = TextColor;
            var sensor = new TouchSensor(sprite.Size);
            sensor.Origin = sprite.Size / 2;
            _btnPlayTutorial = new Button(textOfButton, sprite, sensor: sensor);//center button       
            _btnPlayTutorial.Position = btnPosition;
            _btnPlayTutorial.Click += _btnPlayTutorial_Click;
            AddControl(_btnPlayTutorial);
        }

        void _btnPlayTutorial_Click(Button source)
        {
            // Pushes the HowToPlay screen from the always-loaded group on top of the current
            // screens.
            _components.ScreenManager.AddScreen(_components.AlwaysLoadedScreensGroup[EScreen.HowToPlay]);
        }
        
        void _btnResetSettings_Click(Button source)
        {
            // Settings are not changed on click. ResetSettingsToDefault is passed to the dialog as
            // its callback.
            MessageBoxScreen.Show(Strings.OptionsResetDefaultTitle, Strings.OptionsResetDefault, 
                                    "HappyChicken", "BtnCancel", "BtnOkay", Strings.No.ToUpper(), Strings.Yes.ToUpper(), ResetSettingsToDefault);
        }

        private void CreateLanguageSelect()
        {//second button
            var btnPosition = new Vector2(240, 260);
            var btnSprite = _sheet.GetSprite("options_button");
            btnSprite.Scale = new Vector2(.65f);
            var font = GameComponents.Instance.Fonts[EFont.CartonSix40];
            // Starts empty and gets its text in LanguageSelectionChanged; the width limit is later
            // enforced by ScaleToFitWidth.
            _languageBtnText = new ScalableDrawableText(font, "", btnSprite.Size.X - 40);
            _languageBtnText.Origin = _languageBtnText.UnscaledSize / 2;
            _languageBtnText.Color = TextColor;
            var sensor = new TouchSensor(btnSprite.Size);
            sensor.Origin = btnSprite.Size / 2;
            _btnLanguageSelect = new Button(_languageBtnText, btnSprite, sensor: sensor);//center button       
            _btnLanguageSelect.Position = btnPosition;
            _btnLanguageSelect.Click += languageBtn_Click;
            AddControl(_btnLanguageSelect);

            //create language selection
            List<ToggleSprite<string>> list = new List<ToggleSprite<string>>(5);

            //keys for the available languages
            string[] cultureKeys = new string[] { "none", "de", "es", "fr", "it", "en" };
            //text to appear that will describe the language
            string[] labels = new string[] { Strings.Default, "Deutsch", "Español", "Francais", "Italiano", "English" };
            // Maps each culture key to its display label. It is also the whitelist that
            // LoadLanguageSelection and LanguageSelectionChanged check keys against. The "none"
            // key stands for a null Language in the settings.
            _cultureNames = new Dictionary<string, string>();
            var selectionFont = GameComponents.Instance.Fonts[EFont.CartonSix36];

            //create toggle sprites
            for (int i = 0; i < cultureKeys.Length; i++)
            {
                var cultureKey = cultureKeys[i];
                var label = labels[i];

                _cultureNames[cultureKey] = label;

                var textOff = new DrawableText(selectionFont, label, 300) { Color = Color.White };
                var textOn = new DrawableText(selectionFont, label, 300) { Color = Color.DarkOrange };
                var tog = new ToggleSprite<string>(textOff, textOn, cultureKey);
                // Centres each entry on x 240 and stacks the entries 50 apart, so "none" sits at y
                // 200 and "en" at y 450.
                tog.Position = new Vector2(240 - tog.Size.X / 2, 200 + i * 50);
                list.Add(tog);
            }

            //create the container
            var comp = GameComponents.Instance;
            var sheet = comp.AlwaysLoadedScreensGroup.SpriteSheet;

            //create blank background
            var background = sheet.GetSprite("Blank", sheet.GetRectangle("Blank").WithoutBorders());
            background.Color = Color.Black * .85f;
            // Scales the blank sprite to 200 by 50*6+30 = 330 units. Placed at (140,180), it spans
            // x 140..340, which is centred on 240, and y 180..510, behind all six entries.
            background.Scale = new Vector2(200, 50 * cultureKeys.Length + 30) / background.UnscaledSize;
            background.Position = new Vector2(140, 180);

            _languageSelectionContainer = new SelectionContainer<string>(list, background);
            _languageSelectionContainer.SelectionChanged += LanguageSelectionChanged;

            // Must run last, because it needs both _cultureNames and _languageSelectionContainer
            // to exist.
            LoadLanguageSelection();
        }

        void languageBtn_Click(Button source)
        {
            OverlayScreen.OpenOverlay(_languageSelectionContainer);
        }

        void LoadLanguageSelection()
        {
            string culture = _userSettings.Language;

            // Any null or unrecognised stored culture (for example "pt") is cleared to null and
            // shown as the "none" entry.
            if (culture == null || !_cultureNames.ContainsKey(culture))
            {
                _userSettings.Language = null;
                culture = "none";
            }

            _languageSelectionContainer.ForceSelection(culture, true);
        }

        void LanguageSelectionChanged(object sender, SingleSelectionChangedEventArgs<string> e)
        {
            // Rejects null or unknown keys by calling Debugger.Break and leaving the label and
            // settings unchanged.
            if (e.NewSelection == null || !_cultureNames.ContainsKey(e.NewSelection))
            {
                Debugger.Break();
                return;
            }

            // Text is edited in place, so it is cleared before the new label is appended. The
            // origin is recomputed because the length changed, then the text is shrunk to the
            // button width.
            _languageBtnText.Text.Clear();
            var language = _cultureNames[e.NewSelection];
            _languageBtnText.Text.Append(Strings.Language + ": " + language);
            _languageBtnText.Origin = _languageBtnText.UnscaledSize/2;
            _languageBtnText.ScaleToFitWidth();
            // Selecting "none" (in any letter case) stores null, so the stored value is either
            // null or one of the other culture keys.
            _userSettings.Language = e.NewSelection.Equals("none", StringComparison.InvariantCultureIgnoreCase) ? null : e.NewSelection;
            UpdateCulture();
        }

        void UpdateCulture()
        {
            var manager = GameComponents.Instance.ScreenManager;

            // The notice appears only when the parent screen's index in the screen manager is
            // above 0. It has a single OK button and no callback.
            if (manager.ScreenIndex(_parent) > 0)
            {
                MessageBoxScreen.Show(Strings.LangOptionTitle, Strings.LangOptionChange,
                 "HappyChicken", "BtnOkay", null, Strings.Ok.ToUpper(), null);
            }
        }

        private void CreateSliders()
        {
            _fxSoundSlider = CreateSlider(0, Strings.SoundVolume, EffectsChanged, _userSettings.EffectsVolume);
            _ambientSoundsSlider = CreateSlider(1, Strings.AmbientMusicVolume, AmbientChanged, _userSettings.MusicVolume);
            _accSlider = CreateSlider(2, Strings.Sensitivity, AccSensitivityChanged, _userSettings.AccelerometerSensitivity);
        }

        /// <summary>
        /// The index i picks the sprite "options_slider1" to "options_slider3" and the row y = 297
        /// + 100*i, giving 297, 397 and 497. The val argument sets the initial position within
        /// SliderMin..SliderMax.
        /// </summary>
        private NamedSlider CreateSlider(int i, string name, EventHandler<Slider.SliderChangedEventArgs> handler, float val)
        {
            var step = _sheet.GetSprite("ProgressBarStep", _sheet.GetRectangle("ProgressBarStep").WithoutBorders());
            var progressBar = _sheet.GetSprite("ProgressBarBackground");

            StaticSprite sliderBar = _sheet.GetSprite("ProgressBarIndicator");
            sliderBar.Origin = sliderBar.UnscaledSize / 2;

            var img = _sheet.GetSprite("options_slider" + (i+1));

            Slider slid = new Slider(sliderBar, img, step, progressBar, new Vector2(-1, -5), Vector2.UnitX,85,
                                     SliderMin, SliderMax, val, 30, 0, new Vector2(0, 1)); //hack            
            // The handler is attached before the NamedSlider is returned, so CreateSliders never
            // has to wire events itself.
            slid.ValueChanged += handler;
            var position = new Vector2(9, i * 100 + 297);

            NamedSlider namedSlider = new NamedSlider(GameComponents.Instance.Fonts[EFont.SFCartoonist24], name, slid,450); //hack
            namedSlider.Position = position;
            AddControl(namedSlider);

            return namedSlider;
        }
        
        private void CreatePushButtons()
        {            
            // Rows are 53 apart from y 600: vibrations at 600, mute at 653. The vibrations box
            // starts checked when vibrations are not disabled.
            _btnVibrate = CreatePushBtn(600, 53, 0, LocalizedLabel("OptionsEnableVibrations"), _pbEnableVibrations_Click,!_userSettings.DisableVibrations);
            _btnMute = CreatePushBtn(600, 53, 1, LocalizedLabel("OptionsMuteAll"), _pbMuteAllSounds_Click,_userSettings.MuteAllSounds);
        }

        private PushedButton CreatePushBtn(float startY, float diffY, int i, string text, PushedButton.ClickHandler handler, bool activated)
        {
            StaticSprite offimg = _sheet.GetSprite("CheckBox");
            StaticSprite onimg = _sheet.GetSprite("CheckBoxChecked");

            PushedButton btn = new PushedButton(new ScalingGraphics(offimg, downScale: .25f), new ScalingGraphics(onimg, downScale: .25f), activated);
            btn.Click += handler;
            TextBlock btnText = new TextBlock(text,_font,Color.Black,300f,null,false); //hack
            // Centres the checkbox and label together around x 240. For example, a 50-wide box
            // with a 250-wide label gives size 300 and a left edge at x 90. The width is measured
            // before ScaleToFit shrinks the label.
            float size = btn.Size.X + btnText.Size.X;

            Vector2 position = new Vector2(240 - size / 2, startY + i * diffY);
            btn.TopLeft = position;
            // The label sits 60 right and 10 down from the checkbox's top-left corner.
            btnText.Position = position + new Vector2(60, 10);
            btnText.ScaleToFit(1, false);
            AddControl(btnText);
            AddControl(btn);

            return btn;
        }

        /// <summary>
        /// Looks the key up for the current Strings.Culture. ResourceManager.GetString returns null
        /// when the key is not found.
        /// </summary>
        private string LocalizedLabel(string key)
        {
            return Strings.ResourceManager.GetString(key, Strings.Culture);
        }

        private void _pbMuteAllSounds_Click(Button source)
        {
            // The handler is attached only to _btnMute, a PushedButton. It reads the button's
            // Activated state and applies mute to both the effects engine and the soundtrack.
            _userSettings.MuteAllSounds = (source as PushedButton).Activated;
            SoundEngine.IsMute = _userSettings.MuteAllSounds;
            GameComponents.Instance.Audio.Soundtrack.IsMute = _userSettings.MuteAllSounds;
        }

        private void _pbEnableVibrations_Click(Button source)
        {
            // The stored flag is the inverse of the checkbox state: checked means vibrations are
            // enabled.
            _userSettings.DisableVibrations = !(source as PushedButton).Activated;
        }
        #endregion

     
        private void AmbientChanged(object sender, Slider.SliderChangedEventArgs args)
        {
            // Stores the raw slider value, which can be as low as -0.1 or as high as 1.1. Only the
            // applied volume is clamped, so 1.08 is stored while the soundtrack plays at 1.0.
            _userSettings.MusicVolume = args.NewValue;
            float vol = MathHelper.Clamp(args.NewValue, 0, 1);
            GameComponents.Instance.Audio.Soundtrack.Volume = vol;
        }

        private void EffectsChanged(object sender, Slider.SliderChangedEventArgs args)
        {
            _userSettings.EffectsVolume = args.NewValue;
            // Same clamping as AmbientChanged: -0.05 is kept in EffectsVolume while
            // SoundEngine.Volume becomes 0.
            float vol = MathHelper.Clamp(args.NewValue, 0, 1);
            SoundEngine.Volume = vol;            
        }

        private void AccSensitivityChanged(object sender, Slider.SliderChangedEventArgs args)
        {
            // Sensitivity is only stored, unclamped, and nothing here applies it at once.
            float val = args.NewValue;
            _userSettings.AccelerometerSensitivity = val;
        }
    }
}
