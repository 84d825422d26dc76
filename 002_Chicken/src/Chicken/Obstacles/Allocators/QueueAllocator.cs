/*
 * Base for allocators that claim a run of consecutive strips while keeping away from recently used
 * heights. GrabSpace scans start strips, rejects any whose StartY comes near a remembered start,
 * picks a random survivor, records its StartY in a bounded queue, and lets the subclass fill the
 * results through PopulateLocations. The queue persists between calls until Reset clears it.
 */
using System.Collections.Generic;
using System;
using Chicken.Environment;
using Chicken.Obstacles.Data;

namespace Chicken.Obstacles.Allocators
{
    public abstract class QueueAllocator : IAllocator
    {
        /// <summary>
        /// Maximum number of remembered start heights; once it is reached, the oldest is dropped.
        /// </summary>
        protected int positionToStore;
        protected int stripsOccupied;
        protected int overlapDistance;
        protected Queue<float> lastYPositions;

        public QueueAllocator(int posToStore, int stripsOccupied, int overlapDistance)
        {
            positionToStore = posToStore;
            this.stripsOccupied = stripsOccupied;
            this.overlapDistance = overlapDistance;

            lastYPositions = new Queue<float>(positionToStore);
        }

        

        /// <summary>
        /// Two heights overlap only when they are strictly closer than overlapDistance.
        /// </summary>
        private bool Overlap(float y1, float y2)
        {
            return Math.Abs(y1 - y2) < overlapDistance;
        }

        public ObstaclePlacement GrabSpace(ObstacleGrid grid, Random rand)
        {


            if (grid.StripCount < stripsOccupied)
                return null;

            var possibleStrips = new List<int>();
            int i = 0;
            while (i < grid.StripsInUseCount - stripsOccupied)
            {
                bool isPossible = true;
                int increment = 1;

                float firstY = grid.Strips[i].StartY;
                foreach (float y in lastYPositions)
                {
                    float firstY2 = y;
                    // Each remembered run is tested at y, y - StripHeight and so on,
                    // stripsOccupied values in all. Example with 3 strips, distance 20,
                    // StripHeight 100, stored y 300 and candidate 210: j=2 gives 100 (no overlap);
                    // j=1 gives 200, which is within 10, so the candidate is rejected.
                    for (int j = stripsOccupied - 1; j >= 0; j--)
                    {
                        if (Overlap(firstY2 - j * grid.StripHeight, firstY))
                        {
                            isPossible = false;
                            // Skips ahead past the overlapping run, e.g. 1 + 3 = 4. The break
                            // leaves only the inner loop, so a later remembered height that also
                            // overlaps overwrites increment.
                            increment = j + stripsOccupied;
                            break;
                        }
                    }
                }

                if (isPossible)
                {
                    possibleStrips.Add(i);
                }

                i += increment;
            }

            if (possibleStrips.Count == 0)
                return null;

            var index = possibleStrips[rand.Next(possibleStrips.Count)];

            // Keeps at most positionToStore entries in the queue.
            if (lastYPositions.Count >= positionToStore)
                lastYPositions.Dequeue();
            lastYPositions.Enqueue(grid.Strips[index].StartY);

            // Capacity allows three entries per strip; the subclass decides what is actually
            // added.
            var ares = new List<AllocatorResult>(3 * stripsOccupied);
            var locs = new List<LocationResult>(3 * stripsOccupied);

            PopulateLocations(ares, locs, index, grid, rand);

            return new ObstaclePlacement
                       {
                           AllocatorResults = ares.ToArray(),
                           Locations = locs.ToArray()
                       };
        }

        protected abstract void PopulateLocations(List<AllocatorResult> ares, List<LocationResult> locs, int startStripIndex,
                            ObstacleGrid grid, Random rand);

        
    

        /// <summary>
        /// Forgets all remembered heights, so the next GrabSpace considers every strip again.
        /// </summary>
        public void Reset()
        {
            lastYPositions.Clear();
        }
    }
}
