/*
 * Groups the loading, overlay, help-and-options, leaderboards and how-to-play screens under one
 * shared sprite source built from three sheets. When the base class asks for shared content, the
 * three sheets are loaded and merged into one collection, and SpriteSheet then returns that
 * collection. Unloading shared content releases nothing here.
 */
using Chicken.Screens.Base;
using Chicken.Textures;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Chicken.Screens.Groups
{
    public class AlwaysLoadedScreensGroup : ScreenGroupBase
    {
        #region Variables
        private ISpriteSheet _sheet;
        #endregion

        public AlwaysLoadedScreensGroup(ContentManager cm)
            : base(cm, new[] { EScreen.Loading, EScreen.Overlay, EScreen.HelpAndOptions, EScreen.Leaderboards, EScreen.HowToPlay })
        { }

        #region IScreenGroupResourceManager

        public override ISpriteSheet SpriteSheet
        {
            // Null until LoadSharedContent has run.
            get { return _sheet; }
        }

        protected override void LoadSharedContent()
        {

            //load my content

            SpriteSheet first = new SpriteSheet();
            first.LoadContent(@"SpriteSheets\AlwaysLoaded");

            SpriteSheet motionsContent = new SpriteSheet();
            motionsContent.LoadContent(@"SpriteSheets\MotionsContent");

            SpriteSheet motionsContent2 = new SpriteSheet();
            motionsContent2.LoadContent(@"SpriteSheets\MotionsContent2");

            _sheet = new SpriteSheetCollection(new[] { first, motionsContent, motionsContent2 });
        }

        protected override void UnloadSharedContent()
        {
        }
        #endregion


    }
}
