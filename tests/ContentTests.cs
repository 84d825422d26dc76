/*
 * Three xUnit tests check the shipped content and data files against the game's own loaders and
 * against each other. The first starts a Game with a graphics device and loads every compiled
 * asset, picking the type from its folder. It then loads the assets whose names the game builds
 * from enums and lab names, and measures sample strings with the fonts. The second traces how
 * RevertInvertedLayers swaps a layer's times and reverses its key values. The third cross-checks
 * the sprite map, obstacle XML, credits and module data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Chicken;
using Chicken.Modules;
using Chicken.Motions;
using Chicken.Obstacles.Data;
using Chicken.Screens;
using Chicken.Sounds;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit does not run test classes that share this collection in parallel, so only one of them
    /// creates a Game at a time.
    /// </summary>
    [Collection("Game")]
    public class ContentTests
    {
        private static readonly string Root = Path.Combine(AppContext.BaseDirectory, "Content");

        /// <summary>
        /// None and Trial are dropped, so no song or lab sheets are required for them.
        /// </summary>
        private static readonly string[] Labs = Enum.GetNames(typeof(ELaboratoryName)).Except(new[] { "None", "Trial" }).ToArray();

        [Fact]
        public void EveryAssetLoadsThroughTheContentManager()
        {
            using (var game = new Game())
            {
                // The device manager registers itself with the game's services, and RunOneFrame
                // creates the graphics device that texture and font loading need.
                new GraphicsDeviceManager(game);
                game.RunOneFrame();
                var content = new ContentManager(game.Services, "Content");

                foreach (string file in Directory.GetFiles(Root, "*.xnb", SearchOption.AllDirectories))
                {
                    // Cutting the last four characters drops ".xnb", and slashes become
                    // backslashes, so "Motions/to.xnb" becomes "Motions\to".
                    string asset = Path.GetRelativePath(Root, file)[..^4].Replace('/', '\\');
                    // Songs must be tested before the wider Sounds prefix, or they would load as
                    // sound effects.
                    if (asset == "Motions\\to")
                        Assert.Equal(1f, content.Load<Motion>(asset).Duration);
                    else if (asset.StartsWith("Motions\\"))
                        Assert.True(content.Load<AnimationClip>(asset).Duration > 3.1f, asset);
                    else if (asset.StartsWith("Sounds\\Songs\\"))
                        content.Load<Song>(asset);
                    else if (asset.StartsWith("Sounds\\"))
                        content.Load<SoundEffect>(asset);
                    else if (asset.StartsWith("Fonts\\"))
                        content.Load<SpriteFont>(asset);
                    else
                        content.Load<Texture2D>(asset);
                }

                // the names the code computes
                var channels = new[] { ("Gameplay", typeof(GameplaySounds)), ("Menus", typeof(MenuSounds)), ("States", typeof(StateSounds)), ("Ui", typeof(UiSounds)) };
                // Each enum member name must exist as a sound effect in its channel folder, e.g. a
                // MenuSounds member under "Sounds\Menus\".
                foreach (var (channel, sounds) in channels)
                    foreach (string sound in Enum.GetNames(sounds))
                        content.Load<SoundEffect>("Sounds\\" + channel + "\\" + sound);
                foreach (string lab in Labs)
                {
                    content.Load<Song>("Sounds\\Songs\\" + lab);
                    // The % is replaced with each lab name, and every sheet must also have a .txt
                    // file beside it, checked with forward slashes.
                    foreach (string sheet in new[] { "SpriteSheets\\%\\Backgrounds", "SpriteSheets\\%\\OCEC", "Unpackable\\%\\SideForeground", "Unpackable\\%\\BloodSplatter" })
                    {
                        content.Load<Texture2D>(sheet.Replace("%", lab));
                        Assert.True(File.Exists(Path.Combine(Root, sheet.Replace("%", lab).Replace('\\', '/') + ".txt")));
                    }
                }

                var fonts = new Fonts();
                fonts.LoadContent(content);
                // Each sample string must measure wider than zero, so strings with accented
                // letters, fractions and symbols must measure without failing.
                Assert.True(fonts[EFont.CartonSix36].MeasureString("Español ¾ \u0100").X > 0);
                Assert.True(fonts["Catenary"].MeasureString("%+*<>:/()-\"").X > 0);
            }
        }

        [Fact]
        public void ALayerStoredInvertedPlaysItsKeysBackwardsWhenItsClipLoads()
        {
            // An inTime greater than outTime marks the layer as stored inverted.
            var layer = new SpriteLayer { inTime = 2, outTime = 0, Motion = new Motion() };
            foreach (var (position, value) in new[] { (0f, 0f), (0.5f, 0.25f), (2f, 1f) })
                layer.Motion.Opacity.Keys.Add(new CurveKey(position, value));

            ClipRenderer.RevertInvertedLayers(new AnimationClip { Layers = new List<Layer> { layer } });

            // The times swap, while the keys keep their positions 0, 0.5 and 2 but take the values
            // 0, 0.25 and 1 in reverse order.
            Assert.Equal((0f, 2f), (layer.inTime, layer.outTime));
            Assert.Equal(new[] { 0f, 0.5f, 2f }, layer.Motion.Opacity.Keys.Select(k => k.Position));
            Assert.Equal(new[] { 1f, 0.25f, 0f }, layer.Motion.Opacity.Keys.Select(k => k.Value));
        }

        [Fact]
        public void DataFilesReadWithTheGameReaders()
        {
            // Each map line is keyed by the text before '=', lower-cased, so names must be unique
            // regardless of case.
            string[] map = File.ReadAllLines(Path.Combine(Root, "SpriteSheets/GameplayCommon.txt")).Select(l => l.Split('=')[0].ToLowerInvariant()).ToArray();
            Assert.Equal(map.Length, map.Distinct().Count());

            ObstacleDatas obstacles = ObstacleDatas.LoadData(Path.Combine(AppContext.BaseDirectory, "Data/LevelData.xml"));
            Assert.All(obstacles.Obstacles, o =>
            {
                // Each obstacle's first texture must name a map entry, ignoring case, and at least
                // one of its polygons must have three or more points.
                Assert.Contains(o.Textures[0].ToLowerInvariant(), map);
                Assert.Contains(o.Polygons, p => p.Points.Length >= 3);
                Assert.NotNull(o.Circles);
            });

            using (XmlReader reader = XmlReader.Create(Path.Combine(AppContext.BaseDirectory, "Credits.xml")))
                Assert.NotEmpty(((ChickenGroups)new XmlSerializer(typeof(ChickenGroups)).Deserialize(reader)).Groups.Last().People);

            // the game's reader: each module by its name, with the walls that give its height
            ModulesData modules = ModulesData.FromXml(Path.Combine(AppContext.BaseDirectory, "Modules/ModulesData.xml"));
            Assert.NotEmpty(modules.Modules);
            // Looking each module up by its own name shows that every name resolves and has a
            // positive height.
            Assert.All(modules.Modules, m => Assert.True(modules[m.Name].Height > 0, m.Name.ToString()));
        }
    }
}
