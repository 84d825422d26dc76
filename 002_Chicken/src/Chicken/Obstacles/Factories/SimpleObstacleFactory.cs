/*
 * Describes an obstacle kind from its ObstacleData and places it through StaticSimpleAllocator
 * using that data. The full constructor fills in omitted arguments: effects and clips default to
 * NoEffects and NoClips, the name is parsed from data.Name, and the in-level name falls back to
 * that name.
 */
using System;
using Chicken.Environment;
using Chicken.Obstacles.Allocators;
using Chicken.Obstacles.Data;

namespace Chicken.Obstacles.Factories
{
	class SimpleObstacleFactory : ObstacleFactory
	{
		public ObstacleData ObstacleData { get; protected set; }
		EObstacle _name, _iloName;
		EEffect[] _effects;
		string[] _animationClips;

		public override EEffect[] Effects { get { return _effects; } }
		public override EObstacle Name { get { return _name; } }
		public override EObstacle InLevelObstacleName { get { return _iloName; } }
		public override string[] AnimationClips { get { return _animationClips; } }

		public SimpleObstacleFactory(ObstacleData data, string unlockTexName,
			EEffect[] effects = null, string[] animationClips = null, EObstacle? name = null, EObstacle? iloName = null) : base(unlockTexName)
		{
			ObstacleData = data;
			_effects = effects ?? NoEffects;
			_animationClips = animationClips ?? NoClips;
			// Enum.Parse is case-sensitive here, so data.Name must match an EObstacle member
			// exactly. A name that differs only in letter case throws instead of matching.
			_name = name ?? (EObstacle)Enum.Parse(typeof(EObstacle), data.Name, false);
			// The in-level name differs from Name only when iloName is passed explicitly.
			_iloName = iloName ?? _name;
		}

		public SimpleObstacleFactory(ObstacleData data, string unlockTexName, params string[] animationClips)
			: this(data, unlockTexName, NoEffects, animationClips) { }

		public SimpleObstacleFactory(ObstacleData data, string unlockTexName, params EEffect[] effects)
			: this(data, unlockTexName, effects, NoClips) { }

		public SimpleObstacleFactory(ObstacleData data, string unlockTexName)
			: this(data, unlockTexName, NoEffects, NoClips) { }

		public override ObstaclePlacement FindObstaclePlacement(ObstacleGrid grid, Random rand)
		{
			// Go ahead and try to find a place in the grid
			return StaticSimpleAllocator.GrabSpace(ObstacleData, grid, rand);
		}
	}
}
