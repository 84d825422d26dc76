/*
 * A trial experiment that starts with three lives, the value passed to its base. Its HUD config
 * supplies an arrow hint dialog. Each time the experiment data is initialised, it queues five Nuke
 * and five Bunker effects in the delayed effect manager.
 */
using Chicken.Environment.ChunkConfigs;
using Chicken.HUD;
using Chicken.HUD.TimeSlowingDialogs;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments.Trial
{
	class MilitaryDestructionDemo : SurviveAndGatherCorn
	{
		private const int InitialNukeCollectibleCount = 5;
		private const int InitialBunkerCollectibleCount = 5;
		private readonly GameComponents _components = GameComponents.Instance;

		private readonly HudConfig _hudConfig = new HudConfig
		{
			TimeSlowingDialogFactory = new ArrowHintDialogFactory(new ArrowHintDialogConfig(new Vector2(310, 245), new Vector2(480, 245), new Vector2(290, 220), "TrialDemo2Hint1", 240, EFont.CartonSix54, TextAlign.Right))
		};

		public override HudConfig HudConfig
		{
			get
			{
				return _hudConfig;
			}
		}

		public MilitaryDestructionDemo(IChunkConfigProducer iccp)
			: base(iccp, 3)
		{
		}

		public override void InitializeExperimentData()
		{
			base.InitializeExperimentData();

			var gameplayScreen = _components.GameplayScreen;

			// Resetting first keeps exactly five of each queued when initialisation runs again,
			// instead of adding to the leftovers.
			gameplayScreen.DelayedEffectManager.Reset();
			for(int i = 0; i < InitialNukeCollectibleCount; i++)
			{
				gameplayScreen.DelayedEffectManager.Add(gameplayScreen.EffectsContainer[EEffect.Nuke]);
			}
			for(int i = 0; i < InitialBunkerCollectibleCount; i++)
			{
				gameplayScreen.DelayedEffectManager.Add(gameplayScreen.EffectsContainer[EEffect.Bunker]);
			}
		}
	}
}
