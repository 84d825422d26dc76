/*
 * Places one obstacle on the left or right location of a randomly chosen strip in use. Only strips
 * whose locations are all free are considered.
 */
using System.Collections.Generic;
using System;
using Chicken.Environment;
using Chicken.Obstacles.Data;

namespace Chicken.Obstacles.Allocators
{
    class TripMineAllocator : AllocatorBase
    {
        private ObstacleData _data;

        public TripMineAllocator(ObstacleData data)
        {
            _data = data;
        }

        public override ObstaclePlacement GrabSpace(ObstacleGrid grid, Random rand)
        {
            var strips = grid.StripsInUse;
            var stripsWithFreeLoc = new List<int>(grid.StripsInUseCount);

            int i;
            for (i = 0; i < strips.Length; i++)
            {
                // Only strips with every location free are candidates, so a partly used strip is
                // never picked.
                if (strips[i].AllFree)
                    stripsWithFreeLoc.Add(i);
            }

            if (stripsWithFreeLoc.Count == 0)
                return null;

            // Index into StripsInUse, picked uniformly among the candidates.
            var index = stripsWithFreeLoc[rand.Next(0, stripsWithFreeLoc.Count)];

            var chosenStrip = strips[index];

            var chosen = chosenStrip.GetLocation(ChooseLocation(rand));

            // If GetLocation yields no location, nothing is placed and null is returned.
            if (chosen != null)
            {
                var ares = ToAllocatorResult(chosen, _data, rand);
                var all = new[] { ares };
                return new ObstaclePlacement
                    {
                        AllocatorResults = all,
                        Locations = new[] { chosen },
                    };
            }

            return null;
        }

        /// <summary>
        /// Left and Right have an equal chance.
        /// </summary>
        private ELocation ChooseLocation(Random rand)
        {
            return rand.NextDouble() < 0.5 ? ELocation.Left : ELocation.Right;
        }
    }
}
