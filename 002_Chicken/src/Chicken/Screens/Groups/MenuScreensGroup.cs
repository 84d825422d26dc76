/*
 * Groups the main menu and its related screens, which share a collection of three sprite sheets: a
 * common menu sheet, a menu sheet picked by the UI language, and the campaign sheet. Loading
 * shared content also loads the menu sounds through the current content manager. Unloading shared
 * content clears those sounds and leaves the sheets as they are.
 */
using System.Collections.Generic;
using System.Globalization;
using Chicken.Screens.Base;
using Chicken.Sounds;
using Chicken.Textures;
using Chicken.UserControls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;


namespace Chicken.Screens.Groups
{
    public class MenuScreensGroup : ScreenGroupBase
    {
        #region Variables

        SpriteSheetCollection _sheet;
        /// <summary>
        /// Two-letter ISO language names that have their own localized menu sheet; any other
        /// language uses the plain sheet.
        /// </summary>
        private readonly List<string> SupportedCultures = new List<string> { "de", "es", "it", "fr" };

        #endregion

        public MenuScreensGroup(ContentManager cm)
            : base(cm, new[] { EScreen.MainMenu, EScreen.Laboratories, EScreen.Campaign, EScreen.Achievements, EScreen.HelpAndOptions,
                EScreen.Cotw, EScreen.Credits, EScreen.Ringtones, EScreen.TrialOverlay, EScreen.Extras, EScreen.Upsell, EScreen.Seed, EScreen.ChangeSkin })
        { }

        #region IScreenGroupResourceManager

        public override ISpriteSheet SpriteSheet
        {
            get { return _sheet; }
        }

        protected override void LoadSharedContent()
        {
            //load my content

            SpriteSheet first = new SpriteSheet();
            first.LoadContent(@"SpriteSheets\MainMenu\MainMenuCommon");

            

            SpriteSheet secondTry = GetLocalizedSpriteSheet();

            SpriteSheet second = new SpriteSheet();
            second.LoadContent(@"SpriteSheets\Campaign");

            _sheet = new SpriteSheetCollection(new[] { first, secondTry, second });

            GameComponents gc = GameComponents.Instance;

            gc.Audio.Menus.LoadSounds(gc.CurrentContentManager, SoundConstants.MenusSounds);
        }

        private SpriteSheet GetLocalizedSpriteSheet()
        {
            string spriteSheetPath = @"SpriteSheets\MainMenu\MainMenu";
            string fallback = spriteSheetPath;

            // For example, a German UI gives "de", which is in the list, so ".de" is appended to
            // the path; "en" is not in the list, so the plain path stays.
            string culture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

            if (SupportedCultures.Contains(culture))
                spriteSheetPath = spriteSheetPath + '.' + culture;

            SpriteSheet sheet = new SpriteSheet();
            // If the first load throws a ContentLoadException, the catch loads the plain path
            // instead, so an unsupported or missing localized asset still yields a sheet.
            try
            {
                sheet.LoadContent(spriteSheetPath, fallback);
            }
            catch (ContentLoadException)
            {
                sheet.LoadContent(fallback, fallback);
            }

            return sheet;
        }

        protected override void UnloadSharedContent()
        {
            GameComponents.Instance.Audio.Menus.Clear();
        }

        #endregion
    }
}
