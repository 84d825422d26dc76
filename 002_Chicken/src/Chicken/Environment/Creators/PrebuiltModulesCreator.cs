/*
 * Fills a BlockModule from a ModuleData description. Walls either come from the generator's random
 * terrain creator or are laid out block by block from predefined wall definitions, which may be
 * mirrored on X. AddObstaclesAndCollectibles first places the fixed obstacles, collectibles and
 * corn lines at grid locations, taking each strip offset relative to startStrip in
 * Generator.ObstacleGrid. It then hands any randomly placed obstacle and collectible requests to
 * the generator's ObstacleCreator and CollectibleCreator. Every fixed placement occupies its grid
 * location before the random pass runs, and all random choices draw from Generator.Random.
 */
using System;
using System.Collections.Generic;
using Chicken.Collectibles;
using Chicken.Extensions;
using Chicken.Modules;
using Chicken.Obstacles.Allocators;
using Chicken.Obstacles.Data;
using Chicken.Obstacles.Factories;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;
using Chicken.Obstacles;

namespace Chicken.Environment.Creators
{
    internal class PrebuiltModulesCreator : CreatorBase
    {
        /// <summary>
        /// The generator passed to the base is what the Generator property returns; that property
        /// gives access to the obstacle grid, the random source and the other creators.
        /// </summary>
        public PrebuiltModulesCreator(Generator gen)
            : base(gen)
        {
        }

        #region Terrain

        /// <summary>
        /// Random walls win whenever RandomWalls is set; predefined walls are used only when it is
        /// null.
        /// </summary>
        public void AddTerrain(BlockModule bm, BlockModule prev, ModuleData md, GeneratorConfig config)
        {
            if (md.Walls.RandomWalls != null)
            {
                AddRandomTerrain(bm, prev, md.Walls.RandomWalls);
            }
            else
            {
                // The && short-circuits, so a random number is drawn only for invertible walls. An
                // invertible layout is then flipped about half the time (NextDouble below 0.5).
                AddPrebuiltTerrain(bm, prev, md.Walls.PredefinedWalls, md.Walls.PredefinedWalls.IsXInvertible && Generator.Random.NextDouble() < 0.5);
            }
        }

        #endregion Terrain

        #region Organic Chunk

        /// <summary>
        /// startStrip is the index in ObstacleGrid.Strips of this module's first strip; every
        /// placement request stores its strip as an offset from it.
        /// </summary>
        public void AddObstaclesAndCollectibles(BlockModule bm, ModuleData md, GeneratorConfig config, int startStrip)
        {
            // Dictionary.Add throws on a duplicate key, so each factory Name in
            // config.ObstacleFactories must be unique.
            var factoriesByName = new Dictionary<EObstacle, ObstacleFactory>(config.ObstacleFactories.Count);
            foreach (ObstacleFactory factory in config.ObstacleFactories)
            {
                factoriesByName.Add(factory.Name, factory);
            }

            // Fixed placements run first and occupy their locations, then the random passes below
            // fill what remains.
            AddObstacles(bm, md, config.ObstacleFactories, factoriesByName, config.ObstacleSettings, startStrip);
            AddCollectibles(bm, md, config.CollectibleFactories, config.CollectibleSettings, startStrip);
            AddEdibles(bm, md, startStrip);

            if (md.RandomObstacles != null)
            {
                AddRandomObstacles(bm, factoriesByName, md, config);
            }

            if (md.RandomCollectibles != null)
            {
                AddRandomCollectibles(bm, md, config);
            }
        }

        /// <summary>
        /// Each random entry is passed to CollectibleCreator with a one-item factory list, so only
        /// that collectible can be produced. Its evil budget is Count times the setting's Evilness,
        /// sent as positive or negative. Example: Evilness -2 and Count 3 give positiveEvils 0 and
        /// negativeEvils 6; Evilness 0 gives 0 for both.
        /// </summary>
        private void AddRandomCollectibles(BlockModule bm, ModuleData md, GeneratorConfig config)
        {
            // One list is reused and cleared on each iteration instead of being allocated per
            // entry.
            var singleFactory = new List<CollectibleFactory>(1);
            foreach (RandomlyPlacedCollectible rp in md.RandomCollectibles)
            {
                singleFactory.Clear();
                singleFactory.Add(CollectibleFactory.ByName[rp.Name]);
                // config.CollectibleSettings must contain rp.Name, or the indexer throws.
                int evilness = config.CollectibleSettings[rp.Name].Evilness;
                int positiveEvils = evilness > 0 ? rp.Count * evilness : 0;
                int negativeEvils = evilness < 0 ? rp.Count * -evilness : 0;
                Generator.CollectibleCreator.CreateCollectibles(bm, singleFactory, config.CollectibleSettings, positiveEvils, negativeEvils);
            }
        }

        /// <summary>
        /// Like the collectible pass, but with one signed budget. Example: Evilness 3 and Count 2
        /// give 6. ro.Name must be among the config factories, because factoriesByName is built
        /// only from them.
        /// </summary>
        private void AddRandomObstacles(BlockModule bm, Dictionary<EObstacle, ObstacleFactory> factoriesByName, ModuleData md, GeneratorConfig config)
        {
            var singleFactory = new List<ObstacleFactory>(1);
            foreach (RandomlyPlacedObstacle ro in md.RandomObstacles)
            {
                singleFactory.Clear();
                singleFactory.Add(factoriesByName[ro.Name]);
                int evilness = config.ObstacleSettings[ro.Name].Evilness * ro.Count;
                Generator.ObstacleCreator.CreateObstacles(bm, singleFactory, config.ObstacleSettings, evilness);
            }
        }

        /// <summary>
        /// Each request becomes a corn line that starts at a grid location. Unlike the other fixed
        /// placements, a request whose location is not in its strip is skipped instead of being
        /// looked up.
        /// </summary>
        private void AddEdibles(BlockModule bm, ModuleData md, int startStrip)
        {
            if (md.EdiblesData == null)
            {
                return;
            }

            foreach (CornPlacementRequest cpr in md.EdiblesData)
            {
                var ostrip = Generator.ObstacleGrid.Strips[cpr.StripOffset + startStrip];
                if (!ostrip.HasLocation(cpr.Location))
                {
                    continue;
                }
                var clr = ostrip.GetLocation(cpr.Location);
                clr.Occupy();
                EdiblesCreator.AddCornLine(bm.Edibles, clr, CollectibleFactory.Corn, bm, cpr.CornLineLength);
            }
        }

        /// <summary>
        /// Each choice list yields exactly one collectible. It is picked by weight
        /// (CollectibleSettings Probability) from those choices whose factory is in the configured
        /// list.
        /// </summary>
        private void AddCollectibles(BlockModule bm, ModuleData md, List<CollectibleFactory> factories, IDictionary<ECollectible, CollectibleSettings> collSettings, int startStrip)
        {
            if (md.CollectiblesData == null)
            {
                return;
            }

            var chooser = new ItemChooser<CollectiblePlaceholder>(delegate(CollectiblePlaceholder cp)
            {
                return collSettings[cp.Name].Probability;
            });
            foreach (CollectibleChoiceList clc in md.CollectiblesData)
            {
                // The chooser is created once and refilled for each choice list.
                chooser.Items.Clear();
                ExtractValidPlaceholders(factories, chooser, clc);
                // This is called after Items is refilled and before RandomItem, so the draw works
                // on the current list.
                chooser.ItemsChanged();
                var randomItem = chooser.RandomItem(Generator.Random);
                var cfFactory = CollectibleFactory.ByName[randomItem.Name];
                AddCollectible(bm, cfFactory, randomItem.PlacementRequest, startStrip);
            }
        }

        /// <summary>
        /// Occupies the requested grid location, picks a random position inside it, creates the
        /// collectible in the level and records it on the module.
        /// </summary>
        private void AddCollectible(BlockModule bm, CollectibleFactory cfac, PlacementRequest placementRequest, int startStrip)
        {
            var ostrip = Generator.ObstacleGrid.Strips[placementRequest.StripOffset + startStrip];
            var loc = ostrip.GetLocation(placementRequest.Location);
            loc.Occupy();
            Vector2 position = CollectibleCreator.CollectibleLocation(loc, Generator.Random);
            var inLevelCollectible = cfac.AddInLevel(position, bm);
            bm.Collectibles.Add(inLevelCollectible);
        }

        /// <summary>
        /// Keeps only the placeholders whose name matches a configured factory. The break makes
        /// sure a placeholder is added once even if several factories share its name.
        /// </summary>
        private static void ExtractValidPlaceholders(List<CollectibleFactory> factories, ItemChooser<CollectiblePlaceholder> chooser, CollectibleChoiceList choiceList)
        {
            foreach (CollectiblePlaceholder collPlaceholder in choiceList.CollectibleChoices)
            {
                foreach (CollectibleFactory factory in factories)
                {
                    if (factory.Name == collPlaceholder.Name)
                    {
                        chooser.Items.Add(collPlaceholder);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// One obstacle is chosen and placed for each choice list in the module data.
        /// </summary>
        private void AddObstacles(BlockModule bm, ModuleData md, List<ObstacleFactory> factories, Dictionary<EObstacle, ObstacleFactory> factoriesByName, IDictionary<EObstacle, ObstacleSettings> obstSettings, int startStrip)
        {
            if (md.ObstaclesData == null)
            {
                return;
            }
            var datas = ObstacleDatas.Instance;
            foreach (ObstacleChoiceList choiceList in md.ObstaclesData)
            {
                var obsPlaceholder = ChooseObstacleFromGroup(choiceList, factories, obstSettings);
                AddObstacle(bm, factoriesByName, obsPlaceholder, datas, startStrip);
            }
        }

        /// <summary>
        /// A single InLevelObstacle can span several placement requests. Each request occupies its
        /// own grid location and becomes an AllocatorResult, using the obstacle data looked up by
        /// that request's own Name.
        /// </summary>
        private void AddObstacle(BlockModule bm, Dictionary<EObstacle, ObstacleFactory> factoriesByName, ObstaclePlaceholder opd, ObstacleDatas datas, int startStrip)
        {
            InLevelObstacle ilo = ObstacleFactory.CreateInLevelObstacle(opd.ObstacleName);
            ilo.Factory = factoriesByName[opd.ObstacleName];
            ilo.Name = opd.ObstacleName;
            
            var ogrid = Generator.ObstacleGrid;
            var results = new List<AllocatorResult>();
            foreach (ObstaclePlacementRequest opr in opd.ObstaclePlacementRequests)
            {
                var ostrip = ogrid.Strips[opr.StripOffset + startStrip];
                var loc = ostrip.GetLocation(opr.Location);
                loc.Occupy();
                results.Add(AllocatorBase.ToAllocatorResult(loc, datas.ObstaclesData[opr.Name], Generator.Random));
            }
            // A NaN InitialPhase means a random phase in [0, 1). Example: NaN might give 0.37,
            // while 0.25 stays 0.25.
            ilo.AddInLevel(results.ToArray(), bm, float.IsNaN(opd.InitialPhase) ? (float)Generator.Random.NextDouble() : opd.InitialPhase);
            bm.Obstacles.Add(ilo);
        }

        /// <summary>
        /// Weighted pick, by ObstacleSettings Probability, among the group's placeholders whose
        /// factory is configured. The "or group" string is handed to RandomItem along with the
        /// random source.
        /// </summary>
        private ObstaclePlaceholder ChooseObstacleFromGroup(ObstacleChoiceList grp, List<ObstacleFactory> factories, IDictionary<EObstacle, ObstacleSettings> obstSettings)
        {
            var chooser = new ItemChooser<ObstaclePlaceholder>(delegate(ObstaclePlaceholder opd)
            {
                return obstSettings[opd.ObstacleName].Probability;
            });
            foreach (ObstaclePlaceholder opd in grp.ObstaclePlaceholders)
            {
                foreach (ObstacleFactory factory in factories)
                {
                    if (factory.Name == opd.ObstacleName)
                    {
                        chooser.Items.Add(opd);
                        break;
                    }
                }
            }
            chooser.ItemsChanged();
            return chooser.RandomItem(Generator.Random, "or group");
        }

        #endregion

        /// <summary>
        /// A module that already has left blocks continues from the end points of its last left and
        /// right blocks. An empty module starts at its LeftPos and RightPos. The previous module's
        /// last blocks are passed on so the new chain links to them.
        /// </summary>
        private void AddPrebuiltTerrain(BlockModule bm, BlockModule prev, PredefinedWalls predefinedWalls, bool inverted)
        {
            //Add left and right walls
            Vector2 posLeft;
            Vector2 posRight;
            if (bm.LeftBlocks.Count == 0)
            {
                posLeft = bm.LeftPos;
                posRight = bm.RightPos;
            }
            else
            {
                posLeft = bm.LeftBlocks[bm.LeftBlocks.Count - 1].UniLine.EndingPoint;
                posRight = bm.RightBlocks[bm.RightBlocks.Count - 1].UniLine.EndingPoint;
            }

            AddSide(bm.LeftBlocks, predefinedWalls.LeftWalls, posLeft, false, inverted, prev.LeftBlocks.FastLast());
            AddSide(bm.RightBlocks, predefinedWalls.RightWalls, posRight, true, inverted, prev.RightBlocks.FastLast());
        }

        private void AddRandomTerrain(BlockModule bm, BlockModule prev, RandomWalls randomWalls)
        {
            // Create terrain
            Generator.TerrainCreator.CreateTerrain(bm, prev, randomWalls.Width);
        }

        /// <summary>
        /// Builds one wall side as a chain. Each block starts where the previous block's line ends,
        /// and the first block links to prevIlb.
        /// </summary>
        private void AddSide(List<InLevelBlock> list, WallDef[] wallDef, Vector2 pos, bool mirrored, bool inverted, InLevelBlock prevIlb)
        {
            GameplayScreen gps = GameComponents.Instance.GameplayScreen;
            Vector2 bpos = pos;
            InLevelBlock currBlock = prevIlb;
            foreach (WallDef wd in wallDef)
            {
                // Inversion negates X only; for example WallDef(3, 5) becomes (-3, 5).
                var wdef = inverted ? new WallDef(-wd.X, wd.Y) : wd;
                var ilb = new InLevelBlock(gps.GameplaySpriteSheet, wdef, bpos, mirrored, true);
                InLevelBlock.LinkBlocks(currBlock, ilb, false);
                currBlock = ilb;
                list.Add(ilb);
                bpos = ilb.UniLine.EndingPoint;
            }
            // Only the final block of the side gets the closing fixture.
            list.FastLast().CreateLastBlockFixture();
        }
    }
}
