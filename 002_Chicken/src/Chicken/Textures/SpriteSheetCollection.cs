/*
 * Lets several sprite sheets act as one ISpriteSheet. The constructor maps each sprite name to the
 * index of the sheet that contains it, and every lookup lowercases the name and hands the call to
 * that sheet. Unknown names throw from the dictionary, except in TryGetSprite, which checks first
 * and returns false.
 */
using System.Collections.Generic;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Textures
{
    public class SpriteSheetCollection : ISpriteSheet
    {
        private SpriteSheet[] _sheets;

        private Dictionary<string, int> _keyToIndex = new Dictionary<string, int>();

        public SpriteSheetCollection(params SpriteSheet[] sheets)
        {
            _sheets = sheets;
            for (int i = 0; i < sheets.Length; i++)
            {
                SpriteSheet ss = sheets[i];
                foreach (var name in ss.GetNames())
                {
                    // Dictionary.Add throws on a duplicate key, so a sprite name may appear in
                    // only one of the sheets.
                    _keyToIndex.Add(name, i);
                }
            }
        }

        private SpriteSheet SheetForName(string name)
        {
            name = name.ToLowerInvariant();
            int index = _keyToIndex[name];
            return _sheets[index];
        }


        public Texture2D GetTexture(string name)
        {
            return SheetForName(name).GetTexture(name);
        }

        public Rectangle GetRectangle(string name)
        {
            return SheetForName(name).GetRectangle(name);
        }

        public StaticSprite GetSprite(string name)
        {
            return SheetForName(name).GetSprite(name);
        }

        public bool TryGetSprite(string name, out StaticSprite sprite)
        {
            name = name.ToLowerInvariant();
            if (_keyToIndex.ContainsKey(name))
            {
                // The name is already lowercased here, and SheetForName lowercases it again, which
                // has no effect.
                return SheetForName(name).TryGetSprite(name, out sprite);
            }

            sprite = null;
            return false;
        }

        public StaticSprite GetSprite(string name, Rectangle rect)
        {
            return SheetForName(name).GetSprite(name, rect);
        }
    }
}
