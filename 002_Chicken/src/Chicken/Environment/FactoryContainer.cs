/*
 * Works out from a seed in which chunk each obstacle and collectible factory that is not unlocked
 * from the start becomes available, and answers per-chunk queries about it. The constructor draws
 * an unlock order with a seeded Random and records one UnlockType per chunk from chunk 1 on. It
 * stores each order after the start-unlocked factories in a LevelStuffContainer. The query methods
 * count the matching entries up to a chunk to take a prefix of that order, and on the chunk right
 * after an unlock they also return a probability override that boosts the newest item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Chicken.Collectibles;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments;
using Chicken.Obstacles.Factories;

namespace Chicken.Environment
{
    /// <summary>
    /// Manages the unlocking of the obstacle- and collectible factories.
    /// </summary>
    public class FactoryContainer
    {
        #region fields/props

        #region config

        /// <summary>
        /// Example: if the other available items' Probability sums to 2.0, the newest item gets
        /// max(2.0 / 4, its own Probability), which is 0.5 when its own is 0.2.
        /// </summary>
        public const int NewlyUnlockedRatio = 4;
        
        #endregion


        LevelStuffContainer<ObstacleFactory> _obstacles;
        public IEnumerable<CollectibleFactory> AllCollectibles { get { return _collectibles.All; } }
        public IEnumerable<ObstacleFactory> AllObstacles { get { return _obstacles.All; } }

        LevelStuffContainer<CollectibleFactory> _collectibles;

        ExperimentConstants _expConstants;

        ItemChooser<ECollectible> _collChooser;
        ItemChooser<EObstacle> _obstChooser;
        /// <summary>
        /// Each dictionary is reused by its public getter and cleared on every call, so a
        /// dictionary a caller received is overwritten by the next call.
        /// </summary>
        Dictionary<EObstacle, float> _obstExceptions;
        Dictionary<ECollectible, float> _collExceptions;

        Func<ObstacleFactory, float> _obstProbability;
        Func<CollectibleFactory, float> _collProbability;

        /// <summary>
        /// Entry i tells what chunk i + 1 unlocked, None included; chunk 0 unlocks nothing.
        /// </summary>
        List<UnlockType> _unlockTypes;

        IChunkConfigProducer _iccp;


        #endregion


        /// <summary>
        /// sets up factories, unlocking order etc.
        /// </summary>
        public FactoryContainer(ExperimentConstants expConstants, int seed, IChunkConfigProducer iccp)
        {
            this._iccp = iccp;
            this._expConstants = expConstants;
            // UnlockProbability only weights the draw of which locked item unlocks next, while the
            // Probability lookups below feed the exception overrides.
            Func<EObstacle, float> getObstProb = of => expConstants.ObstaclesSettings[of].UnlockProbability;
            Func<ECollectible, float> getCollProb = cf => expConstants.CollectiblesSettings[cf].UnlockProbability;

            this._obstProbability = of => expConstants.ObstaclesSettings[of.Name].Probability;
            this._collProbability = cf => expConstants.CollectiblesSettings[cf.Name].Probability;

            this._collChooser = new ItemChooser<ECollectible>(getCollProb, null, null);
            this._obstChooser = new ItemChooser<EObstacle>(getObstProb, null, null);

            this._obstacles = new LevelStuffContainer<ObstacleFactory>();
            this._collectibles = new LevelStuffContainer<CollectibleFactory>();

            this._obstExceptions = new Dictionary<EObstacle, float>();
            this._collExceptions = new Dictionary<ECollectible, float>();

            // Only factories with UnlockedFromStart false take part in the unlock draw, and items
            // are removed from these lists as the order is computed.
            var lockedObstacles = this.GetObstacles(false);
            var lockedCollectibles = this.GetCollectibles(false);

            List<EObstacle> obstUnlockOrder;
            List<ECollectible> collUnlockOrder;

            this._unlockTypes = this.ComputeUnlockOrder(seed, lockedObstacles, lockedCollectibles, out obstUnlockOrder, out collUnlockOrder);
            this.SetContainerData(obstUnlockOrder, collUnlockOrder);
        }

        void SetContainerData(
            List<EObstacle> obstUnlockOrder,
            List<ECollectible> collUnlockOrder)
        {
            // Locked holds the factories in unlock order, so its first n items are exactly those
            // unlocked by the first n matching chunks. Obstacle factories come from the producer
            // and collectibles from CollectibleFactory.ByName.
            this._obstacles.SetData(
                   obstUnlockOrder.Select(oName => this._iccp.ObstacleFactories[oName]).ToList(),
                   this._expConstants.ObstaclesSettings
                        .Where(kvp => kvp.Value.UnlockedFromStart)
                        .Select(kvp => this._iccp.ObstacleFactories[kvp.Key]).ToList());

            this._collectibles.SetData(
                collUnlockOrder.Select(cName => CollectibleFactory.ByName[cName]).ToList(),
                this._expConstants.CollectiblesSettings
                    .Where(kvp => kvp.Value.UnlockedFromStart)
                    .Select(kvp => CollectibleFactory.ByName[kvp.Key]).ToList());
        }

        List<UnlockType> ComputeUnlockOrder(
            int seed,
            List<EObstacle> lockedObstacles,
            List<ECollectible> lockedCollectibles,
            out List<EObstacle> obstUnlockOrder,
            out List<ECollectible> collUnlockOrder)
        {
            // A fixed seed makes the order repeatable for the same constants.
            var rand = new Random(seed);

            var unlockTypes = new List<UnlockType>();
            // Starting as Collectible makes chunk 1 try an obstacle first. After that, each chunk
            // first tries the type opposite to the last one unlocked and falls back to the same
            // type.
            UnlockType currentType = UnlockType.Collectible;

            // In a finite experiment at most Chunks.Length - 1 entries are produced; in the
            // infinite case the loop ends through the break below or when no locked items remain.
            var maxIndex = this._expConstants.IsInfinite ? int.MaxValue : this._expConstants.Chunks.Length;
            
            int currentChunkIndex = 1;

            obstUnlockOrder = new List<EObstacle>();
            collUnlockOrder = new List<ECollectible>();

            for (; currentChunkIndex < maxIndex && (lockedCollectibles.Count > 0 || lockedObstacles.Count > 0); currentChunkIndex++)
            {
                var unlocked = UnlockType.None;
                if (currentType == UnlockType.Obstacle)
                {
                    if (this.TryUnlockCollectible(currentChunkIndex, lockedCollectibles, collUnlockOrder, rand))
                    {
                        unlocked = UnlockType.Collectible;
                    }
                    else if (this.TryUnlockObstacle(currentChunkIndex, lockedObstacles, obstUnlockOrder, rand))
                    {
                        unlocked = UnlockType.Obstacle;
                    }
                }
                else
                {
                    if (this.TryUnlockObstacle(currentChunkIndex, lockedObstacles, obstUnlockOrder, rand))
                    {
                        unlocked = UnlockType.Obstacle;
                    }
                    else if (this.TryUnlockCollectible(currentChunkIndex, lockedCollectibles, collUnlockOrder, rand))
                    {
                        unlocked = UnlockType.Collectible;
                    }
                }

                // Past the last chunk the thresholds stay fixed because ActualChunkIndex clamps,
                // and a failed chunk leaves the locked lists unchanged, so every later chunk would
                // fail too. Breaking here prevents an endless loop in infinite mode.
                if (unlocked == UnlockType.None && currentChunkIndex >= this._expConstants.Chunks.Length)
                {
                    break;
                }

                if (unlocked != UnlockType.None)
                {
                    currentType = unlocked;
                }
                // None is recorded too, so the list index stays aligned with the chunk index.
                unlockTypes.Add(unlocked);
            }

            return unlockTypes;
        }
        int ActualChunkIndex(int currentChunkIndex)
        {
            // Example: with 5 chunks, index 3 stays 3 and index 7 maps to 4, the last chunk.
            var length = this._expConstants.Chunks.Length;

            if (currentChunkIndex < length)
            {
                return currentChunkIndex;
            }
            else
            {
                return length - 1;
            }
        }
        bool TryUnlockObstacle(int currentChunkIndex, List<EObstacle> lockedObstacles, List<EObstacle> obstUnlockOrder, Random rand)
        {
            var evilNess = this._expConstants.Chunks[this.ActualChunkIndex(currentChunkIndex)].ObstacleEvilnessDensity;
            // Candidates need an Evilness strictly below three times the chunk's obstacle evilness
            // density. With a density of 0.5 the limit is 1.5, so 1.2 qualifies and 1.5 does not.
            var threshholdNess = evilNess * 3f;

            // The chooser is shared across calls, so its items are rebuilt here and ItemsChanged
            // runs after the refill and before the draw.
            this._obstChooser.Items.Clear();

            foreach (var obstName in lockedObstacles)
            {
                var oEvil = this._expConstants.ObstaclesSettings[obstName].Evilness;

                if (oEvil < threshholdNess) this._obstChooser.Items.Add(obstName);
            }

            if (this._obstChooser.Items.Count == 0) return false;

            this._obstChooser.ItemsChanged();

            EObstacle toUnlock = this._obstChooser.RandomItem(rand);

            lockedObstacles.Remove(toUnlock);
            obstUnlockOrder.Add(toUnlock);

            return true;
        }
        bool TryUnlockCollectible(int currentChunkIndex, List<ECollectible> lockedCollectibles, List<ECollectible> collUnlockOrder, Random rand)
        {
            var chunk = this._expConstants.Chunks[this.ActualChunkIndex(currentChunkIndex)];
            var evilThreshhold = chunk.CollEvilnessDensity * 3f;
            var goodThreshhold = chunk.CollGoodnessDensity * 3f;

            this._collChooser.Items.Clear();

            foreach (var collName in lockedCollectibles)
            {
                var cEvil = this._expConstants.CollectiblesSettings[collName].Evilness;

                // Positive evilness is checked against the evil threshold and negative evilness by
                // its magnitude against the goodness threshold. An evilness of exactly 0 never
                // qualifies, so such items stay locked. Example: a goodness density of 0.4 gives
                // 1.2, so -1.0 qualifies.
                if ((cEvil > 0f && cEvil < evilThreshhold) || (cEvil < 0f && (-cEvil) < goodThreshhold))
                {
                    this._collChooser.Items.Add(collName);
                }
            }

            if (this._collChooser.Items.Count == 0) return false;

            this._collChooser.ItemsChanged();

            ECollectible toUnlock = this._collChooser.RandomItem(rand);

            lockedCollectibles.Remove(toUnlock);
            collUnlockOrder.Add(toUnlock);
            return true;
        }
        /// <summary>
        /// Returns the names whose UnlockedFromStart equals the flag; the constructor passes false
        /// to get the locked ones.
        /// </summary>
        List<ECollectible> GetCollectibles(bool unlocked)
        {
            var collectibles = this._expConstants.CollectiblesSettings
                .Where(kvp => kvp.Value.UnlockedFromStart == unlocked)
                .Select(kvp => kvp.Key)
                .ToList();

            return collectibles;
        }
        List<EObstacle> GetObstacles(bool unlocked)
        {
            var obstacles = this._expConstants.ObstaclesSettings
                .Where(kvp => kvp.Value.UnlockedFromStart == unlocked)
                .Select(kvp => kvp.Key)
                .ToList();
            return obstacles;
        }

        public struct UnlockedItemsStatus
        {
            public int CountUnlocked;
            public bool NewlyUnlocked;
            public UnlockedItemsStatus(int count, bool newly)
            {
                this.CountUnlocked = count;
                this.NewlyUnlocked = newly;
            }
        }
        public enum UnlockType
        {
            None,
            Obstacle,
            Collectible
        }

        /// <summary>
        /// Counts the entries of the given type for chunks 1..chunkIndex and reports whether
        /// chunkIndex itself unlocked that type. Example: entries [Obstacle, Collectible, Obstacle]
        /// with chunkIndex 3 give count 2 and newly true; chunkIndex 5 gives count 2 and newly
        /// false because the list ends earlier.
        /// </summary>
        void CurrentUnlockedNumbers(int chunkIndex, UnlockType unlockType, out int count, out bool newlyUnlocked)
        {
            if (chunkIndex == 0)
            {
                count = 0;
                newlyUnlocked = false;
                return;
            }
            // Shifts to the 0-based entry index, since entry 0 belongs to chunk 1.
            chunkIndex--;

            count = 0;
            for (int i = 0; i <= chunkIndex && i < this._unlockTypes.Count; i++)
            {
                if (this._unlockTypes[i] == unlockType) count++;
            }
            if (this._unlockTypes.Count <= chunkIndex)
            {
                newlyUnlocked = false;
            }
            else
            {
                newlyUnlocked = this._unlockTypes[chunkIndex] == unlockType;
            }

        }
        /// <summary>
        /// gets the currntly unlocked obstacles amd exceptions (probability overrides) for the input chunk index
        /// </summary>
        public void GetObstacles(int chunkIndex, out List<ObstacleFactory> obstacles, out Dictionary<EObstacle, float> probabilityExceptions)
        {
            int count;
            bool newly;
            this.CurrentUnlockedNumbers(chunkIndex, UnlockType.Obstacle, out count, out newly);

            // Start-unlocked factories come first, then the first count factories from the unlock
            // order, so the newest unlock is the last element.
            var res = this._obstacles.GetItems(count);

            this._obstExceptions.Clear();
            if (newly)
            {
                // An override is added only on the chunk where an obstacle was just unlocked;
                // otherwise the returned dictionary is empty.
                this.SetExceptionProbability(this._obstExceptions, res, this._obstProbability, obst => obst.Name);
            }

            obstacles = res;
            probabilityExceptions = this._obstExceptions;
        }

        public void GetCollectibles(int chunkIndex, out List<CollectibleFactory> collectibles, out Dictionary<ECollectible, float> probabilityExceptions)
        {
            int count;
            bool newly;
            this.CurrentUnlockedNumbers(chunkIndex, UnlockType.Collectible, out count, out newly);



            var res = this._collectibles.GetItems(count);

            this._collExceptions.Clear();
            if (newly)
            {
                this.SetExceptionProbability(this._collExceptions, res, this._collProbability, coll => coll.Name);
            }

            collectibles = res;
            probabilityExceptions = this._collExceptions;
        }

        void SetExceptionProbability<T, TName>(Dictionary<TName, float> dict, List<T> items, Func<T,float> getProbab, Func<T, TName> getName)
        {
            // Relies on the newest item being last, as GetItems orders them; any item equal to it
            // is left out of the sum.
            var newlyUnlocked = items[items.Count - 1];
            float otherSum = 0f;

            foreach (var item in items)
            {
                if (!item.Equals(newlyUnlocked))
                {
                    otherSum += getProbab(item);
                }
            }
            dict.Clear();
            // The newest item is never weighted below a quarter of the other items' combined
            // Probability.
            dict.Add(getName(newlyUnlocked), Math.Max(otherSum / NewlyUnlockedRatio, getProbab(newlyUnlocked)));
        }

        public void GetNewlyUnlocked(int chunkIndex, out ObstacleFactory obst, out CollectibleFactory coll)
        {
            int obstCount, collCount;
            bool bObst, bColl;
            this.CurrentUnlockedNumbers(chunkIndex, UnlockType.Obstacle, out obstCount, out bObst);
            this.CurrentUnlockedNumbers(chunkIndex, UnlockType.Collectible, out collCount, out bColl);

            // When the flag is true the count is at least 1, and Locked[count - 1] is the item
            // this chunk unlocked; otherwise null is returned.
            obst = bObst ? this._obstacles.Locked[obstCount - 1] : null;
            coll = bColl ? this._collectibles.Locked[collCount - 1] : null;
        }
    }
}
