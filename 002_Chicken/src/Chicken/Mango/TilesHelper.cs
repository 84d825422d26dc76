/*
 * Builds and updates the start-screen tiles for the game's main screen, its labs and multiplayer.
 * Each create or refresh first draws the medal or win/loss counts over a background texture into a
 * shared 173×173 render target. It saves that as a PNG under /Shared/ShellContent in isolated
 * storage, from which the shell loads tile background images, and then it creates or updates the
 * ShellTile. Tiles are found by looking for "Start=<name>" in their navigation URI. Create methods
 * act only when no such tile exists, and Refresh methods act only when one does. Initialize must
 * run first, because everything else uses the static device, batch, font and textures it sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Mango
{
    public class TilesHelper
    {
        public static GraphicsDevice GraphicsDevice;
        public static ContentManager ContentManager;
        private static SpriteBatch _spriteBatch;
        private static SpriteFont _spriteFont;
        /// <summary>
        /// The one render target shared by both image builders. Each draws, unbinds it, then saves
        /// it, so the calls must not overlap.
        /// </summary>
        private static RenderTarget2D _tileRenderTarget;
        public static Texture2D BackTileBase;
        /// <summary>
        /// The keys are lower case. UpdateBackgroundImage lower-cases the name before lookup and
        /// falls back to BackTileBase for unknown names.
        /// </summary>
        public static Dictionary<string, Texture2D> backTiles;

        public static void Initialize(GraphicsDevice device, ContentManager content)
        {
            GraphicsDevice = device;
            ContentManager = content;

            _spriteBatch = new SpriteBatch(device);
            // The size matches the width and height passed to SaveAsPng, so the saved image is not
            // scaled.
            _tileRenderTarget = new RenderTarget2D(device, 173, 173);

            BackTileBase = ContentManager.Load<Texture2D>("Unpackable\\tile_bg");
            backTiles = new Dictionary<string, Texture2D>();
            backTiles.Add("main", ContentManager.Load<Texture2D>("Unpackable\\tile_bg_main"));
            backTiles.Add("ninja", ContentManager.Load<Texture2D>("Unpackable\\tile_bg_ninja"));
            backTiles.Add("aquarium", ContentManager.Load<Texture2D>("Unpackable\\tile_bg_aquarium"));
            backTiles.Add("hatchery", ContentManager.Load<Texture2D>("Unpackable\\tile_bg_hatchery"));
            backTiles.Add("butchery", ContentManager.Load<Texture2D>("Unpackable\\tile_bg_butchery"));
            backTiles.Add("cemetery", ContentManager.Load<Texture2D>("Unpackable\\tile_bg_cemetery"));
            backTiles.Add("military", ContentManager.Load<Texture2D>("Unpackable\\tile_bg_military"));
            backTiles.Add("physics", ContentManager.Load<Texture2D>("Unpackable\\tile_bg_physics"));
            backTiles.Add("multiplayer", ContentManager.Load<Texture2D>("Unpackable\\multiplayer_back"));

            _spriteFont = ContentManager.Load<SpriteFont>("Fonts\\TilesFont");
        }

        public static void CreateMultiplayerTile(MultiplayerStats stats)
        {
            // The back image is written before the tile data refers to it through its isostore
            // URI.
            UpdateMultiplayerBackgroundImage(stats.ChallengesWon, stats.ChallengesLost);

            var tv = new StandardTileData
            {
                BackgroundImage = new Uri("Mango/Tiles/multiplayer.png", UriKind.Relative),
                Title = Strings.MultiplayerTileTitle,
                Count = 0,
                BackTitle = Strings.MultiplayerTileTitle,
                BackContent = "",
                BackBackgroundImage = new Uri("isostore:/Shared/ShellContent/multiplayer_back.png", UriKind.Absolute)
            };

            // The match is a substring test on the tile's navigation URI, and the tile is created
            // only when none matches.
            var tile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("Start=multiplayer"));
            if (tile == null)
                ShellTile.Create(new Uri("?Start=multiplayer", UriKind.Relative), tv);
        }

        public static void CreateLabTile(CampaignTileStats stats)
        {
            // The back image file is named with stats.Name as given, and the front image path uses
            // the lower-cased name.
            UpdateBackgroundImage(stats.Name, stats.Bronze, stats.Silver, stats.Gold);

            var tv = new StandardTileData
            {
                BackgroundImage = new Uri("Mango/Tiles/" + stats.Name.ToLowerInvariant() + ".png", UriKind.Relative), 
                Title = stats.DisplayName,
                Count = 0,
                BackTitle = stats.BackTitle,
                BackContent = stats.CurrentProgress + "/" + stats.TotalProgress,
                BackBackgroundImage = new Uri("isostore:/Shared/ShellContent/" + stats.Name + ".png", UriKind.Absolute)
            };
            
            var tile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("Start=" + stats.Name));
            if(tile == null)
                ShellTile.Create(new Uri("?Start=" + stats.Name, UriKind.Relative), tv);
        }

        /// <summary>
        /// The back image is rebuilt even when no multiplayer tile is pinned, but an existing tile
        /// is only updated when one is found.
        /// </summary>
        public static void RefreshMultiplayerTile(MultiplayerStats stats)
        {
            UpdateMultiplayerBackgroundImage(stats.ChallengesWon, stats.ChallengesLost);

            var tv = new StandardTileData
            {
                BackgroundImage = new Uri("Mango/Tiles/multiplayer.png", UriKind.Relative),
                Title = Strings.MultiplayerTileTitle,
                Count = 0,
                BackTitle = Strings.MultiplayerTileTitle,
                BackContent = "",
                BackBackgroundImage = new Uri("isostore:/Shared/ShellContent/multiplayer_back.png", UriKind.Absolute)
            };


            var tile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("Start=multiplayer"));
            if (tile != null)
                tile.Update(tv);
        }

        public static void RefreshTile(CampaignTileStats stats)
        {
            UpdateBackgroundImage(stats.Name, stats.Bronze, stats.Silver, stats.Gold);

            var tv = new StandardTileData
                         {
                             BackgroundImage = new Uri("Mango/Tiles/" + stats.Name + ".png", UriKind.Relative),
                             Title = stats.DisplayName,
                             Count = 0,
                             BackTitle = stats.BackTitle,
                             BackContent = stats.CurrentProgress + "/" + stats.TotalProgress,
                             BackBackgroundImage = new Uri("isostore:/Shared/ShellContent/" + stats.Name + ".png", UriKind.Absolute)
                         };


            // The main tile has no "Start=" URI, so the first active tile is used as the
            // application's own tile.
            if (stats.Name == "main")
            {
                var mainTile = ShellTile.ActiveTiles.First();
                if (mainTile != null)
                    mainTile.Update(tv);
            }
            else
            {
                var tile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("Start=" + stats.Name));
                if (tile != null)
                    tile.Update(tv);
            }
        }

        /// <summary>
        /// Counts medals for one lab. For example, 5 experiments with 2 bronze, 1 gold and 2 with
        /// no medal or no record give Bronze 2, Gold 1, CurrentProgress 3 and TotalProgress 5. The
        /// tile name is the lab's Id as a string.
        /// </summary>
        public static CampaignTileStats GetTileStats(Experiments.Laboratory laboratory)
        {
            var bronzeMedals = 0;
            var silverMedals = 0;
            var goldMedals = 0;
            var totalMedals = 0;

            // The total counts every factory in ExperimentFactoriesWithoutHopeless, with no
            // endless filter, unlike GetMedalsInfo.
            var total = laboratory.ExperimentFactoriesWithoutHopeless.Count;

            foreach (var expFac in laboratory.ExperimentFactoriesWithoutHopeless)
            {
                Storage.ExperimentTemplate extemp;
                // An experiment with no saved template still counts toward the total but adds no
                // medal.
                if (GameComponents.Instance.UserTemplate.Experiments.TryGetValue(expFac.Name, out extemp))
                {
                    switch (extemp.MedalType)
                    {
                        case Storage.EMedalType.None:
                            break;
                        case Storage.EMedalType.Bronze:
                            totalMedals++;
                            bronzeMedals++;
                            break;
                        case Storage.EMedalType.Silver:
                            totalMedals++;
                            silverMedals++;
                            break;
                        case Storage.EMedalType.Gold:
                            totalMedals++;
                            goldMedals++;
                            break;
                    }
                }
            }

            var returnValue = new CampaignTileStats()
            {
                Bronze = bronzeMedals,
                Silver = silverMedals,
                Gold = goldMedals,
                CurrentProgress = totalMedals,
                TotalProgress = total,
                BackTitle = laboratory.LaboratoryName,
                DisplayName = laboratory.LaboratoryName,
                Name = laboratory.Id.ToString(),
            };

            return returnValue;
        }

        public static void RefreshMainTile()
        {
            int bronze;
            int silver;
            int gold;
            int total;
            GetMedalsInfo(out bronze, out silver, out gold, out total);

            // CurrentProgress is the sum of all three medal counts, so the main tile's back reads
            // medals earned over medal-eligible experiments.
            var stats = new CampaignTileStats
                            {
                                Name = "main",
                                DisplayName = " ",
                                BackTitle = Strings.OverallProgress,
                                Bronze = bronze,
                                Silver = silver,
                                Gold = gold,
                                CurrentProgress = bronze + silver + gold,
                                TotalProgress = total
                            };


            // The name "main" sends RefreshTile to the first active tile and selects the "main"
            // background texture.
            RefreshTile(stats);
        }

        /// <summary>
        /// The main tile is refreshed first, then each lab's tile. Every call re-renders and saves
        /// a PNG, including labs whose tile is not pinned.
        /// </summary>
        public static void RefreshAllTiles()
        {
            RefreshMainTile();

            var gc = GameComponents.Instance;

            foreach (var lab in gc.Campaign.Laboratories)
            {
                RefreshTile(GetTileStats(lab));
            }

        }

        /// <summary>
        /// Counts across all labs but skips endless experiments for both the total and the medals.
        /// For example, 4 experiments of which one is endless, with 1 silver, give total 3 and
        /// silver 1.
        /// </summary>
        private static void GetMedalsInfo(out int bronzeMedals, out int silverMedals, out int goldMedals, out int totalMedals)
        {
            bronzeMedals = silverMedals = goldMedals = totalMedals = 0;

            foreach (var lab in GameComponents.Instance.Campaign.Laboratories)
            {
                foreach (var expFac in lab.ExperimentFactoriesWithoutHopeless)
                {
                    if (!Experiments.Laboratory.IsEndless(expFac.Name))
                    {
                        ++totalMedals;

                        Storage.ExperimentTemplate extemp;
                        if (GameComponents.Instance.UserTemplate.Experiments.TryGetValue(expFac.Name, out extemp))
                        {
                            switch (extemp.MedalType)
                            {
                                case Storage.EMedalType.None:
                                    break;
                                case Storage.EMedalType.Bronze:
                                    ++bronzeMedals;
                                    break;
                                case Storage.EMedalType.Silver:
                                    ++silverMedals;
                                    break;
                                case Storage.EMedalType.Gold:
                                    ++goldMedals;
                                    break;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// This uses the same substring match on "Start=" + tilename as the create and refresh
        /// methods.
        /// </summary>
        public static bool IsPinned(string tilename)
        {
            var tile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("Start=" + tilename));
            return (tile != null);
        }

        private static void UpdateMultiplayerBackgroundImage(int won, int lost)
        {
            var backTileBg = backTiles["multiplayer"];

            GraphicsDevice.SetRenderTarget(_tileRenderTarget);
            GraphicsDevice.Clear(Color.Black);

            _spriteBatch.Begin();

            _spriteBatch.Draw(backTileBg, Vector2.Zero, Color.White);

            var text = won.ToString();
            // Each number is centred on its point, because the origin is half its measured size.
            // Wins are drawn at x 40 and losses at x 127.
            _spriteBatch.DrawString(_spriteFont,
                text,
                new Vector2(40, 124),
                Color.White, 0f, _spriteFont.MeasureString(text) / 2, 1f,
                SpriteEffects.None, 0);

            text = lost.ToString();
            _spriteBatch.DrawString(_spriteFont,
                text,
                new Vector2(127, 124),
                Color.White, 0f, _spriteFont.MeasureString(text) / 2, 1f,
                SpriteEffects.None, 0);

            _spriteBatch.End();

            // The render target is unbound before SaveAsPng, because XNA does not allow reading a
            // render target while it is set on the device.
            GraphicsDevice.SetRenderTarget(null);

            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Any earlier image is deleted and the file is then recreated.
                if (store.FileExists("/Shared/ShellContent/multiplayer_back.png"))
                    store.DeleteFile("/Shared/ShellContent/multiplayer_back.png");

                using (var stream = new IsolatedStorageFileStream("/Shared/ShellContent/multiplayer_back.png", FileMode.Create, store))
                {
                    _tileRenderTarget.SaveAsPng(stream, 173, 173);

                    stream.Close();
                }
            }
        }

        public static void UpdateBackgroundImage(string name, int bronze, int silver, int gold)
        {
            Texture2D backTileBg;

            if (!backTiles.TryGetValue(name.ToLowerInvariant(), out backTileBg))
                backTileBg = BackTileBase;

            GraphicsDevice.SetRenderTarget(_tileRenderTarget);
            GraphicsDevice.Clear(Color.Black);

            _spriteBatch.Begin();

            _spriteBatch.Draw(backTileBg, Vector2.Zero, Color.White);

            var text = bronze.ToString();
            // The bronze, silver and gold counts are centred at x 28, 86 and 145 along the same y
            // 124 line.
            _spriteBatch.DrawString(_spriteFont,
                text,
                new Vector2(28, 124),
                Color.White, 0f, _spriteFont.MeasureString(text) / 2, 1f,
                SpriteEffects.None, 0);

            text = silver.ToString();
            _spriteBatch.DrawString(_spriteFont,
                text,
                new Vector2(86, 124),
                Color.White, 0f, _spriteFont.MeasureString(text) / 2, 1f,
                SpriteEffects.None, 0);

            text = gold.ToString();
            _spriteBatch.DrawString(_spriteFont,
                text,
                new Vector2(145, 124),
                Color.White, 0f, _spriteFont.MeasureString(text) / 2, 1f, 
                SpriteEffects.None, 0);

            _spriteBatch.End();

            GraphicsDevice.SetRenderTarget(null);

            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The file name uses the name without lower-casing, matching the
                // BackBackgroundImage URI built from stats.Name.
                var fileName = "/Shared/ShellContent/" + name + ".png";

                if (store.FileExists(fileName))
                    store.DeleteFile(fileName);

                using (var stream = new IsolatedStorageFileStream(fileName, FileMode.Create, store))
                {
                    _tileRenderTarget.SaveAsPng(stream, 173, 173);

                    stream.Close();
                }
            }
        }
    }
}
