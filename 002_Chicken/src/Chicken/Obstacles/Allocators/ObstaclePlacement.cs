/*
 * Bundles the obstacle results an allocator produced with the grid locations they need, and
 * reserves or releases those locations as a group.
 */
using Chicken.Environment;

namespace Chicken.Obstacles.Allocators
{
    public class ObstaclePlacement
    {
        /// <summary>
        /// Shared empty array used by the parameterless constructor, so Allocate and Deallocate
        /// loop over nothing unless Locations is assigned.
        /// </summary>
        public static readonly LocationResult[] NoExtraLocations = new LocationResult[0];

        public AllocatorResult[] AllocatorResults;
        public LocationResult[] Locations;

        /// <summary>
        /// AllocatorResults stays null here; the object initialisers in this code set both arrays.
        /// </summary>
        public ObstaclePlacement()
        {
            Locations = NoExtraLocations;
        }

        public ObstaclePlacement(AllocatorResult ares, LocationResult loc)
        {
            AllocatorResults = new[] { ares };
            Locations = new[] { loc };
        }

        public ObstaclePlacement(AllocatorResult[] aress, LocationResult[] locs)
        {
            AllocatorResults = aress;
            Locations = locs;
        }

        /// <summary>
        /// Calls Occupy on each location; Deallocate reverses it by calling Free on the same
        /// locations.
        /// </summary>
        public void Allocate()
        {
            foreach (LocationResult loc in Locations)
            {
                loc.Occupy();
            }
        }

        public void Deallocate()
        {
            foreach (LocationResult loc in Locations)
            {
                loc.Free();
            }
        }
    }
}
