/*
 * Shows a popup with an icon, a title, a description and one or two buttons, and dims the screen
 * behind it. The static Show overloads queue its creation onto the dispatcher and add the screen
 * to the screen manager. The constructor builds every control at once, with the text centered
 * vertically in a fixed band. The accept button raises Accepted, while the cancel and back buttons
 * raise Cancelled, and each then exits the screen; Draw darkens the back buffer by an amount that
 * follows the transition.
 */
using System;
using Chicken.Screens.Base;
using Chicken.UserControls;
using Chicken.UserControls.FancyButtons;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Windows;

namespace Chicken.Screens
{
    class MessageBoxScreen : GameScreen
    {
        #region Constants

        /// <summary>
        /// Title and description share a column 155 px right of BackgroundPos, are centered in a
        /// band from 0 to 240 px below it, and are given 240 as their width.
        /// </summary>
        private const float TextXOffset = 155;
        private const float TextYStart = 0;
        private const float TextYMax = 240;
        private const float TitleToDescriptionOffset = 15;
        private const int TextMaxWidth = 240;
        #endregion

        #region Fields

        private GameComponents _components = GameComponents.Instance;

        /// <summary>
        /// All controls are placed relative to this point; the background itself is drawn 30 px
        /// higher, at (10,170).
        /// </summary>
        private readonly Vector2 BackgroundPos = new Vector2(10, 200);
        private readonly Vector2 IconOffset = new Vector2(50, 75);

        /// <summary>
        /// Button positions: with two buttons, accept sits on the left and cancel on the right; a
        /// lone button takes the middle offset.
        /// </summary>
        private readonly Vector2 BtnCancelOffset = new Vector2(315, 260);
        private readonly Vector2 BtnAcceptedOffset = new Vector2(132, 260);
        private readonly Vector2 BtnMidOffset = new Vector2(224, 260);

        private readonly Color TextColor = Color.Black;

        private TextBlock _tbTitle;
        private TextBlock _tbDescription;
        private StaticSprite _background;
        private StaticSprite _icon;

        private Button _btnCancel;
        private Button _btnAccepted;
        #endregion
        #region Properties

        /// <summary>
        /// Dim levels that Draw interpolates between; Show sets them after construction, so they
        /// are not yet set while the controls are built.
        /// </summary>
        protected float InitialFadeValue { get; private set; }
        protected float FinalFadeValue { get; private set; }

        /// <summary>
        /// Line limits handed to ScaleToFit for the title and the description.
        /// </summary>
        protected int MaxTitleLineCount { get; private set; }
        protected int MaxMsgLineCount { get; private set; }
        #endregion
        #region Events

        /// <summary>
        /// Raised before the screen exits; Show subscribes the callbacks it is given.
        /// </summary>
        public event Action Accepted;
        public event Action Cancelled;
        #endregion

        #region Types

        /// <summary>
        /// How many buttons a message box shows.
        /// </summary>
        public enum EMessageBoxType
        {
            /// <summary>
            /// Only the cancel button: the enum overload of Show drops the accept path.
            /// </summary>
            MBTYPE_1_BUTTON,
            MBTYPE_2_BUTTONS
        }

        /// <summary>
        /// What the title and description given to a message box are.
        /// </summary>
        public enum EDocumentTitles
        {
            /// <summary>Resource ids of the texts; one that names no resource is shown as it is.</summary>
            RESOURCE_IDS
        }
        #endregion

        #region Construction

        /// <summary>
        /// Queues the work with BeginInvoke on the deployment's dispatcher, so it returns before
        /// the box exists and the screen is added on the dispatcher's thread. Fade values are set
        /// after the constructor; only Draw reads them. A null path leaves out that button, but a
        /// given path needs non-null text for it, since that text is upper-cased.
        /// </summary>
        public static void Show(string title, string description, string icon, 
                                string btnCancelPath, string btnAcceptedPath,
                                string cancelText, string acceptedText = null,
                                Action accepted = null, Action cancelled = null,
                                float initialFadeValue = 0, float finalFadeValue = 0.4f,
                                int maxTitleLineCount = 2, int maxMsgLineCount = 2)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                GameComponents c = GameComponents.Instance;
                MessageBoxScreen msgBox =
                    new MessageBoxScreen(c.AlwaysLoadedScreensGroup,
                        title, description, icon, btnCancelPath, btnAcceptedPath, cancelText, acceptedText,
                        maxTitleLineCount, maxMsgLineCount);
                msgBox.FinalFadeValue = finalFadeValue;
                msgBox.InitialFadeValue = initialFadeValue;
                if (accepted != null)
                    msgBox.Accepted += accepted;
                if (cancelled != null)
                    msgBox.Cancelled += cancelled;

                c.ScreenManager.AddScreen(msgBox);
            });
        }

        /// <summary>
        /// Casts the NumberOfButtons values to int and passes them on as the title and message line
        /// limits.
        /// </summary>
        public static void Show(string title, string description, string icon,
                                string btnCancelPath, string btnAcceptedPath,
                                string cancelText, string acceptedText,
                                Action accepted, Action cancelled,
                                float initialFadeValue, float finalFadeValue,
                                NumberOfButtons maxTitleLineCount, NumberOfButtons maxMsgLineCount)
        {
            Show(title, description, icon, btnCancelPath, btnAcceptedPath, cancelText, acceptedText, accepted, cancelled,
                initialFadeValue, finalFadeValue, (int)maxTitleLineCount, (int)maxMsgLineCount);
        }

        /// <summary>
        /// A one-button type clears the accept path. With RESOURCE_IDS, title and description are
        /// looked up in Strings for its culture, and a name with no resource keeps the given text.
        /// Line limits stay at their defaults of 2.
        /// </summary>
        public static void Show(string title, string description, string icon,
                                string btnCancelPath, string btnAcceptedPath,
                                string cancelText, string acceptedText,
                                Action accepted, Action cancelled,
                                float initialFadeValue, float finalFadeValue,
                                EMessageBoxType type, EDocumentTitles titles)
        {
            if (type == EMessageBoxType.MBTYPE_1_BUTTON)
            {
                btnAcceptedPath = null;
            }

            if (titles == EDocumentTitles.RESOURCE_IDS)
            {
                title = Strings.ResourceManager.GetString(title, Strings.Culture) ?? title;
                description = Strings.ResourceManager.GetString(description, Strings.Culture) ?? description;
            }

            Show(title, description, icon, btnCancelPath, btnAcceptedPath, cancelText, acceptedText, accepted, cancelled,
                initialFadeValue, finalFadeValue);
        }

        /// <summary>
        /// Line limits are stored before CreateControls, because CreateTextBlocks reads them
        /// through the properties.
        /// </summary>
        private MessageBoxScreen(Base.ScreenGroupBase group, string title, string description,
                                string icon, string btnCancel, string btnAccepted, 
                                string cancelText, string acceptedText,
                                int maxTitleLineCount = 2, int maxMsgLineCount = 2)
            : base(group, true)
        {
            IsPopup = true;
            DontTombstoneMeBro = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.30);
            TransitionOffTime = TimeSpan.FromSeconds(0.30);
            MaxTitleLineCount = maxTitleLineCount;
            MaxMsgLineCount = maxMsgLineCount;
            CreateControls(title, description, icon, btnCancel, btnAccepted, cancelText, acceptedText);
        }

        private void CreateControls(string title, string description,
                                    string icon, string btnCancel, string btnAcc, 
                                    string cancelText, string acceptedText)
        {
            _background = SpriteSheet.GetSprite("MessageBoxBackground");
            _background.Position = BackgroundPos - new Vector2(0, 30);

            // The icon is a sprite name in the sheet, just like the button paths.
            _icon = SpriteSheet.GetSprite(icon);
            _icon.Position = BackgroundPos + IconOffset;

            Controls.Add(_background);
            Controls.Add(_icon);

            CreateTextBlocks(title, description);

            CreateButtons(btnCancel, btnAcc, cancelText, acceptedText);
        }

        /// <summary>
        /// Each button is built only when its path is non-null, and its place depends on whether
        /// the other exists: with both, cancel goes to (325,460) and accept to (142,460); alone,
        /// either goes to (234,460). Origin at half the unscaled size makes the position the
        /// sprite's middle.
        /// </summary>
        private void CreateButtons(string btnCancelPath, string btnAccPath,
                                    string cancelText, string acceptedText)
        {
            if (btnCancelPath != null)
            {
                StaticSprite btnCancelSprite = SpriteSheet.GetSprite(btnCancelPath);
                btnCancelSprite.Origin = btnCancelSprite.UnscaledSize / 2.0f;
                _btnCancel =
                    new Button(new ScalingGraphics(btnCancelSprite),
                                textColor: TextColor,
                                textFont: EFont.SFCartoonist18,
                                text: cancelText.ToUpperInvariant());
                _btnCancel.Position = BackgroundPos + (btnAccPath == null ? BtnMidOffset : BtnCancelOffset);
                _btnCancel.Click += _btnCancel_Click;
                Controls.Add(_btnCancel);
            }

            if (btnAccPath != null)
            {
                StaticSprite btnAcceptedSprite = SpriteSheet.GetSprite(btnAccPath);
                btnAcceptedSprite.Origin = btnAcceptedSprite.UnscaledSize / 2.0f;
                _btnAccepted =
                    new Button(new ScalingGraphics(btnAcceptedSprite), 
                                textColor: TextColor,
                                textFont: EFont.SFCartoonist18,
                                text:acceptedText.ToUpperInvariant());
                _btnAccepted.Position = BackgroundPos + (btnCancelPath == null ? BtnMidOffset : BtnAcceptedOffset);
                _btnAccepted.Click += _btnAccepted_Click;
                Controls.Add(_btnAccepted);
            }
        }

        /// <summary>
        /// Both blocks are fitted to their line limits first, then the pair plus the 15 px gap is
        /// centered in the 240 px band. Heights 40 and 60 give 115 in all, a start of 62.5 and a
        /// description at 117.5, so the texts land at (165,262.5) and (165,317.5). A total over 240
        /// gives a negative start, putting the title above BackgroundPos.
        /// </summary>
        private void CreateTextBlocks(string title, string description)
        {
            _tbTitle = new TextBlock(title, _components.Fonts[EFont.SFCartoonist36], Color.Black, TextMaxWidth, textMaxHeight: TextYMax);
            _tbTitle.ScaleToFit(MaxTitleLineCount);
            _tbDescription = new TextBlock(description, _components.Fonts[EFont.SFCartoonist24], new Color(16, 16, 16), TextMaxWidth,
                                           textMaxHeight: TextYMax);
            _tbDescription.ScaleToFit(MaxMsgLineCount);

            float totalHeight = _tbTitle.Size.Y + _tbDescription.Size.Y + TitleToDescriptionOffset;
            float startingHeight = TextYStart + (TextYMax - totalHeight) / 2;

            float titleYPos = startingHeight;
            float descYPos = titleYPos + _tbTitle.Size.Y + TitleToDescriptionOffset;

            _tbTitle.Position = BackgroundPos + new Vector2(TextXOffset, titleYPos);
            _tbDescription.Position = BackgroundPos + new Vector2(TextXOffset, descYPos);
            Controls.Add(_tbTitle);
            Controls.Add(_tbDescription);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Runs the subscriber first, then exits.
        /// </summary>
        private void _btnAccepted_Click(Button source)
        {
            if (Accepted != null)
                Accepted();
            ExitScreen();
        }

        private void _btnCancel_Click(Button source)
        {
            if (Cancelled != null)
                Cancelled();
            ExitScreen();
        }

        /// <summary>
        /// Back counts as cancelling: after the base handling it raises Cancelled and exits.
        /// </summary>
        protected override void HandleBackButton()
        {
            base.HandleBackButton();
            if (Cancelled != null)
                Cancelled();
            ExitScreen();
        }

        /// <summary>
        /// Darkens what is behind with black scaled by Lerp(from, to, TransitionAlpha): with the
        /// defaults 0 and 0.4 and an alpha of 0.5, the black is at 0.2. While leaving, from is 0,
        /// so at TransitionAlpha 0 there is no dimming whatever InitialFadeValue is.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            float from = InitialFadeValue;
            float to = FinalFadeValue;
            if (ScreenState == ScreenState.TransitionOff)
                from = 0f;

            _components.GlassPane.FadeBackBufferToColor(Color.Black * MathHelper.Lerp(from, to, TransitionAlpha));
            base.Draw(gameTime);
        }

        public override bool IsNotAvailableInTrial
        {
            get
            {
                return false;
            }
        }
        #endregion

    }
}
