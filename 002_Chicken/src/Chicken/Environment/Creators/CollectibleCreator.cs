/*
 * Fills a block module with randomly chosen collectibles, placing at most one per grid location
 * while spending an evilness budget and a goodness budget. Each pass rebuilds the candidate list
 * from factories that are not flagged DoNotRandomlyGenerate and whose evilness still fits a
 * budget. It then picks one by probability weight, places it with CollectibleLocation and charges
 * its evilness to the matching budget. The loop stops when no candidate fits or every location
 * from the grid has been used.
 */
using Chicken.Collectibles;
using Chicken.Environment;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;
using Chicken.Extensions;
using Chicken.Obstacles;
using Chicken.Particles;
using Chicken.Obstacles.Data;

namespace Chicken.Environment.Creators
{

    public class CollectibleCreator : CreatorBase  
    {

        public CollectibleCreator(Generator gen)
            : base(gen)
        {}


        public void CreateCollectibles(BlockModule bm, List<CollectibleFactory> factories, IDictionary<ECollectible, CollectibleSettings> collSettings, int maxEvilness, int maxGoodness)
        {

            var addedCollectibles = new List<ECollectible>();

            var collectibles = bm.Collectibles;
            int availableEvilness = maxEvilness;
            int availableGoodness = maxGoodness;

            // Every grid location is taken, shuffled, and then consumed in order through
            // locationIndex, so no location is used twice.
            var freeLocations = Generator.ObstacleGrid.GetAllLocations().ToList();

            // The do-while below reads freeLocations[0] before it checks the count, so an empty
            // grid has to return here.
            if (freeLocations.Count == 0)
                return;

            freeLocations.InPlaceShuffle(
                Generator.Random);


            int locationIndex = 0;

            // Items are weighted by the Probability in each factory's settings; the item list is
            // refilled on every pass.
            var chooser = new ItemChooser<CollectibleFactory>(cf => collSettings[cf.Name].Probability,
                        null, null, factories.Count);

            // this while statement : HACK BE WARY!!

            do   
            {
                chooser.Items.Clear();

                foreach (var currentFactory in factories)
                {
                    int evilness = collSettings[currentFactory.Name].Evilness;
                    bool doNotRandomlyGenerate = collSettings[currentFactory.Name].DoNotRandomlyGenerate;

                    if (doNotRandomlyGenerate)
                        continue; // Skip collectible

                    // Positive evilness must fit availableEvilness, and negative evilness must fit
                    // availableGoodness by its magnitude. Evilness of exactly zero matches neither
                    // branch, so such a factory is never a candidate.
                    if (evilness > 0 && evilness <= availableEvilness ||
                        evilness < 0 && -evilness <= availableGoodness)
                        chooser.Items.Add(currentFactory);
                }

                if (chooser.Items.Count == 0)
                    break;

                // Called after Items is refilled and before RandomItem draws from it.
                chooser.ItemsChanged(); // Call this if you really should (Q&D style!)

                var loc = freeLocations[locationIndex++];
                loc.Occupy();

                var currentCollectible = chooser.RandomItem(Generator.Random);

                var point = CollectibleLocation(loc, Generator.Random);

                var collectible = currentCollectible.AddInLevel(
                    point,    // the result of the collectible location function should be a Vector 2
                    bm);

                collectibles.Add(collectible);

                // Example: with availableEvilness 5 and availableGoodness 4, evilness 3 leaves
                // evilness 2, and evilness -3 leaves goodness 1.
                int newEvilness = collSettings[currentCollectible.Name].Evilness;
                
                if (newEvilness > 0)
                    availableEvilness -= newEvilness;
                else
                    availableGoodness += newEvilness;

                addedCollectibles.Add(currentCollectible.Name);

            }
            while (locationIndex < freeLocations.Count);
        }

        /// <summary>
        /// The factor along DirectionAndLength falls in [heightProj, 1 - heightProj), leaving a
        /// 30-unit projected margin at each end. For example, heightProj 0.1 gives a factor from
        /// 0.1 up to 0.9. Locations other than Mid are shifted 30 in X, toward negative X when
        /// IsInverse is set.
        /// </summary>
        public static Vector2 CollectibleLocation(LocationResult loc, System.Random rand)
        {
            var heightProj = loc.DirectionAndLength.RatioOfHeightProjectionToLength(30f);

            // X
            float xRand = (float)rand.NextDouble() * (1 - 2 * heightProj);
            
            var point = loc.VisualPosition + (heightProj + xRand) * loc.DirectionAndLength;

            if (loc.Location != ELocation.Mid)
                point.X += loc.IsInverse ?
                    -30f :
                    +30f ;
            return point;
        }

    }
}
