/*
 * A trial experiment with three lives and a HUD config with no properties set; everything else
 * comes from SurviveAndGatherCorn.
 */
using Chicken.Environment.ChunkConfigs;
using Chicken.HUD;

namespace Chicken.Experiments.Trial
{
	class TrialTutorial3 : SurviveAndGatherCorn
	{
		readonly HudConfig _hudConfig = new HudConfig
		{
		};

		public TrialTutorial3(IChunkConfigProducer iccp)
			: base(iccp, 3)
		{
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
