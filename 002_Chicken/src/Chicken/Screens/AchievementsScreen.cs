/*
 * Shows the player's local achievements as a scrollable list inside a popup that slides in from
 * the right. LoadContent sets up the fonts, the scroll camera, a vertical slider, the background
 * and the title. OnShown turns the user's LocalAchievements into one AchievementListItem per
 * entry, stacks them vertically and sets the slider's range from the last item. Moving the slider
 * moves the scroll camera, which is combined with the popup's sliding camera, so the list both
 * scrolls and slides with the screen. Draw clips the list to a fixed viewport below the title and
 * draws only the items that pass a visibility check.
 */
using Chicken.Extensions;
using System.Collections.Generic;
using Jalnonor.Games.Common.Rendering;
using Chicken.UserControls;
using Chicken.Textures;
using Microsoft.Xna.Framework;
using Chicken.Achievements;
using Microsoft.Xna.Framework.Graphics;
using Chicken.Screens.Base;

namespace Chicken.Screens
{
    internal class AchievementsScreen : SlidingPopUpScreen
    {
        /// <summary>
        /// Chooses what Draw shows: a centered status message for every state except Ready, which
        /// draws the list. It starts as WaitingForSignIn; OnShown and CreateAchievementsList both
        /// set it to Ready.
        /// </summary>
        private enum GameState
        {
            Error, WaitingForSignIn, WaitingForAchievements, Ready, UpdateNeeded
        }

        /// <summary>
        /// Screen region the list is clipped to: the full 480 width, starting 170 pixels down and
        /// 560 high, so it ends at 730 on an 800-high screen.
        /// </summary>
        private static readonly Viewport AchievementsViewport = new Viewport(0, 170, 480, 560);
        private const float TitleYOffset = 120;

        /// <summary>
        /// Scroll camera driven by the slider; _composedCamera combines it with the sliding camera.
        /// </summary>
        private Camera _camera;
        private ComposedCamera _composedCamera;
        private SomethingSlider _slider;
        private SpriteFont _mainFont;
        private SpriteFont _detailFont;
        /// <summary>
        /// Maps an achievement key to the sprite name of its icon; CreateAchievementsList indexes
        /// it with every achievement key.
        /// </summary>
        private Dictionary<string, string> _idToIcons;
        private object _achievementsLockObject = new object();

        public override bool IsNotAvailableInTrial
        {
            get
            {
                return false;
            }
        }

        public AchievementsScreen(ScreenGroupBase sgb)
            : base(sgb)
        {
            RandomDirection = false;
            // Fixed entry offset of one screen width to the right; RandomDirection is false, so
            // SlidingPopUpScreen keeps this value instead of randomizing it.
            StartPosition = new Microsoft.Xna.Framework.Vector2(480, 0);
            FadeToBlackTarget = 0.8f;
            IsPopup = true;
            TransitionOnTime = System.TimeSpan.FromSeconds(0.4f);
            TransitionOffTime = System.TimeSpan.FromSeconds(0.4f);
        }
        private List<AchievementListItem> _achievementList = new List<AchievementListItem>();
        private GameState _gamestate = GameState.WaitingForSignIn;

        public override void LoadContent()
        {
            // base.LoadContent must run first because it creates slidingCamera, which the
            // ComposedCamera below is built from.
            base.LoadContent();
            GameComponents instance = GameComponents.Instance;
            _mainFont = instance.Fonts[EFont.SFCartoonist24];
            _detailFont = instance.Fonts[EFont.SFCartoonist24];
            _camera = new Camera();
            // The slider starts at the origin; its Max is set for each list in
            // CreateAchievementsList.
            _slider = new SomethingSlider(Vector2.Zero, Orientation.Vertical, TargetType.Camera);
            _slider.TargetPositionChanged += new System.EventHandler<TargetPositionChangedArgs<Vector2>>(_slider_TargetPositionChanged);
            _composedCamera = new ComposedCamera(new Camera[] { _camera, slidingCamera });
            
            InitIdToIcons();
            CreateBackground();
            CreateTitle();
            // Background, title and slider are drawn by the base Draw through the sliding camera
            // only, so they stay in place while the scroll camera moves the list.
            Controls.Add(_slider);
        }

        private void InitIdToIcons()
        {
            // A key missing from this table makes the indexer in CreateAchievementsList throw
            // KeyNotFoundException, so every key in LocalAchievements needs an entry here.
            _idToIcons = new Dictionary<string, string>() {
                {"tutorialComplete", "ACH_TUT"},
                { "firstGoldMedal", "ACH_GOLD"},
                { "butcheryComplete", "ACH_BUTCHERY" },
                { "cemeteryComplete", "ACH_CEMETERY" },
                { "militaryComplete", "ACH_PHYSICS" },
                { "physicsComplete", "ACH_PHIS" },
                { "survivor", "ACH_SURV" },
                { "magnetMaster", "ACH_MAGNET" },
                { "goldenChicken", "ACH_GOLDEN" },
                { "millionCorn", "ACH_MILLION" },
                { "strongerThanCat", "ACH_CAT" },
                { "breakStuff", "ACH_DESTROY" },
                { "hatesWalls", "ACH_NOWALLS" },
                { "sausageEater", "ACH_SAUSAGE" },
                { "megaMultiplier", "ACH_MULT" },
                { "noFlapping", "ACH_NOFLAP" },
                 { "chickenscantfly", "ACH_CCF" },
                { "competitiveChicken", "ACH_COMP" },
                {"usedDelayed", "ACH_DELAYED"},
                { "expertChicken", "ACH_EXPERT" } 
                
            };
        }

        private void _slider_TargetPositionChanged(object sender, TargetPositionChangedArgs<Vector2> e)
        {
            // Copies the slider's 2D target into the scroll camera's position; the list is drawn
            // through the composed camera, which also includes slidingCamera.
            _camera.Position = e.NewPosition.ToVector3();
        }

        private void CreateTitle()
        {
            var title = SpriteSheet.GetSprite("AchievementsTitle");

            title.Origin = title.Size * 0.5f;
            // Centered horizontally on the 480-wide screen at y=120, above the list viewport that
            // starts at 170; the title text reuses this position with a centered origin so the two
            // overlap exactly.
            title.Position = new Vector2(240f, TitleYOffset);
            
            Controls.Add(title);


            SpriteFont titleFont = GameComponents.Instance.Fonts[EFont.CartonSix46];
            SimpleTextBlock titleText = new SimpleTextBlock(Strings.AchievementsTitle, titleFont, null);
            titleText.Color = Color.White;
            titleText.Alpha = 1f;
            titleText.Origin = titleText.Size * 0.5f;
            titleText.Position = title.Position;
            Controls.Add(titleText);


        }

        private void CreateBackground()
        {
            var bg = SpriteSheet.GetSprite("achievements_back");
            // Anchors the background to the bottom-right corner of a 480x800 screen, whatever the
            // sprite's size.
            bg.Position = new Vector2(480 - bg.Size.X, 800 - bg.Size.Y);
            Controls.Add(bg);
        }

        public override void OnShown()
        {
            var achievements = GameComponents.Instance.UserTemplate.LocalAchievements;
            var list = new List<CCFAchievement>();

            // Items appear in the dictionary's enumeration order.
            foreach (var ach in achievements)
            {
                list.Add(ach.Value);
            }

            CreateAchievementsList(list);
            _gamestate = GameState.Ready;
            // The base OnShown runs after the list is built; this screen is constructed without
            // needsContentLoaded, so it does not load content here.
            base.OnShown();
        }

        public override void OnRemoving()
        {
            base.OnRemoving();
            // Cancel is called after the base removal hook each time the screen is removed.
            GameComponents.Instance.AchievementManager.Cancel();
        }

        private void CreateAchievementsList(List<CCFAchievement> achievements)
        {
            // Rebuilt from scratch on each call, so showing the screen again does not duplicate
            // items; a null list leaves it empty and the slider range unchanged.
            _achievementList.Clear();
            if (achievements != null)
            {
                for (var i = 0; i < achievements.Count; i++)
                {
                    var ach = achievements[i];
                    var newAchiev = new AchievementListItem(ach, _idToIcons[ach.Key], _detailFont, SpriteSheet);
                    // Stacks items with a 10-pixel gap. Size.Y is the constant 150, so item i sits
                    // at y = i*160; item 3, for example, is at 480.
                    newAchiev.Position = new Vector2(49, (i * (newAchiev.Size.Y + 10)));
                    newAchiev.Alpha = 1;
                    _achievementList.Add(newAchiev);
                }
            }

            if (_achievementList.Count > 0)
            {
                var lastItem = _achievementList.FastLast();
                // The slider can scroll until the last item's top reaches the view: with 20 items
                // Max is 19*160 = 3040. Math.Max keeps Max from falling below Min.
                _slider.Max = System.Math.Max(lastItem.Position.Y, _slider.Min);
            }

            _gamestate = GameState.Ready;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            _composedCamera.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // The base draw fades the backdrop and draws the background, title and slider through
            // the sliding camera, before the list is drawn on top.
            base.Draw(gameTime);
            var startPosition = new Vector2(0, -10);

            // The device viewport is swapped for the list region and restored after EndBatch, so
            // everything in this batch is clipped to it and later drawing is unaffected.
            var oldViewport = Renderer.Device.Viewport;
            Renderer.Device.Viewport = AchievementsViewport;
            Renderer.BeginBatch(SpriteSortMode.Deferred, BlendState.AlphaBlend, _composedCamera);

            switch (_gamestate)
            {
                case GameState.Error:
                    // Message centering: X = (0 + 480 - width) / 2, so a 200-wide string starts at
                    // 140. Y is 170/2 = 85 within the viewport.
                    startPosition.X = (AchievementsViewport.X + AchievementsViewport.Width - _mainFont.MeasureString(Strings.LiveCommunicating).X) / 2;
                    startPosition.Y = AchievementsViewport.Y / 2;
                    Renderer.DefaultSpriteBatch.DrawString(_mainFont, Strings.LiveCommunicating, startPosition, Microsoft.Xna.Framework.Color.Red);
                    break;
                case GameState.WaitingForSignIn:
                    startPosition.X = (AchievementsViewport.X + AchievementsViewport.Width - _mainFont.MeasureString(Strings.LiveLogin).X) / 2;
                    startPosition.Y = AchievementsViewport.Y / 2;
                    Renderer.DefaultSpriteBatch.DrawString(_mainFont, Strings.LiveLogin, startPosition, Microsoft.Xna.Framework.Color.White);
                    break;

                case GameState.WaitingForAchievements:
                    startPosition.X = (AchievementsViewport.X + AchievementsViewport.Width - _mainFont.MeasureString(Strings.LiveAchievements).X) / 2;
                    startPosition.Y = AchievementsViewport.Y / 2;
                    Renderer.DefaultSpriteBatch.DrawString(_mainFont, Strings.LiveAchievements, startPosition, Microsoft.Xna.Framework.Color.White);
                    break;

                case GameState.UpdateNeeded:
                    startPosition.X = (AchievementsViewport.X + AchievementsViewport.Width - _mainFont.MeasureString(Strings.AchievementsErrorGeneric).X) / 2;
                    startPosition.Y = AchievementsViewport.Y / 2;
                    Renderer.DefaultSpriteBatch.DrawString(_mainFont, Strings.AchievementsErrorGeneric, startPosition, Microsoft.Xna.Framework.Color.White);
                    break;

                case GameState.Ready:
                    lock (_achievementsLockObject)
                    {
                        foreach (var achievement in _achievementList)
                        {
                            // Only items for which IsInViewport returns true are drawn; it is
                            // given the scroll camera, the list viewport and 20.
                            if (achievement.IsInViewport(_camera, AchievementsViewport, 20))
                                achievement.Draw(gameTime);
                        }

                    }
                    break;
            }

            Renderer.EndBatch();
            Renderer.Device.Viewport = oldViewport;
        }
    }

    /// <summary>
    /// One row of the list: a background rectangle, the icon in an 85-pixel left panel, the
    /// localized name with a wrapped description beneath it, and a progress bar for unearned
    /// achievements that track progress. Its children hold absolute positions, so the Position
    /// setter moves each one by its precomputed offset.
    /// </summary>
    public class AchievementListItem : PanelBase
    {
        private const int LeftPanelSize = 85;
        private const float MaxAchPBValue = 1f;
        private const int Width = 385;
        private const int Height = 150;
        private const int RightPanelSize = 20;
        /// <summary>
        /// Fixed row size (385x150) returned by Size and used by the screen for vertical spacing.
        /// </summary>
        public static readonly Vector2 ItemSize = new Vector2(Width, Height);

        private StaticSprite _picture;
        private StaticSprite _bg;
        private SimpleTextBlock _nameText;
        private TextBlock _descriptionText;
        private ProgressBar _pbar;

        protected CCFAchievement _achievement;
        protected SpriteFont _spriteFont;

        private Vector2 _pictureOffset;  //offset to center picture and name
        private Vector2 _scoreOffset;
        private Vector2 _nameOffset;
        private Vector2 _descriptionOffset;
        private Vector2 _bgOffset;
        private Vector2 _pbarOffset;

        public AchievementListItem(CCFAchievement a, string icon, SpriteFont font, ISpriteSheet sheet)
        {
            // The localized name and description are looked up as Key + "_NAME" and Key + "_HOWTO"
            // in the current culture and written back onto the achievement object itself.
            var name = Strings.ResourceManager.GetString(a.Key + "_NAME", Strings.Culture);
            var description = Strings.ResourceManager.GetString(a.Key + "_HOWTO", Strings.Culture);
            a.Name = name;
            a.Description = description;

            _achievement = a;
            _spriteFont = font;

            _picture = sheet.GetSprite(icon);

            // Earned achievements use full colors; unearned ones get a gray icon, a light gray
            // name and a darker description color.
            _picture.Color = a.IsEarned ? Color.White : Color.Gray;
            // Centers the icon in the left panel, shifted 3 pixels right: a 64x64 icon gets x =
            // (85-64)/2+3 = 13.5 and y = (150-64)/2 = 43.
            _pictureOffset = new Vector2((LeftPanelSize - _picture.Size.X) / 2f + 3, (Height - _picture.Size.Y) / 2);


            _nameText = new SimpleTextBlock(_achievement.Name, font, null);


            _nameText.Color = a.IsEarned ? Color.White : Color.LightGray;


            // The description wraps to 385 - 85 - 20 = 280 pixels, the space to the right of the
            // icon panel less a right margin.
            _descriptionText = new TextBlock(_achievement.Description, font, a.IsEarned ? new Color(255, 222, 173) : new Color(128, 111, 86), Width - LeftPanelSize - RightPanelSize, null, false);



            // Vertically centers the name line plus the wrapped description, then raises them 5
            // pixels. With LineSpacing 30 and a 60-high description, the name y is (150-30-60)/2-5
            // = 25 and the description y is 55.
            _nameOffset = new Vector2(LeftPanelSize, ((Height - font.LineSpacing - _descriptionText.Size.Y) / 2f) - 5);
            _descriptionOffset = new Vector2(_nameOffset.X, (_nameOffset.Y + _spriteFont.LineSpacing));

            _bg = sheet.GetSprite("LeaderboardsRectangle");
            // Centers the background sprite in the 385x150 row.
            _bgOffset = new Vector2((ItemSize.X - _bg.Size.X) / 2f, (ItemSize.Y - _bg.Size.Y) / 2f);

            var value = (float)a.PercentComplete;
            var key = a.Key;

            // The bar is created only for unearned achievements that are not in
            // AchievementsWithoutProgress; for all others _pbar stays null, which the Position
            // setter checks.
            if (!a.IsEarned && !Chicken.Achievements.AchievementManager.AchievementsWithoutProgress.Contains(key))
            {
                // MaxAchPBValue is 1, so PercentComplete is passed unchanged against the bar's 0
                // to 1 range.
                CreatePbar(sheet, (a.IsEarned ? 1.0f : value / MaxAchPBValue));
                AddControl(_pbar);
            }

            AddControl(_bg);
            AddControl(_picture);
            AddControl(_nameText);
            AddControl(_descriptionText);
        }

        private void CreatePbar(ISpriteSheet sheet, float value)
        {
            // Bar offset within the row: 125 to the right and 128 down, near the bottom of the
            // 150-high row.
            _pbarOffset = new Vector2(125, 128);

            var blackBar = sheet.GetSprite("Step");            
            {
                // SourceRect.Value throws if the sprite has no source rectangle; the rectangle is
                // replaced by its WithoutBorders form.
                blackBar.SourceRect = blackBar.SourceRect.Value.WithoutBorders();
            }
            
            blackBar.Color = Microsoft.Xna.Framework.Color.White;

            var whiteBar = sheet.GetSprite("Blank");
            
            {
                whiteBar.SourceRect = whiteBar.SourceRect.Value.WithoutBorders();
            }
            
            // Scales the fill sprite to exactly 221x5 pixels; a 4x4 source, for example, gives a
            // scale of (55.25, 1.25).
            whiteBar.Scale = new Vector2(221, 5) / whiteBar.UnscaledSize;
            whiteBar.Color = Color.DarkGray;

            // Minimum 0 and maximum 1 as passed; the bar's real position comes later from the
            // Position setter.
            _pbar = new ProgressBar(blackBar, whiteBar, Vector2.Zero, Vector2.UnitX, 0f, 1f, value);
        }

        public override Vector2 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                // Each move of the row reapplies every child's offset; without this the parts
                // would stay where they were first placed.
                base.Position = value;
                if (_pbar != null)
                    _pbar.Position = value + _pbarOffset;

                _bg.Position = value + _bgOffset;
                _picture.Position = value + _pictureOffset;
                _nameText.Position = value + _nameOffset;
                _descriptionText.Position = value + _descriptionOffset;
            }
        }

        public override Vector2 Size
        {
            get
            {
                return ItemSize;
            }
        }
    }
}
