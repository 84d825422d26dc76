using System.Collections.Generic;
using System.IO;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Textures
{
    /// <summary>
    ///     Wrapper for a set of Texture/MAP files.
    ///     TEXTURE is the whole set of single textures which when pasted together forms a continuous picture.
    ///     MAP is a file which states the positions and the widths/heights of the singular textures.
    /// </summary>
    public class SpriteSheet : ISpriteSheet
    {
        /// <summary>
        /// Keys are stored lower-cased, and every lookup lower-cases the name, so sprite names are
        /// case-insensitive.
        /// </summary>
        private readonly Dictionary<string, Rectangle> _rectangles = new Dictionary<string, Rectangle>();

        private Texture2D _texture;

        public Texture2D Texture
        {
            get { return _texture; }
        }

        /// <summary>
        ///     Initializes the sprite sheet from the given path. The directory should contain the two files: [name of the file].txt and [name of the file].xnb which are the map and the obtained picture,respectively
        /// </summary>
        /// <param name="path">Path from where the sprite sheet will load</param>
        public void LoadContent(string path)
        {
            LoadContent(path, path);
        }

        /// <summary>
        ///     Initializes the sprite sheet from the given paths
        /// </summary>
        /// <param name="texPath">Path from where the texture will load</param>
        /// <param name="mapPath">Path from where the map will load</param>
        public void LoadContent(string texPath, string mapPath)
        {
            GameComponents gameComponents = GameComponents.Instance;
            // The texture goes through the content pipeline, while the map is read as plain text
            // under the content root.
            _texture = gameComponents.CurrentContentManager.Load<Texture2D>(texPath);
            GetMap(mapPath);
        }

        /// <summary>
        ///     Initializes the sprite sheet from a given texture and map
        /// </summary>
        /// <param name="tex">Texture</param>
        /// <param name="mapPath">Path from where the map will load</param>
        public void LoadContent(Texture2D tex, string mapPath)
        {
            _texture = tex;
            GetMap(mapPath);
        }

        /// <summary>
        ///     Gets the map from the given path
        /// </summary>
        /// <param name="mapPath">Map containing</param>
        private void GetMap(string mapPath)
        {
            GameComponents gameComponents = GameComponents.Instance;
            string root = gameComponents.CurrentContentManager.RootDirectory;
            string fullPath = Path.Combine(root, mapPath);
            // mapPath is given without an extension; ".txt" is appended here.
            PopulateRectanglesDictionary(fullPath + ".txt");
        }

        /// <summary>
        ///     Populates the rectangles dictionary of the sprite sheet with the appropriate rectangles for each texture in the sheet
        /// </summary>
        /// <param name="mapFullPath">Path from where the map will load</param>
        private void PopulateRectanglesDictionary(string mapFullPath)
        {
            // Each line reads "name = a b c d". A line without '=' or with fewer than four numbers
            // throws. A number that fails to parse becomes 0. A repeated name throws from Add.
            using (var reader = new StreamReader(TitleContainer.OpenStream(mapFullPath)))
            {
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine();
                    string[] lineSplits = line.Split('=');
                    string[] rectangleSplits = lineSplits[1].Trim().Split(' ');
                    int x;
                    int.TryParse(rectangleSplits[0], out x);
                    int y;
                    int.TryParse(rectangleSplits[1], out y);
                    int rectHeight;
                    int.TryParse(rectangleSplits[2], out rectHeight);
                    int rectWidth;
                    int.TryParse(rectangleSplits[3], out rectWidth);
                    // The third number becomes the rectangle's width and the fourth its height.
                    var rect = new Rectangle(x, y, rectHeight, rectWidth);
                    _rectangles.Add(lineSplits[0].Trim().ToLowerInvariant(), rect);
                }
            }
        }

        /// <summary>
        ///     Gets the corresponding sprite for a rectangle
        /// </summary>
        /// <param name="name">Rectangle name</param>
        /// <returns>Sprite corresponding to the rectangle</returns>
        public StaticSprite GetSprite(string name)
        {
            // Throws KeyNotFoundException for an unknown name; use TryGetSprite when the name may
            // be absent.
            name = name.ToLowerInvariant();
            return new StaticSprite(_texture, _rectangles[name]);
        }
        
        public bool TryGetSprite(string name, out StaticSprite sprite)
        {
            name = name.ToLowerInvariant();
            Rectangle rect;
            if (_rectangles.TryGetValue(name, out rect))
            {
                sprite = new StaticSprite(_texture, rect);
                return true;
            }

            sprite = null;
            return false;
        }

        /// <summary>
        ///     Gets the corresponding sprite for a rectangle
        /// </summary>
        /// <param name="name">Rectangle name</param>
        /// <param name="rect">Rectangle corresponding to a section from the texture atlas</param>
        /// <returns>Sprite corresponding to the rectangle</returns>
        public StaticSprite GetSprite(string name, Rectangle rect)
        {
            name = name.ToLowerInvariant();
            return new StaticSprite(_texture, rect);
        }

        /// <summary>
        ///     Gets the corresponding rectangle for a sprite
        /// </summary>
        /// <param name="name">Name of the sprite</param>
        /// <returns>Rectangle corresponding to the sprite</returns>
        public Rectangle GetRectangle(string name)
        {
            name = name.ToLowerInvariant();
            return _rectangles[name];
        }

        /// <summary>
        ///     Gets the corresponding texture for a sprite
        /// </summary>
        /// <param name="name">Name of the sprite</param>
        /// <returns>Texture corresponding to the sprite</returns>
        public Texture2D GetTexture(string name)
        {
            // Every name maps to the sheet's single texture.
            name = name.ToLowerInvariant();
            return _texture;
        }

        public IEnumerable<string> GetNames()
        {
            // Returns the lower-cased keys as a live view of the dictionary.
            return _rectangles.Keys;
        }
    }
}
