/*
 * Builds obstacles that are another obstacle type wrapped in TappableInLevelObstacle, under a
 * separate EObstacle name. Effects, content loading, the unlock texture and the placement search
 * all come from the wrapped factory. AddInLevel creates the inner obstacle with the wrapped
 * factory's name, wraps it, and registers only the wrapper in the block module.
 */
using System;
using Chicken.Effects;
using Chicken.Environment;
using Chicken.Textures;
using Chicken.Obstacles.Allocators;
using Chicken.Obstacles.Factories;

namespace Chicken.Obstacles.Aquarium
{
	internal class TappableObstacleFactory : ObstacleFactory
	{
		private ObstacleFactory _obstFactory;
		private EObstacle _name;

		/// <summary>
		/// Obtains a new factory instance for the other obstacle name and wraps it.
		/// </summary>
		public TappableObstacleFactory(EObstacle name, EObstacle otherObstName)
			: this(name, ObstacleFactory.GetNewFactoryInstance(otherObstName))
		{ }

		public TappableObstacleFactory(EObstacle name, ObstacleFactory otherFactory)
			: base(otherFactory.UnlockTexName)
		{
			_name = name;
			_obstFactory = otherFactory;
		}

		public override EObstacle Name
		{
			get
			{
				return _name;
			}
		}

		public override EEffect[] Effects
		{
			get 
            { 
                return _obstFactory.Effects; 
            }
		}

		public override void LoadContent(ISpriteSheet spriteSheet)
		{
			base.LoadContent(spriteSheet);
			_obstFactory.LoadContent(spriteSheet);
		}

		public override Obstacles.InLevelObstacle AddInLevel(ObstacleGrid grid, Random rand, BlockModule bm, float initialPhase)
		{
			// The inner obstacle carries the wrapped factory and name, while the wrapper carries
			// this factory and name.
			InLevelObstacle wrappedObst = ObstacleFactory.CreateInLevelObstacle(_obstFactory.Name);
            wrappedObst.Factory = _obstFactory;
            wrappedObst.Name = _obstFactory.Name;

			InLevelObstacle finalObst = new TappableInLevelObstacle(wrappedObst);
            finalObst.Factory = this;
            finalObst.Name = Name;

			ObstaclePlacement placement = FindObstaclePlacement(grid, rand);
			// With no placement, null is returned and nothing is allocated; the two obstacles made
			// above are just dropped.
			if (placement == null)
			{
				return null;
			}

			placement.Allocate();

			return ObstacleFactory.AddObstacleToBlockModule(bm, initialPhase, finalObst, placement);
		}

		public override ObstaclePlacement FindObstaclePlacement(ObstacleGrid grid, Random rand)
		{
			return _obstFactory.FindObstaclePlacement(grid, rand);
		}
	}
}
