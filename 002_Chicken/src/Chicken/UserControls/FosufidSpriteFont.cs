/*
 * Shows a TextBlock of text that scales and fades through the Fosufisd base's
 * forward-then-reversed transition cycle, with an optional offset black shadow. The font is looked
 * up from GameComponents.Instance.Fonts by EFont. Each Draw first lets the base draw, then copies
 * the current opacity, scale times _internalScale and Position onto the TextBlock, and calls
 * DrawText, which draws the shadow pass before the text pass. Once the cycle is over, text is
 * drawn at full alpha and internal scale only if keepDrawingAfterTransition was set; otherwise
 * nothing is drawn.
 */
using System;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common.Rendering;

namespace Chicken.UserControls
{
    public class FosufidSpriteFont : Fosufisd
    {
        /// <summary>
        /// The sprite font that is used to display the text
        /// </summary>
        public SpriteFont Font { get; protected set; }

        /// <summary>
        /// The text that will be displayed
        /// </summary>
        public TextBlock TextBlock { get; protected set; }

        /// <summary>
        /// Holds the colour given at construction; Draw and DrawText take their colour from
        /// TextBlock.Color, not from this property.
        /// </summary>
        public Color Color {get;set;}

        /// <summary>
        /// When false, the text disappears as soon as the base reports TransitionsOver.
        /// </summary>
        bool _keepDrawingAfterTransition;


        /// <summary>
        /// Unlike the other overloads, every argument after the font is optional and the colour
        /// comes before the text. It chains with width 480 and internal scale 1, and only then sets
        /// the shadow intensity, so the default of 0 means no shadow.
        /// </summary>
        public FosufidSpriteFont(EFont font, Color color, string text = "", bool keepDrawingAfterTransition = false, Vector2 pos = default(Vector2), float scaleLimitDown = 1, float scaleTo = 1,
                            float opacityUp = 1, float opacityDown = 1,
                            float transitionSeconds = 1, float power = 1, float shadowIntesity = 0)
            : this(font, text, color, keepDrawingAfterTransition, pos, scaleLimitDown, scaleTo, opacityUp, opacityDown, TimeSpan.FromSeconds(transitionSeconds), power, 480, 1)
        {
            _shadowIntensity = shadowIntesity;
        }

        /// <summary>
        /// Shadow is drawn 2 pixels right of and 2 pixels below the text.
        /// </summary>
        private static readonly Vector2 ShadowOffset = new Vector2(2, 2);
        private float _shadowIntensity;
        /// <summary>
        /// Field initializers run before any constructor body, so this is ready when the main
        /// constructor reads Fonts.
        /// </summary>
        GameComponents _components = GameComponents.Instance;
        public FosufidSpriteFont(EFont font, string text, Color textColor, bool keepDrawingAfterTransition,
                            Vector2 pos, float scaleLimitDown, float scaleLimitUp,
                            float opacityUp, float opacityDrop,
                            TimeSpan transitionsDuration, float power, float width = 480, float internalScale = 1)
            : base(pos, scaleLimitDown, scaleLimitUp, opacityUp, opacityDrop, transitionsDuration, power, internalScale)
        {
            Color = textColor;
            // Throws from the dictionary lookup if the font has not been registered.
            Font = _components.Fonts[font];
            _keepDrawingAfterTransition = keepDrawingAfterTransition;

            TextBlock = new TextBlock(text, Font, textColor, width);
            // Half the unscaled size puts the origin at the text's centre, so the scale transition
            // pulses around the middle.
            TextBlock.Origin = TextBlock.UnscaledSize / 2;
        }

        public FosufidSpriteFont(EFont font, string text, Color textColor, bool keepDrawingAfterTransition,
                            Vector2 pos, float scaleLimitDown, float scaleLimitUp,
                            float opacityUp, float opacityDrop,
                            TimeSpan transitionsDuration)
            : this(font, text, textColor, keepDrawingAfterTransition, pos, scaleLimitDown, scaleLimitUp, opacityUp, opacityDrop, transitionsDuration, 1)
        {
        }

        public FosufidSpriteFont(EFont font, string text, Color textColor, bool keepDrawingAfterTransition, 
                            Vector2 pos, float scaleLimitDown, float scaleLimitUp,
                            float opacityUp, float opacityDrop)
            : this(font, text, textColor, keepDrawingAfterTransition, pos, scaleLimitDown, scaleLimitUp, opacityUp, opacityDrop, TimeSpan.FromSeconds(1), 1)
        {
        }


        /// <summary>
        /// Changes the text without reconstructing the whole thing(so you can call keep the fosufi after calling this)
        /// </summary>
        public void SetNewText(string text, float width = 480)
        {
            // The text and wrap width are replaced on the existing TextBlock, so the transition
            // state in the base is untouched.
            TextBlock.SetNewTextAndWidth(text, width);
            TextBlock.ScaleToFit(1, false);
            // The origin must be recomputed because the new text usually has a different size,
            // otherwise scaling would drift off centre.
            TextBlock.Origin = TextBlock.UnscaledSize / 2;
        }

        /// <summary>
        /// Size of the text before any scale is applied, as opposed to Size, which reflects the
        /// TextBlock's current scale.
        /// </summary>
        public Vector2 UnscaledSize
        {
            get
            {
                return TextBlock.UnscaledSize; 
            }
        }

        public override Vector2 Size
        {
            get
            {
                return TextBlock.Size;
            }
        }

        public override void Draw(Microsoft.Xna.Framework.GameTime time)
        {
            base.Draw(time);

            if (!TransitionsOver)
            {
                TextBlock.Alpha = _opacityTranstion.Value;
                // The base scale transition is multiplied by _internalScale, so a value of 0.5
                // halves every frame of the animation.
                TextBlock.Scale = (_scaleTranstion.Value * _internalScale);
                TextBlock.Position = Position;
               
                DrawText(time);
            }
            else
            {
                if (_keepDrawingAfterTransition)
                {
                    TextBlock.Alpha = 1;
                    TextBlock.Scale = _internalScale;
                    TextBlock.Position = Position;
                   
                    DrawText(time);
                }
            }
        }

        /// <summary>
        /// Draws the text, over a black shadow as dark as the shadow intensity when it has one.
        /// </summary>
        private void DrawText(Microsoft.Xna.Framework.GameTime time)
        {
            if (_shadowIntensity > 0)
            {
                // The TextBlock is shared between both passes, so its colour and position are
                // saved and restored around the shadow draw.
                Color textColor = TextBlock.Color;
                // Multiplying black by the intensity scales its alpha too, for example 0.5 gives a
                // half-transparent shadow.
                TextBlock.Color = Color.Black * _shadowIntensity;
                TextBlock.Position = Position + ShadowOffset;
                TextBlock.Draw(time);
                TextBlock.Color = textColor;
                TextBlock.Position = Position;
            }

            // Drawn last so the text sits on top of the shadow.
            TextBlock.Draw(time);
        }
    }

}
