/*
 * Fills each block module of a level chunk with either a prebuilt module or a short random
 * section, steering toward the configured prebuilt density. PopulateBlockModule filters the
 * modules that fit, weights each candidate, including a null "random" candidate, by how close it
 * brings the chunk to the target density, and then picks one. AddPrebuiltData and AddRandomData
 * then run the same order of steps: set the height, match the wall width, build terrain,
 * reposition the obstacle grid, add content, and finally record the rows in ChunkStatus.
 * LoadContent must run first so that the creators and grid exist, and Random must be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Collectibles;
using Chicken.Environment.Creators;
using Chicken.Modules;
using Chicken.Obstacles;
using Chicken.Obstacles.Factories;
using Chicken.Player;
using Chicken.Utils;
using Microsoft.Xna.Framework;

namespace Chicken.Environment
{
	public class Generator
	{
		/// <summary>
		/// Tolerance in visual units for IsDesiredGridXWidth.
		/// </summary>
		private const float Epsilon = 0.5f;
		/// <summary>
		/// A module may end up to this many rows past the chunk's GridYHeight, and a random section
		/// is at most MaxOvershoot + 1 = 3 rows.
		/// </summary>
		private const int MaxOvershoot = 2;
		private ObstacleCreator _obstacleCreator;
		private EdiblesCreator _ediblesCreator;
		private CollectibleCreator _collectibleCreator;
		private TerrainCreator _terrainCreator;
		private PrebuiltModulesCreator _prebuiltModulesCreator;
		private AntiChokeCreator _antiChokeCreator;
		public Random Random { get; set; }

		private ObstacleGrid _obstacleGrid;
		public ObstacleGrid ObstacleGrid {
			get { return _obstacleGrid; }
		}

		/// <summary>
		/// Each creator gets a back-reference to this generator, so this must run before any
		/// Populate or Create call.
		/// </summary>
		public void LoadContent()
		{
			_obstacleCreator = new ObstacleCreator(this);
			_terrainCreator = new TerrainCreator(this);
			_collectibleCreator = new CollectibleCreator(this);
			_ediblesCreator = new EdiblesCreator(this);
			_prebuiltModulesCreator = new PrebuiltModulesCreator(this);
			_antiChokeCreator = new AntiChokeCreator(this);
			_obstacleGrid = new ObstacleGrid(20, 300, this);
		}

		/// <summary>
		/// With a density of 0, no candidate list is built. Below 1, the random option (null)
		/// competes with the prebuilt modules, and at exactly 1 or more it is left out.
		/// </summary>
		public void PopulateBlockModule(BlockModule bm, BlockModule prev, ChunkStatus chunkStatus,
		                                GeneratorConfig config)
		{
			ChunkConstants lcc = config.LevelChunkConstants;
			if (lcc.PrebuiltModuleDensity == 0)
			{
				AddRandomData(bm, prev, chunkStatus, config);
				return;
			}

			var availableModules = GetAvailableModules(lcc, config.ObstacleFactories, config.CollectibleFactories,
			                                           config.Modules, config.ModuleSettings, chunkStatus);
			var modSettings = config.ModuleSettings;
			if (lcc.PrebuiltModuleDensity < 1.0f)
			{
				availableModules.Add(null); // null represents random section.
			}

			ModuleData chosen;
			if (availableModules.Count == 1)
			{
				chosen = availableModules[0];
			}
			else
			{
				// NOTE: Density puts a spotlight on an individual module that just perfectly fits density but cannot make a combination that fits.
				//       E.g. requirements: density 0.6, length of any of the ten available prebuilt module = 5. These modules are chosen much more then the others. 
				//       (Because the maths fits perfectly)

				float desiredDensity = lcc.PrebuiltModuleDensity;
				// The largest distance from the target density among the candidates, used to
				// normalise every candidate's distance.
				float maxDelta = 0;
				foreach (var mod in availableModules) {
					maxDelta = Math.Max(maxDelta, AbsoluteDeltaToDesiredDensity(mod, chunkStatus, desiredDensity));
				}

				// Maps the distance to a weight between 0.1 and 1.1, so the best fit gets 1.1 and
				// the worst 0.1, and all get 0.1 when every candidate has distance 0. Example:
				// target 0.5 with 4 of 10 rows prebuilt gives 0 for a height-2 module (6/12), 0.1
				// for height 5 (9/15) and about 0.192 for random (4/13). That yields weights of
				// 1.1, about 0.58 and 0.1.
				Func<ModuleData, float> deltaDensityMultiplier = (moduleData) => {
					float absoluteDelta = AbsoluteDeltaToDesiredDensity(moduleData, chunkStatus, desiredDensity);
					return maxDelta == 0 ? 0.1f : (maxDelta - absoluteDelta) / maxDelta + 0.1f;
				};

				// shuffle the module data such that their order is random with guarantee that lower delta density => more likely to be on front.
				var recommender = new WeightedShuffler<ModuleData>(availableModules.Count, deltaDensityMultiplier);
				recommender.InPlaceShuffle(availableModules, Random);

				// Only the first three shuffled candidates reach the chooser, and each carries its
				// configured probability (100 for the random option) times the density weight.
				var buildUp = new ItemChooser<ModuleData>(mod => ModuleProbability(mod, modSettings) * deltaDensityMultiplier(mod), null, null, 3);
				for (int i = 0; i < 3 && i < availableModules.Count; i++)
				{
					buildUp.Items.Add(availableModules[i]);
				}
				buildUp.ItemsChanged();

				chosen = buildUp.RandomItem(Random, null);
			}

			if (chosen == null)
			{
				// random chunk chosen.
				AddRandomData(bm, prev, chunkStatus, config);
			}
			else {
				AddPrebuiltData(bm, prev, chunkStatus, chosen, config);
			}
		}

		/// <summary>
		/// Every module needs an entry in settings, since the indexer is used directly.
		/// </summary>
		private float ModuleProbability(ModuleData mod, IDictionary<EModule, ModuleSettings> settings) {
			return mod == null ? 100 : settings[mod.Name].Probability;
		}

		/// <summary>
		/// The order matters: wall-width matching and terrain come before Reposition, so the
		/// obstacle grid follows the new walls before obstacles are placed.
		/// </summary>
		private void AddPrebuiltData(BlockModule bm, BlockModule prev, ChunkStatus chunkStatus, ModuleData chosen, GeneratorConfig config) {
			var lcc = config.LevelChunkConstants;
			bm.GridYHeight = chosen.Height;
			bool hasAntiChoke = TryAddAntiChoke(bm, prev, chosen);
			_prebuiltModulesCreator.AddTerrain(bm, prev, chosen, config);
			TryAddFinalAntiChoke(bm, prev, lcc);

			_obstacleGrid.Reposition(bm.LeftPos, bm.LeftBlocks, bm.RightBlocks);
			// Passes 2 when an anti-choke section was inserted at the start, otherwise 0.
			_prebuiltModulesCreator.AddObstaclesAndCollectibles(bm, chosen, config, hasAntiChoke ? 2 : 0);
			// randomize if necessary
			var moduleSetting = config.ModuleSettings[chosen.Name];

			int gridYLength = bm.GridYHeight;
			if (chosen.AddObstacles)
			{
				// The level budget for the module's height, minus what the module already
				// contributes. Example: density 0.5, height 10 and module evilness 3 give floor(5
				// - 3) = 2.
				int obstacleEvilLimit = (int)Math.Floor(lcc.ObstacleEvilnessDensity*gridYLength - moduleSetting.ObstacleEvilness);
				CreateObstacles(bm, config.ObstacleFactories, config.ObstacleSettings, obstacleEvilLimit);
			}

			if (chosen.AddCollectibles)
			{
				int collGoodLimit = (int)Math.Floor(lcc.CollGoodnessDensity*gridYLength -
				                                                  moduleSetting.CollectibleGoodness);
				int collEvilLimit = (int)Math.Floor(lcc.CollEvilnessDensity*gridYLength -
				                                                 moduleSetting.CollectibleEvilness);
				CreateCollectibles(bm, config.CollectibleFactories, config.CollectibleSettings,
				                   collEvilLimit, collGoodLimit);
			}

			if (chosen.AddEdibles)
			{
				CreatEdibles(bm, lcc.CornProbability, lcc.CornLineLength);
			}

			// Records the module's own Height as prebuilt rows.
			chunkStatus.AddModule(true, chosen.Height);
		}

		/// <summary>
		/// A random section fills what is left of the chunk, capped at 3 rows. Example: GridYHeight
		/// 20 with 18 rows used leaves 2, so the height is 2.
		/// </summary>
		private void AddRandomData(BlockModule bm, BlockModule prev, ChunkStatus chunkStatus, GeneratorConfig config) {
			var lcc = config.LevelChunkConstants;
			int gridLen = lcc.GridYHeight - chunkStatus.ChunkLength;
			int gridYLength = Math.Min(MaxOvershoot + 1, gridLen);
			bm.GridYHeight = gridYLength;
			bool hasAntiChoke = TryAddAntiChoke(bm, prev, null);
			CreateTerrain(bm, prev, lcc);
			TryAddFinalAntiChoke(bm, prev, lcc);
			// Re-reads the height after the terrain and anti-choke steps, so the budgets and
			// ChunkStatus use the block's current value.
			gridYLength = bm.GridYHeight;
			// No module content is subtracted here, so the budgets are the full density times the
			// height.
			CreateObstacles(bm, config.ObstacleFactories, config.ObstacleSettings, (int)Math.Floor(lcc.ObstacleEvilnessDensity*gridYLength));
			CreateCollectibles(bm, config.CollectibleFactories, config.CollectibleSettings, 
			                   (int)Math.Floor(lcc.CollEvilnessDensity*gridYLength),
			                   (int)Math.Floor(lcc.CollGoodnessDensity*gridYLength));
			CreatEdibles(bm, lcc.CornProbability, lcc.CornLineLength);

			chunkStatus.AddModule(false, gridYLength);
		}

		/// <summary>
		/// Adds a closing anti-choke only when this block reaches or passes the chunk's
		/// GridYHeight, forcing the last wall gap to 3 columns.
		/// </summary>
		private void TryAddFinalAntiChoke(BlockModule bm, BlockModule prev, ChunkConstants lcc) {
			// Prevents the goal from messing up with the gridwidth of a chunk.
			if (bm.LevelChunk.CountGridY + bm.GridYHeight < lcc.GridYHeight) {
				return;
			}
			Vector2 lastLeftPos = TerrainCreator.LastPos(bm.LeftBlocks, bm.LeftPos);
			Vector2 lastRightPos = TerrainCreator.LastPos(bm.RightBlocks, bm.RightPos);

			// Divides the visual gap between the last left and right wall points by 130, the
			// factor IsDesiredGridXWidth also uses per column. Example: -195 to 195 gives 390 /
			// 130 = 3, so no anti-choke is added.
			int lastGridXWidth = (int) Math.Round((-lastLeftPos.X + lastRightPos.X)/130f);
			if (lastGridXWidth != 3) {
				_antiChokeCreator.AddAntiChoke(bm, prev, 3);
			}
		}

		/// <summary>
		/// Random sections want width 3 and prebuilt modules want their Walls.StartWidth. The
		/// result tells AddPrebuiltData whether content must be offset.
		/// </summary>
		private bool TryAddAntiChoke(BlockModule bm, BlockModule prev, ModuleData md) {
			int desiredWidth = md == null ? RandomValidGridXWidth(Random) : md.Walls.StartWidth;
			if (bm.StartGridXWidth != desiredWidth) {
				_antiChokeCreator.AddAntiChoke(bm, prev, desiredWidth);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The random option is scored as if it added the maximum 3 rows with no prebuilt rows, and
		/// a module as if its full Height were added as prebuilt.
		/// </summary>
		private float AbsoluteDeltaToDesiredDensity(ModuleData moduleData, ChunkStatus chunkStatus, float desiredDensity) {
			float densityPrebuilt;
			if (moduleData == null) {
				// Represents random chunk
				densityPrebuilt = (float)chunkStatus.LengthPrebuilt / (chunkStatus.ChunkLength + MaxOvershoot + 1);
			} else {
				densityPrebuilt = (float)(chunkStatus.LengthPrebuilt + moduleData.Height) / (chunkStatus.ChunkLength + moduleData.Height);
			}
			return Math.Abs(densityPrebuilt - desiredDensity);
		}

		/// <summary>
		/// Keeps modules that fit the remaining length plus overshoot, whose own evilness and
		/// goodness per row stay within the level densities, and whose obstacles and collectibles
		/// all have factories.
		/// </summary>
		private List<ModuleData> GetAvailableModules(ChunkConstants lcc, List<ObstacleFactory> obstFactories,
		                                     List<CollectibleFactory> collFactories,
											 List<ModuleData> modules, IDictionary<EModule, ModuleSettings> moduleSettings, ChunkStatus cs) {
			var availableModules = new List<ModuleData>();
			var availableObstacles = new Set<EObstacle>();
			foreach (ObstacleFactory obstFact in obstFactories) {
				availableObstacles.Add(obstFact.Name);
			}

			var availableCollectibles = new Set<ECollectible>();
			foreach (CollectibleFactory factory in collFactories) {
				availableCollectibles.Add(factory.Name);
			}

			foreach (ModuleData mod in modules) {
				var modSettings = moduleSettings[mod.Name];
				float height = mod.Height;
				// Example: GridYHeight 20 and 18 used skips heights above 4, since 22 < 18 + 5.
				if (lcc.GridYHeight + MaxOvershoot < cs.ChunkLength + height) { // Deliberate
					continue;
				}

				float obstacleEvilDensity = modSettings.ObstacleEvilness/height;
				if (obstacleEvilDensity > lcc.ObstacleEvilnessDensity) {
					continue;
				}

				float collEvilDensity = modSettings.CollectibleEvilness/height;
				if (collEvilDensity > lcc.CollEvilnessDensity) {
					continue;
				}

				float collGoodDensity = modSettings.CollectibleGoodness/height;
				if (collGoodDensity > lcc.CollGoodnessDensity) {
					continue;
				}

				if (!HasAllObstacles(mod, availableObstacles) || 
				    !HasAllCollectibles(mod, availableCollectibles))
				    continue;
					
				availableModules.Add(mod);
			}

			return availableModules;
		}

		/// <summary>
		/// Every randomly placed collectible must be available, and each choice list needs at least
		/// one available choice. Null lists pass.
		/// </summary>
		private bool HasAllCollectibles(ModuleData mod, Set<ECollectible> availableCollectibles) {
			if (mod.RandomCollectibles != null) {
				foreach (RandomlyPlacedCollectible coll in mod.RandomCollectibles) {
					if (!availableCollectibles.Contains(coll.Name)) {
						return false;
					}
				}
			}
			if (mod.CollectiblesData == null) {
				return true;
			}
			foreach (CollectibleChoiceList collDataPart in mod.CollectiblesData) {
				bool ok = false;
				foreach (CollectiblePlaceholder collChoice in collDataPart.CollectibleChoices) {
					if (availableCollectibles.Contains(collChoice.Name)) {
						ok = true;
						break;
					}
				}
				if (!ok) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Uses the same rule as HasAllCollectibles: all random obstacles are required, plus one
		/// available choice per choice list.
		/// </summary>
		private bool HasAllObstacles(ModuleData mod, Set<EObstacle> availableObstacles) {
			if (mod.RandomObstacles != null) {
				foreach (RandomlyPlacedObstacle obst in mod.RandomObstacles) {
					if (!availableObstacles.Contains(obst.Name)) {
						return false;
					}
				}
			}
			if (mod.ObstaclesData == null) {
				return true;
			}
			foreach (ObstacleChoiceList obstDataPart in mod.ObstaclesData) {
				bool ok = false;
				foreach (ObstaclePlaceholder obstChoice in obstDataPart.ObstaclePlaceholders) {
					if (availableObstacles.Contains(obstChoice.ObstacleName)) {
						ok = true;
						break;
					}
				}
				if (!ok) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Repositions the obstacle grid right after the terrain so that later obstacle placement
		/// sees the new walls.
		/// </summary>
		public void CreateTerrain(BlockModule bm, BlockModule prev, ChunkConstants lcc) {
			_terrainCreator.CreateTerrain(bm, prev, null);
			_obstacleGrid.Reposition(bm.LeftPos, bm.LeftBlocks, bm.RightBlocks);
		}

		public void CreateObstacles(BlockModule bm, List<ObstacleFactory> obstacles, IDictionary<EObstacle, ObstacleSettings> obstSettings,
									int maxEvilness) {
			_obstacleCreator.CreateObstacles(bm, obstacles, obstSettings, maxEvilness);
		}

		public int CreatEdibles(BlockModule bm, float addCornProbability, int cornLineLength) {
			return _ediblesCreator.CreateEdibles(bm, addCornProbability, cornLineLength);
		}

		public void CreateCollectibles(BlockModule bm, List<CollectibleFactory> collectibles,
									   IDictionary<ECollectible, CollectibleSettings> collSettings, int maxEvil,
									   int maxGood) {
			_collectibleCreator.CreateCollectibles(bm, collectibles, collSettings, maxEvil, maxGood);
		}

		/// <summary>
		/// Returns 3 whatever rand holds.
		/// </summary>
		public static int RandomValidGridXWidth(Random rand) {
			return 3;
		}

		/// <summary>
		/// True when visualX lies within Epsilon of desiredGridXWidth * 130. Example: width 3
		/// accepts 389.5 to 390.5.
		/// </summary>
		public static bool IsDesiredGridXWidth(float visualX, int desiredGridXWidth) {
			return !(visualX < desiredGridXWidth*130f - Epsilon) &&
			       !(visualX > desiredGridXWidth*130f + Epsilon);
		}

		/// <summary>
		/// The same range as IsDesiredGridXWidth(x, 3).
		/// </summary>
		public static bool IsValidWidth(float x) {
			return !(x < 389.5f) && !(x > 390.5f);
		}

		#region Creators

		public ObstacleCreator ObstacleCreator {
			get { return _obstacleCreator; }
			set { _obstacleCreator = value; }
		}

		public CollectibleCreator CollectibleCreator {
			get { return _collectibleCreator; }
			set { _collectibleCreator = value; }
		}

		public TerrainCreator TerrainCreator {
			get { return _terrainCreator; }
			set { _terrainCreator = value; }
		}

		#endregion
	}

}
