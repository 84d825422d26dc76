/*
 * Draws a pulsing, tilted start label over a stamp-shaped Button and runs a callback when it is
 * clicked while enabled. Two DrawableTexts show one label: a dark red one and a lighter glow copy
 * offset by two pixels. The glow's alpha and the button background's alpha follow a transition
 * that reverses each time it finishes. Scale changes of the two stamp graphics are passed to the
 * matching text, so the label grows with the stamp from the scale it had after its last fit.
 * Disable greys everything and can swap the label for a SpinnerText whose builder gains and loses
 * dots in place. Enable restores the red colours and the start label.
 */
using System;
using System.Linq;
using System.Text;
using Jalnonor.Games.Common.UserControls;
using Jalnonor.Games.Common.Input;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Chicken.Textures;
using Chicken.UserControls.FancyButtons;
using Chicken.Extensions;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.UserControls
{
    class StartButton : IControl
    {
        GameComponents _components = GameComponents.Instance;
        
        /// <summary>
        /// Glow text is shifted from the normal text by this much on both axes; it is drawn behind
        /// it, so it shows as an offset copy.
        /// </summary>
        readonly Vector2 GlowTextOffset = new Vector2(2);
        readonly Color RedColor = new Color(139, 4, 4);
        readonly Color RedColorDimmed = new Color(226, 28, 28);

        readonly Color DisabledColor = new Color(64, 64, 64);
        readonly Color DisabledColorDimmed = new Color(128, 128, 128);

        private const float TextMaxWidth = 160f;

        Action _onClick;

        Transition1D _alphaTransition;

        DrawableText _dtStartNormal;
        DrawableText _dtStartGlow;

        /// <summary>
        /// Text scales before any stamp scaling. The ScaleChanged handlers add their difference to
        /// these values, so they have to be captured again whenever the text is refitted.
        /// </summary>
        Vector2 _dtNormalInitialScale;
        Vector2 _dtGlowInitialScale;

        bool _isDisabled;

        bool _isLoading;

        SpinnerText loadingText;

        Vector2 loadingTextSize;

        StringBuilder startText;

        Button _button;

        public bool IsEnabled
        {
            get { return !_isDisabled; }
        }

        public void ChangeStartText(string newText)
        {
            // Edits the existing startText builder instead of replacing it, then reassigns it to
            // both texts and re-centres and refits them. Capturing the scales after the fit keeps
            // stamp scaling relative to the new label size.
            startText.Clear();
            startText.Append(newText);
            _dtStartNormal.Text = startText;
            _dtStartGlow.Text = startText;
            _dtStartGlow.Origin = _dtStartGlow.UnscaledSize / 2;
            _dtStartNormal.Origin = _dtStartNormal.UnscaledSize / 2;
            _dtStartGlow.ScaleToFitWidth();
            _dtStartNormal.ScaleToFitWidth();
            _dtNormalInitialScale = _dtStartNormal.Scale;
            _dtGlowInitialScale = _dtStartGlow.Scale;
        }

        public StartButton(Vector2 pos)
        {
            loadingText = new SpinnerText(new StringBuilder(Strings.Loading));
            // Measured with three dots, the widest frame of the loading animation, so one fit and
            // one origin serve every frame.
            loadingTextSize = _components.Fonts[EFont.Catenary].MeasureString(Strings.Loading + "..."); 
            _isDisabled = false;
            _isLoading = false;
            CreateButton();
            _alphaTransition = new Transition1D(0, 1f, TimeSpan.FromSeconds(0.5), 0.5f);
            // Texts must exist before Position is set, because the Position setter writes to both
            // of them.
            CreateTexts();
            Position = pos;
        }

        public StartButton(Vector2 pos, Action onClick) : this(pos)
        {
            _onClick = onClick;
        }

        public void SetAction(Action onClick)
        {
            _onClick = onClick;
        }

        void CreateButton()
        {
            _button = new Button(NormalStamp(), GlowStamp());
            // The glow stamp starts fully transparent; Update then fades it with the alpha
            // transition.
            _button.Background.Alpha = 0f;
            _button.Position = Position;
            _button.Click += StartButton_Click;
        }

        void CreateTexts()
        {

            startText = new StringBuilder(Strings.Start);

            var font = _components.Fonts[EFont.Catenary];
            // Both texts get the same tilt, -8.6 degrees converted to radians.
            var rotation = MathHelper.ToRadians(-8.6f);

            _dtStartNormal = new DrawableText(font, startText.ToString(), TextMaxWidth);
            _dtStartNormal.Color = RedColor;
            _dtStartNormal.Origin = _dtStartNormal.UnscaledSize / 2;
            _dtStartNormal.Rotation = rotation;
            _dtNormalInitialScale = _dtStartNormal.Scale;
            
            _dtStartGlow = new DrawableText(font, startText.ToString(), TextMaxWidth);
            _dtStartGlow.Color = RedColorDimmed;
            _dtStartGlow.Origin = _dtStartGlow.UnscaledSize / 2;
            _dtStartGlow.Rotation = rotation;
            _dtGlowInitialScale = _dtStartGlow.Scale;
        }

        public void Disable(bool isLoading)
        {
            _isDisabled = true;
            _isLoading = isLoading;
            _button.Foreground.Color = DisabledColor;
            _button.Background.Color = DisabledColorDimmed;
            _dtStartNormal.Color = DisabledColor;
            _dtStartGlow.Color = DisabledColorDimmed;

            if (_isLoading)
            {
                // Both texts now point at loadingText's builder, which SpinnerText.Update changes
                // in place, so the dots appear with no further assignments.
                _dtStartNormal.Text = loadingText.text;
                _dtStartGlow.Text = loadingText.text;
                _dtStartGlow.ScaleToFitWidth(loadingTextSize.X);
                _dtStartNormal.ScaleToFitWidth(loadingTextSize.X);
                // Origin is half the three-dot size rather than the current text's size, so the
                // centre stays put as dots come and go.
                _dtStartGlow.Origin = loadingTextSize / 2;
                _dtStartNormal.Origin = loadingTextSize / 2;
            }
            else
            {
                _dtStartNormal.Text = startText;
                _dtStartGlow.Text = startText;
                _dtStartGlow.Origin = _dtStartGlow.UnscaledSize / 2;
                _dtStartNormal.Origin = _dtStartNormal.UnscaledSize / 2;
            }
        }

        public void Enable()
        {
            _isDisabled = false;
            _isLoading = false;
            _button.Foreground.Color = RedColor;
            _button.Background.Color = RedColorDimmed;
            _dtStartNormal.Color = RedColor;
            _dtStartGlow.Color = RedColorDimmed;
            _dtStartNormal.Text = startText;
            _dtStartGlow.Text = startText;
            _dtStartGlow.Origin = _dtStartGlow.UnscaledSize / 2;
            _dtStartNormal.Origin = _dtStartNormal.UnscaledSize / 2;
        }

        public void Init()
        {
            _alphaTransition.Reinitialize();
        }

        ScalingGraphics NormalStamp()
        {
            var spriteSheet = GameComponents.Instance.MenuScreensGroup.SpriteSheet;
            var sprite = spriteSheet.GetSprite("StartExperimentButtonStamp");
            sprite.Color = RedColor;
            var sg = new ScalingGraphics(sprite, null, 0.1f);
            sg.ScaleChanged += sg_ScaleChanged;

            return sg;
        }

        ScalingGraphics GlowStamp()
        {
            var spriteSheet = GameComponents.Instance.MenuScreensGroup.SpriteSheet;
            var sprite = spriteSheet.GetSprite("StartExperimentButtonStamp");
            sprite.Color = RedColorDimmed;
            var sg = new ScalingGraphics(sprite, sprite.UnscaledSize / 2 - new Vector2(2), 0.1f);
            sg.ScaleChanged += sgGlow_ScaleChanged;

            return sg;
        }

        void sgGlow_ScaleChanged(float diff)
        {
            _dtStartGlow.Scale = _dtGlowInitialScale + new Vector2(diff);
        }

        void sg_ScaleChanged(float diff)
        {
            _dtStartNormal.Scale = _dtNormalInitialScale + new Vector2(diff);
        }

        void StartButton_Click(Button source)
        {
            // HandleInput still reaches the button while disabled, so clicks arrive here and are
            // dropped.
            if (!_isDisabled)
            {
                _onClick();
            }
        }

        #region IControl Members

        public void HandleInput(InputState input)
        {
            _button.HandleInput(input);
        }

        public void Update(GameTime time)
        {
            // While disabled, the button and the alpha pulse are frozen. Only the loading dots
            // advance, and only if Disable was called with isLoading set.
            if (_isDisabled)
            {
                if (_isLoading)
                {
                    loadingText.Update(time);
                }
                return;
            }

            _button.Update(time);
            _alphaTransition.Update(time);
            _button.Background.Alpha = _alphaTransition.Value;
            _dtStartGlow.Alpha = _alphaTransition.Value;
            // Reversing whenever the transition finishes keeps the background and glow text fading
            // back and forth.
            if (_alphaTransition.IsFinished)
            {
                _alphaTransition.Reverse();
            }
        }

        public void Draw(GameTime time)
        {
            // The glow text is drawn over the button, and the normal text is drawn on top of both.
            _button.Draw(time);
            _dtStartGlow.Draw(time);
            _dtStartNormal.Draw(time);
        }

        #endregion

        #region IRenderElement2D Members

        /// <summary>
        /// Only the button's alpha is set; the two texts keep their own alpha.
        /// </summary>
        public float Alpha
        {
            get
            {
                return _button.Alpha;
            }
            set
            {
                _button.Alpha = value;
            }
        }

        #endregion

        #region IAm2D Members

        public Vector2 Size
        {
            get { return _button.Size; }
        }

        #endregion

        #region IHavePosition Members

        public Vector2 Position
        {
            get
            {
                return _button.Position;
            }
            set
            {
                _button.Position = value;
                _dtStartNormal.Position = value;
                _dtStartGlow.Position = value + GlowTextOffset;
            }
        }

        #endregion
    }
}
