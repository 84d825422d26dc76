/*
 * A corn-gathering survival experiment with a stripped-down HUD. The chunk count, chunk progress,
 * effects and multiplier viewers are hidden, and an arrow hint dialog uses the ExplainHudLives
 * text.
 */
using Chicken.Collectibles;
using Chicken.Environment.ChunkConfigs;
using Chicken.HUD;
using Chicken.HUD.TimeSlowingDialogs;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments.Hatchery
{
    internal class CanChickenSurviveObstacles : SurviveAndGatherCorn
    {
        /// <summary>
        /// This is built once per instance, so every read of HudConfig returns the same object and
        /// the same dialog factory.
        /// </summary>
        private readonly HudConfig _hudConfig = new HudConfig
                {
                    IgnoreChunkCountViewer = true,
                    IgnoreChunkProgressViewer = true,
                    IgnoreEffectsViewer = true,
                    IgnoreMultiplierViewer = true,
                    TimeSlowingDialogFactory = new ArrowHintDialogFactory(new ArrowHintDialogConfig(
                        new Vector2(400, 140), new Vector2(480, 0), new Vector2(200, 130), 
                        "ExplainHudLives", 190, EFont.SFCartoonist24, TextAlign.Left))
                };

        public override HudConfig HudConfig
        {
            get { return _hudConfig; }
        }

        public CanChickenSurviveObstacles(IChunkConfigProducer iccp) : base(iccp, 3) { }
    }
}
