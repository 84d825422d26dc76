/*
 * A corn-gathering survival experiment whose HUD hides the effects, multiplier and chunk count
 * viewers. It shows an arrow hint dialog with the ExplainHudPbar text instead.
 */
using Chicken.Environment.ChunkConfigs;
using Chicken.HUD;
using Chicken.HUD.TimeSlowingDialogs;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments.Hatchery
{
    internal class CanChickenBePatient : SurviveAndGatherCorn
    {
        public override HudConfig HudConfig
        {
            get
            {
                // A new configuration, with its own dialog factory, is built every time the
                // property is read.
                return new HudConfig
                {
                    IgnoreEffectsViewer = true,
                    IgnoreMultiplierViewer = true,
                    IgnoreChunkCountViewer = true,
                    TimeSlowingDialogFactory = new ArrowHintDialogFactory(new ArrowHintDialogConfig(
                new Vector2(70, 200), new Vector2(0, 200), new Vector2(75, 183), 
                    "ExplainHudPbar", 400, EFont.SFCartoonist24, TextAlign.Left))
                };
            }
        }

        public CanChickenBePatient(IChunkConfigProducer iccp) : base(iccp, 3) { }
    }
}
