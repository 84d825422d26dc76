/*
 * Holds only the logo loading screen and gives it one sprite sheet, created and loaded from the
 * logo loading path when the base class loads shared content; SpriteSheet is null before that, and
 * unloading does nothing here.
 */
using Chicken.Screens.Base;
using Chicken.Textures;
using Microsoft.Xna.Framework.Content;

namespace Chicken.Screens.Groups
{
    internal class LogoLoadingScreenGroup : ScreenGroupBase
    {
        private SpriteSheet _sheet;

        public LogoLoadingScreenGroup(ContentManager cm)
            : base(cm, new EScreen[] { EScreen.LogoLoading })
        {

        }

        public override ISpriteSheet SpriteSheet
        {
            get { return _sheet; }
        }

        protected override void LoadSharedContent()
        {
            _sheet = new SpriteSheet();
            _sheet.LoadContent(@"SpriteSheets\LogoLoading");
        }

        protected override void UnloadSharedContent()
        {
        }
    }
}
