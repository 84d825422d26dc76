/*
 * Loads the game's sprite fonts into a table keyed by EFont and serves them either by enum or by
 * name. Name lookups are cached in a string-keyed table. A cache miss parses the name
 * case-insensitively into an EFont, fetches that font and stores it under the exact name given.
 * LoadContent must run before any lookup, because both indexers read the tables it fills.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken
{
    public class Fonts
    {
        Dictionary<EFont, SpriteFont> _fonts;
        Dictionary<string, SpriteFont> _clipFonts;
        public Fonts()
        {
            // The custom comparer compares EFont values with ==.
            _fonts = new Dictionary<EFont, SpriteFont>(EFontEqualityComparer.Default);
            _clipFonts = new Dictionary<string, SpriteFont>();
        }

        public SpriteFont this[EFont ef]
        {
            get { return _fonts[ef]; }
        }

        /// <summary>
        /// The cache is case-sensitive, so "catenary" resolves to EFont.Catenary and gets its own
        /// entry next to the preloaded "Catenary". A name that is not an EFont makes Enum.Parse
        /// throw, and nothing is cached.
        /// </summary>
        public SpriteFont this[string fontName]
        {
            get
            {
                SpriteFont font;
                if (!_clipFonts.TryGetValue(fontName, out font))
                {
                    var enu = (EFont)System.Enum.Parse(typeof(EFont), fontName, true);
                    font = this[enu];
                    _clipFonts.Add(fontName, font);
                }
                return font;
            }
        }

        /// <summary>
        /// Each Add throws on an existing key, so LoadContent can run only once per instance.
        /// HashuFontLarger and CartonSix54 load the same asset path.
        /// </summary>
        public void LoadContent(ContentManager cm)
        {
            _fonts.Add(EFont.CartonSix52, cm.Load<SpriteFont>("Fonts/Cartonsix52"));

            _fonts.Add(EFont.ObjectivesFont, cm.Load<SpriteFont>("Fonts/ObjectivesFont"));
            _fonts.Add(EFont.SFCartoonist24, cm.Load<SpriteFont>("Fonts\\SFCartoonistBold24"));

            _fonts.Add(EFont.SFCartoonist40, cm.Load<SpriteFont>("Fonts\\SFCartoonist40"));
            _fonts.Add(EFont.SFCartoonist36, cm.Load<SpriteFont>("Fonts\\SFCartoonist36"));
            _fonts.Add(EFont.SFCartoonist18, cm.Load<SpriteFont>("Fonts\\SFCartoonist18"));
            _fonts.Add(EFont.LabTitle, cm.Load<SpriteFont>("Fonts\\LabTitle"));
            _fonts.Add(EFont.CartonSixReallyLarge, cm.Load<SpriteFont>("Fonts\\CartonsixReallyLarge"));
             
            _fonts.Add(EFont.Cartonsix19, cm.Load<SpriteFont>("Fonts/Cartonsix19"));
            _fonts.Add(EFont.BonusScoreFont, cm.Load<SpriteFont>("Fonts\\BonusScoreFont"));

            _fonts.Add(EFont.MultiplierFont, cm.Load<SpriteFont>("Fonts\\MultiplierFont"));

            _fonts.Add(EFont.HashuFontLarger, cm.Load<SpriteFont>("Fonts\\Cartonsix54"));
            _fonts.Add(EFont.CartonSix46, cm.Load<SpriteFont>("Fonts\\Cartonsix46"));
            _fonts.Add(EFont.CartonSix40, cm.Load<SpriteFont>("Fonts\\Cartonsix40"));
            _fonts.Add(EFont.CartonSix36, cm.Load<SpriteFont>("Fonts\\Cartonsix36"));
            _fonts.Add(EFont.CartonSix54, cm.Load<SpriteFont>("Fonts\\Cartonsix54"));
            _fonts.Add(EFont.CartonSix, cm.Load<SpriteFont>("Fonts\\Cartonsix"));
            _fonts.Add(EFont.Catenary, cm.Load<SpriteFont>("Fonts\\CatenaryStamp"));
            _fonts.Add(EFont.Huggable, cm.Load<SpriteFont>("Fonts\\Huggable"));
            
            // These names are seeded so the string indexer finds them without parsing. This step
            // needs the enum entries added above to exist.
            _clipFonts.Add("Catenary", this[EFont.Catenary]);
            _clipFonts.Add("Cartonsix19", this[EFont.Cartonsix19]);
            _clipFonts.Add("CartonSix54", this[EFont.CartonSix54]);
            _clipFonts.Add("ObjectivesFont", this[EFont.ObjectivesFont]);


        }

        /// <summary>
        /// Equality and hashing come straight from the enum value; the Default instance is created
        /// on first access and then reused.
        /// </summary>
        internal class EFontEqualityComparer : IEqualityComparer<EFont>
        {
            static EFontEqualityComparer defaultInstance;
            public static EFontEqualityComparer Default
            {
                get { return defaultInstance ?? (defaultInstance = new EFontEqualityComparer()); }
            }

            public bool Equals(EFont x, EFont y)
            {
                return x == y;
            }

            public int GetHashCode(EFont obj)
            {
                return obj.GetHashCode();
            }
        } 
    }
}
