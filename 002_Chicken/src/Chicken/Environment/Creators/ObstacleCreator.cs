/*
 * Places obstacles into a block module until the evilness budget runs out or no factory can place
 * one. Each pass keeps the factories whose evilness fits the remaining budget and orders them with
 * a probability-weighted shuffle. It tries them in that order until one returns an obstacle,
 * inserts that obstacle by priority and charges its evilness. A pass where every candidate returns
 * null ends the loop.
 */
using System;
using System.Collections.Generic;
using Chicken.Obstacles;
using Chicken.Obstacles.Data;
using Chicken.Obstacles.Factories;
using Chicken.Utils;
using Microsoft.Xna.Framework;

namespace Chicken.Environment.Creators
{
    public class ObstacleCreator : CreatorBase
    {
        public ObstacleCreator(Generator gen)
            : base(gen)
        {}

        public void CreateObstacles(BlockModule bm,List<ObstacleFactory> factories, IDictionary<EObstacle, ObstacleSettings> obstSettings, int maxEvilness)
        {
            var addedObstacles = new List<EObstacle>();

            // With no factories there is nothing to shuffle or try, so the method returns before
            // the loop.
            if (factories.Count == 0)
                return;

            var obstacles = bm.Obstacles;
            int availableEvilness = maxEvilness;

            var temp = new List<ObstacleFactory>(factories.Count);

            var shuffler = new WeightedShuffler<ObstacleFactory>(factories.Count, f => obstSettings[f.Name].Probability);

            while (true)  // This while statement : HACK 
            {
                // The candidates are rebuilt on each pass because the budget shrinks after every
                // placement.
                temp.Clear();

                foreach (var currentFactory in factories)
                    if(obstSettings[currentFactory.Name].Evilness <= availableEvilness)
                        temp.Add(currentFactory);

                if (temp.Count == 0)
                    break;

                shuffler.InPlaceShuffle(temp, Generator.Random);

                InLevelObstacle obstacle = null;

                foreach (var currentFactory in temp)
                {
                    // A null result means this factory could not place an obstacle, so the next
                    // shuffled factory is tried. The last argument is a fresh random value in [0,
                    // 1).
                    obstacle = currentFactory.AddInLevel(
                        Generator.ObstacleGrid,
                        Generator.Random,
                        bm, 
                        (float)this.Generator.Random.NextDouble());

                    if (obstacle != null)
                    {
                        InsertObstacle(obstacles, obstacle, obstSettings);
                        addedObstacles.Add(currentFactory.Name);
                        availableEvilness -= obstSettings[currentFactory.Name].Evilness;
                        break;
                    }
                }

                // A factory with zero evilness stays a candidate forever, so the loop then ends
                // only when no candidate can place anything.
                if(obstacle == null)
                    break;
            }
        }

        /// <summary>
        /// Keeps the list in ascending Priority by inserting before the first obstacle with
        /// strictly higher priority, so equal priorities keep their arrival order. Example:
        /// priorities [1,2,2,5] plus a new 2 gives index 3 and the list [1,2,2,2,5]. An empty list
        /// inserts at index 0.
        /// </summary>
        void InsertObstacle(List<InLevelObstacle> obstacles, InLevelObstacle ilo, IDictionary<EObstacle, ObstacleSettings> obstSettings)
        {
            int elevation = obstSettings[ilo.Name].Priority;
            int i = obstacles.Count;

            // Find insert location
            for (int j = 0; j < obstacles.Count; j++)
            {
                var currentObstacle = obstacles[j];
                int currentElevation = obstSettings[currentObstacle.Name].Priority;
                if (currentElevation > elevation)
                {
                    i = j;
                    break;
                }
            }

            obstacles.Insert(i, ilo);
        }   
    }
}
