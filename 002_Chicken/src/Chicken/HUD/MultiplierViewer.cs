/*
 * HUD control that shows a corn sprite and a MultiplierControl, and that reacts to changes in the
 * score keeper's multiplier. Each change updates the displayed text. When the new value is a whole
 * multiple (two or more) of the old one, an "X" string also pops up over the test subject through
 * the gameplay screen's event string renderer. LoadContent must run before Draw, because the corn
 * sprite is only assigned there.
 */
using Chicken.Score;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common.Rendering;
using Chicken.Extensions;

namespace Chicken.HUD
{
    internal class MultiplierViewer : UserControls.ControlBase
    {
        private const string X = "X";

        private StaticSprite _corn;
        private MultiplierControl _mc;

        private SpriteFont _eventStringFont;

        GameComponents _components = GameComponents.Instance;

        public MultiplierViewer(ScoreKeeper keeper)
        {
            _mc = new MultiplierControl(new Vector2(10, 10));

            _eventStringFont = _components.Fonts[EFont.MultiplierFont];

            keeper.Multiplier.ValueChanged += (sender, args) =>
                {
                    _mc.SetNewText(args.NewValue);

                    // Integer division picks the events that get a pop-up: 2→4 gives 2 and shows
                    // "X2", 2→3 gives 1 and 4→1 gives 0, and neither of those shows anything.
                    int times = args.NewValue / args.OldValue;
                    if (times > 1)
                    {
                        DrawEventString(_components.GameplayScreen, times);
                    }
                };
        }

        public void LoadContent(Textures.ISpriteSheet sheet)
        {
            StaticSprite s = sheet.GetSprite("multiplier_corn");

            s.Position = new Vector2(0, 0);
            _corn = s;
        }

        private void DrawEventString(Screens.Gameplay.GameplayScreen gps, int value)
        {
            // The world position is converted to visual coordinates, then the camera position is
            // subtracted to get a screen-space position.
            Vector2 pos = gps.TestSubject.Position.WorldToVisual() - gps.Camera.Position.ToVector2();
            gps.EventStringsRenderer.AddString(X + value, pos, _eventStringFont, Color.White);
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            _mc.Update(time);
        }

        public override void Draw(GameTime time)
        {
            base.Draw(time);
            _corn.Draw(time);
            _mc.Draw();
        }

        public void Reset()
        {
            _mc.Reset();
        }
    }
}
