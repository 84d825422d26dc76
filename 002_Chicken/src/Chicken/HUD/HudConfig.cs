/*
 * Holds per-HUD switches: the Ignore flags tell FallingHud which viewers to leave out, and the
 * factory supplies the time-slowing dialog that Reset re-arms.
 */
using Chicken.HUD.TimeSlowingDialogs;

namespace Chicken.HUD
{
    public class HudConfig
    {
        /// <summary>
        /// Shared instance left at default values, so every flag is false and the factory is null.
        /// </summary>
        public static HudConfig ShowAllConfig { get; private set; }
        
        public bool IgnoreScoreViewer;
        public bool IgnoreEffectsViewer;
        public bool IgnoreChunkProgressViewer;
        public bool IgnoreChunkCountViewer;
        
        public bool IgnoreLivesViewer;
        public bool IgnoreProgressIndicator;
        public bool IgnoreMultiplierViewer;
        public TimeSlowingDialogFactory TimeSlowingDialogFactory;

        static HudConfig()
        {
            ShowAllConfig = new HudConfig();
        }
    }
}
