/*
 * Tutorial variant of the corn-gathering survival experiment that hides the lives viewer and
 * grants no life at checkpoints.
 */
using Chicken.Environment.ChunkConfigs;
using Chicken.HUD;

namespace Chicken.Experiments.Trial
{
	class TrialTutorial2 : SurviveAndGatherCorn
	{
		/// <summary>
		/// One shared config, returned on every read.
		/// </summary>
		readonly HudConfig _hudConfig = new HudConfig
		{
			IgnoreLivesViewer = true
		};

		public TrialTutorial2(IChunkConfigProducer iccp, int initialLives)
			: base(iccp, initialLives)
		{
		}

		public override bool GivesLifeAtCheckpoint
		{
			get { return false; }
		}

		public override HudConfig HudConfig
		{
			get
			{
				return _hudConfig;
			}
		}
	}
}
