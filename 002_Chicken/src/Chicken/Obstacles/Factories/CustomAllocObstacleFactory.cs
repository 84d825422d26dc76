/*
 * Describes an obstacle kind whose placement is handed to a supplied IAllocator. The constructor
 * chain fills in NoEffects and NoClips when none are given. FindObstaclePlacement passes the grid
 * and random source straight to the allocator, and Reset clears the allocator after the base
 * reset.
 */
using System;
using Chicken.Environment;
using Chicken.Obstacles.Allocators;

namespace Chicken.Obstacles.Factories
{
	class CustomAllocObstacleFactory : ObstacleFactory
	{
		EObstacle _name;
		IAllocator _alloc;
		EEffect[] _effects;
		string[] _animationClips;

		public override EObstacle Name { get { return _name; } }
		public override EEffect[] Effects { get { return _effects; } }
		public override string[] AnimationClips { get { return _animationClips; } }

		public CustomAllocObstacleFactory(IAllocator alloc, EObstacle name, string unlockTexName)
			: this(alloc, name, unlockTexName, NoEffects) { }

		public CustomAllocObstacleFactory(IAllocator alloc, EObstacle name, string unlockTexName, params EEffect[] effects)
			: this(alloc, name, unlockTexName, effects, NoClips) { }

		public CustomAllocObstacleFactory(IAllocator alloc, EObstacle name, string unlockTexName,
		                                  EEffect[] effects, string[] clips) : base(unlockTexName)
		{
			_effects = effects;
			_alloc = alloc;
			_name = name;
			_animationClips = clips;
		}

		public override void Reset()
		{
			base.Reset();
			// The allocator is reset together with the base factory, so whatever it tracks starts
			// over with it.
			_alloc.Reset();
		}

		public override ObstaclePlacement FindObstaclePlacement(ObstacleGrid grid, Random rand)
		{
			return _alloc.GrabSpace(grid, rand);
		}
	}
}
