using Chicken.Collectibles;
using Chicken.Environment;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;
using Chicken.Obstacles;
using Chicken.Extensions;
using Chicken.Obstacles.Data;

namespace Chicken.Environment.Creators
{
    /// <summary>
    /// Places corn lines on the free strip locations of a block module. A line's side depends on
    /// the side chosen for the previous strip.
    /// </summary>
    public class EdiblesCreator : CreatorBase
    {
        public const float VerticalCornSpacing = 13; // Distance in pixels between each 2 corns in order
        public const int MaxCornLineLength = 5;

        CollectibleFactory _corn = CollectibleFactory.Corn; // Currently no use for probability

        public EdiblesCreator(Generator gen)
            : base(gen)
        { }

        /// <summary>
        /// A null last location means no side constraint. Only a left/right pair on opposite sides
        /// is rejected, so Mid always passes.
        /// </summary>
        private bool IsLocationValid(ELocation location, ELocation? lastStripLocation)
        {
            if (!lastStripLocation.HasValue)
                return true; // The last corn line was smaller than max size and ended in the middle

            // The justMirrored was checked somewhere above us we just check for "not not mid" here
            if (location == ELocation.Left && lastStripLocation.Value == ELocation.Right ||
                location == ELocation.Right && lastStripLocation.Value == ELocation.Left)
                return false;

            return true;
        }

        public int CreateEdibles(BlockModule bm, float addCornProbability, int cornLineLength)
        {
            int cornsAdded = 0;

            //The last ellocation that was valid and not mid... The last corn line was incomplete and ended in the right (the last) 
            // We therefore shouldn't start ( left corn line here ) !!!!
            ELocation? lastStripCornLocation = null;
            // The last strip in use never gets corn.
            for (int i = 0; i < Generator.ObstacleGrid.StripsInUseCount - 1; i++)
            {
                // We want to try adding corn below and above this strip
                var strip = Generator.ObstacleGrid.Strips[i];

                // Irrespective of all weird rule stuff we'd like not to add all the time
                if (Generator.Random.NextDouble() > addCornProbability)
                {
                    // The last corn line was incomplete and ended in the middle
                    lastStripCornLocation = null;
                    continue;
                }
                else
                {
                    var freeLocations = // Free location in this module and this strip
                        strip.GetFreeLocations()
                        .Where(loc => IsLocationValid(loc.Location, lastStripCornLocation)) 
                        .ToArray();

                    if (freeLocations.Length == 0)
                    {
                        // The last corn line was incomplete and ended in the middle
                        lastStripCornLocation = null;
                        continue;
                    }

                    // Choose at random from the free locations 
                    LocationResult location = freeLocations[Generator.Random.Next(freeLocations.Length)];

                    // Occupy this location in the free grid
                    location.Occupy();

                    // Counts corn lines, not single corns. Each line adds cornLineLength corns to
                    // bm.Edibles.
                    cornsAdded++;
                    lastStripCornLocation = location.Location;

                    AddCornLine(bm.Edibles, location, _corn, bm, cornLineLength);
                }
            }

            return cornsAdded;
        }

        /// <summary>
        /// With cornLineLength of zero or less the loop never runs and nothing is added.
        /// </summary>
        public static void AddCornLine(List<InLevelCollectible> edibles, LocationResult loc, CollectibleFactory cornFactory, BlockModule bm, int cornLineLength)
        {
            // Shift to the right or left in a way that the corn line encompasses the platform places nearby obstacles
            Vector2 leftRightShift = Vector2.Zero;

            if (loc.Location == ELocation.Left)
                leftRightShift.X += 20f;
            else if (loc.Location == ELocation.Right)
                leftRightShift.X -= 20f;

            float verticalSpacing = loc.DirectionAndLength.RatioOfHeightProjectionToLength(VerticalCornSpacing);

            float _45Deg = loc.DirectionAndLength.RatioOfHeightProjectionToLength(60f);
            float cornHeight = loc.DirectionAndLength.RatioOfHeightProjectionToLength(
                Collectibles.Edibles.Corn.CornInLevelSize.Y);
            // Shorter lines are pushed along by half the room the missing corns would take, which
            // centres them in a full line's span. With spacing s, height h and length 3: _45Deg +
            // (s + 2(s + h)) / 2 = _45Deg + 1.5s + h. At length 5 this is _45Deg + s/2, and a
            // length above 5 pulls the start back.
            float heightRatio = _45Deg + (verticalSpacing + (verticalSpacing + cornHeight)
                * (MaxCornLineLength - cornLineLength)) / 2;

            // add the corns
            for (int i = 0; i < cornLineLength; i++)
            {
                var visPos = loc.VisualPosition + heightRatio * loc.DirectionAndLength + leftRightShift;
                var corn = cornFactory.AddInLevel( // We find out if it's good here.
                    visPos, bm);

                // Each step adds a corn height plus a gap, so neighbouring corns don't overlap.
                heightRatio += verticalSpacing + cornHeight;

                edibles.Add(corn);
            }
        }
    }
}
