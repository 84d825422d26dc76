/*
 * Flips the switch of each switch-based obstacle on screen, as an instant pickup effect with no
 * duration.
 */
using System;
using System.Linq;
using Chicken.Collectibles;
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Obstacles.Physics;
using Chicken.Screens.Gameplay;

namespace Chicken.Effects.Physics
{
	internal class PowerSwitchToggleEffect : CollectibleEffect
	{
		#region Properties

		public override EEffect Name
		{
			get { return EEffect.PowerSwitchToggle; }
		}

		public override TimeSpan Duration
		{
			get { return TimeSpan.Zero; }
		}

		public override bool IsInstant
		{
			get { return true; }
		}

		#endregion

		#region Public Methods and Operators

		public override void ApplyInstantEffect()
		{
			base.ApplyInstantEffect();

			GameplayScreen gs = GameComponents.Instance.GameplayScreen;
			EnvironmentLevel envLevel = gs.EnvironmentLevel;

			foreach (LevelChunk levelChunk in envLevel.LevelChunks)
			{
				foreach (BlockModule blockModule in levelChunk.Modules)
				{
					foreach (SwitchBasedInLevelObstacle switchBasedInLevelObstacle in blockModule.Obstacles.OfType<SwitchBasedInLevelObstacle>())
					{
						// With margin 0, only obstacles whose first world position is in the
						// visible area are toggled; a second activation flips such a switch again.
						if (switchBasedInLevelObstacle.FirstAresWorldPosition.WorldToVisual().IsOnScreen(gs.Camera, 0))
						{
							switchBasedInLevelObstacle.ToggleSwitch();
						}
					}
				}
			}
		}

		#endregion
	}
}
