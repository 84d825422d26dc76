/*
 * Shows the credits as a popup that slides in from the left. LoadContent reads Credits.xml into
 * groups and lays out every title and name line once, with each entry holding a stored screen
 * position. Draw renders these lines through a composed camera. That camera's vertical position
 * follows a slider driven by drag and tap gestures, and while no finger is down and the slider has
 * nearly stopped, Update scrolls it by itself until it reaches the end. OnShown puts the slider
 * back at the top.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Chicken.Extensions;
using Chicken.Screens.Base;
using Chicken.UserControls;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Screens
{
    internal class CreditsScreen : SlidingPopUpScreen
    {
        #region Constants

        /// <summary>
        /// This relative path is opened with XmlReader.Create each time content is loaded.
        /// </summary>
        private const string XmlPath = "Credits.xml";
        private const float GroupSpacing = 30f;
        private const float LineSpacing = 10f;
        private const float TitleToContentSpacing = 7f;
        private const float AutoScrollSpeed = 25f;
        /// <summary>
        /// The first group title starts at y = 650, near the bottom of the 800-high area covered by
        /// the touch sensor, so the credits scroll up into view.
        /// </summary>
        private const float InitialHeight = 650f;

        #endregion

        #region Fields

        private DisplayGroup[] _groups;
        private SpriteFont _groupNameFont;
        private SpriteFont _nameFont;
        private SomethingSlider _slider;
        /// <summary>
        /// This holds the height of "X" in the name font and is used as the vertical step after
        /// each person's line.
        /// </summary>
        private float _personHeight;
        private Camera _camera;
        private TouchSensor _sensor;
        private ComposedCamera _composedCamera;
        
        #endregion

        #region Properties

        private Color TitleColor = new Color(255, 36, 39);
        private Color NameColor = Color.Black;
        
        public override bool IsNotAvailableInTrial
        {
            get { return false; }
        }
        
        #endregion


        /// <summary>
        /// The false argument and the settings below are passed to SlidingPopUpScreen: a fixed
        /// slide-in from x = -480, a 0.95 fade to black, 0.3 s on and 0.5 s off.
        /// </summary>
        public CreditsScreen(ScreenGroupBase group) : base(group, false)
        {
            RandomDirection = false;
            StartPosition = new Vector2(-480, 0);
            FadeToBlackTarget = 0.95f;
            IsPopup = true;
            DontTombstoneMeBro = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.3f);
            TransitionOffTime = TimeSpan.FromSeconds(0.5f);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            GameComponents components = GameComponents.Instance;

            Controls.Add(components.AlwaysLoadedScreensGroup.SpriteSheet.GetSprite("blue_background"));

            _groupNameFont = components.Fonts[EFont.CartonSix54];
            _nameFont = components.Fonts[EFont.CartonSix];
            _personHeight = _nameFont.MeasureString("X").Y;

            var reader = XmlReader.Create(XmlPath, new XmlReaderSettings());
            // The static serializer below turns the XML into ChickenGroups, and DisplayGoups then
            // turns those groups into positioned lines.
            var lfl = (ChickenGroups)_serializer.Deserialize(reader);
            _groups = DisplayGoups(lfl.Groups);
            reader.Close();
            
            _camera = new Camera();

            _sensor = new TouchSensor(new Vector2(480, 800), ChickenGestureType.FreeDrag, ChickenGestureType.Tap);

            _slider = new SomethingSlider(Vector2.Zero, Orientation.Vertical, _sensor, TargetType.Camera);
            _slider.Min = 0;
            // The scroll range ends 30 units below the last name's top, minus one 800-high screen.
            // If the last line is at y = 1500, Max is 730; if the content is shorter than a
            // screen, Max is clamped to 0.
            _slider.Max = Math.Max(_slider.Min, _groups.FastLast().Positions.FastLast().Y + LineSpacing + 20 - 800);
            _slider.TargetPositionChanged += SliderSlid;

            // The slider moves _camera, and the result is combined with slidingCamera, so drawing
            // follows both the scroll and the popup's slide.
            _composedCamera = new ComposedCamera(_camera, slidingCamera);

            Controls.Add(_slider);
        }

        private void SliderSlid(object sender, TargetPositionChangedArgs<Vector2> e)
        {
            _camera.Position = e.NewPosition.ToVector3();
        }

        /// <summary>
        /// Lays out the <paramref name="groups"/> and their entries for display.
        /// </summary>
        /// <param name="groups">The groups.</param>
        /// <returns></returns>
        private DisplayGroup[] DisplayGoups(Group[] groups)
        {
            DisplayGroup[] dgroups = new DisplayGroup[groups.Length];
            // y is a running cursor: each title and name takes the current value and then pushes
            // it down.
            float y = InitialHeight;

            for (int i = 0; i < groups.Length; i++)
            {
                var group = groups[i];
                int length = group.People.Length;
                var dgrp = new DisplayGroup
                {
                    Group = group,
                    Names = new string[length],
                    Positions = new Vector2[length]
                };

                // Group spacing is added only between groups, not before the first one.
                if (i > 0) y += GroupSpacing;

                dgrp.TitlePosition = new Vector2(Constants.ScreenWidth / 2f, y);

                dgroups[i] = dgrp;
                // The step uses the title font's full LineSpacing, even though DrawDisplayGroup
                // renders titles at scale 0.6.
                y += _groupNameFont.LineSpacing + TitleToContentSpacing;

                for (int j = 0; j < group.People.Length; j++)
                {
                    var person = group.People[j];
                    if (j > 0)
                    {
                        y += LineSpacing;
                    }
                    // A null name or role becomes empty. Values starting with "cred_" are looked
                    // up as resource keys in the current culture.
                    string name = person.Name ?? string.Empty;
                    if (name.StartsWith("cred_"))
                        name = Strings.ResourceManager.GetString(name, Strings.Culture);
                    string role = person.Role ?? string.Empty;
                    if (role.StartsWith("cred_"))
                        role = Strings.ResourceManager.GetString(role, Strings.Culture);
                    // A person "Ann" with role "Art" becomes "Ann - Art"; with an empty role, the
                    // line is just "Ann".
                    string text = name + " - " + role;
                    if (string.IsNullOrEmpty(role))
                    {
                        text = name;
                    }
                    float width = _nameFont.MeasureString(text).X;

                    dgrp.Names[j] = text;
                    // The line is centred horizontally. With a screen width of 480 and text 200
                    // wide, x is 140.
                    dgrp.Positions[j] = new Vector2((Constants.ScreenWidth - width) / 2f, y); 
                    y += _personHeight;
                }
            }

            return dgroups;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            _composedCamera.Update(gameTime);
            
            // Auto-scroll runs only when no touch is down and the squared slider velocity is at
            // most 0.1, so it never fights a drag or a fling.
            if (_sensor.Touches.Count == 0)
            {
                if (_slider.Velocity.LengthSquared() <= 0.1f)
                {
                    float dy = AutoScrollSpeed * gameTime.ElapsedSeconds();
                    // The step adds 25 units per second of frame time to the current target and is
                    // clamped to Max. At 1/30 s per frame this is about 0.83 units.
                    _slider.BasePosition = new Vector2(0, Math.Min(_slider.Max, _slider.TargetPosition.Y + dy));
                }
            }
        }
        
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Drawing through the composed camera is what makes the fixed layout positions scroll
            // and slide.
            Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, _composedCamera);

            foreach (DisplayGroup group in _groups)
            {
                DrawDisplayGroup(group);
            }
            Renderer.EndBatch();
        }

        private void DrawDisplayGroup(DisplayGroup dgrp)
        {
            string name = dgrp.Group.Name ?? string.Empty;
            if (name.StartsWith("cred_"))
                name = Strings.ResourceManager.GetString(name, Strings.Culture);
            var size = _groupNameFont.MeasureString(name);
            // The origin is half the text width, so each title is centred on TitlePosition.X and
            // drawn at 0.6 scale.
            Renderer.DefaultSpriteBatch.DrawString(_groupNameFont, name, dgrp.TitlePosition, TitleColor, 0, size * new Vector2(0.5f, 0f), 0.6f, SpriteEffects.None, 0);

            for (int j = 0; j < dgrp.Names.Length; j++)
            {
                var text = dgrp.Names[j];
                var position = dgrp.Positions[j];
                Renderer.DefaultSpriteBatch.DrawString(_nameFont, text, position, NameColor);
            }
        }
        
        public override void OnShown()
        {
            base.OnShown();
            // Each time the credits are shown they start again from the top.
            _slider.ResetTarget(Vector2.Zero);
        }

        #region Serializer


        /// <summary>
        /// A single static serializer is shared by all instances, so it is built only once.
        /// </summary>
        private static XmlSerializer _serializer = new XmlSerializer(typeof(ChickenGroups));

        #endregion
    }
}
