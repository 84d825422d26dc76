/*
 * Identifiers for the game's screens, covering menus, leaderboards, gameplay, loading, and
 * per-mode paused and failed screens.
 */
namespace Chicken.Screens.Base
{
    public enum EScreen
    {
        /// <summary>
        /// Values count up from zero in declaration order, so reordering members changes their
        /// numbers.
        /// </summary>
        ChangeSkin = 0,
        Upsell,
        HowToPlay,
        Laboratories,
        TrialOverlay,
        Cotw,
        HelpAndOptions,
        Extras,
        Leaderboards,
        Overlay,
        Campaign,
        Credits,
        ExperimentCompleted,
        GameplayLoading,
        LogoLoading,
        MainMenu,
        Loading,
        ExperimentFailed,
        ExperimentPaused,
        EndlessFailed,
        EndlessPaused,
        Achievements,
        CotWPaused,
        CotWFailed,
        Ringtones,
        Seed,
        Gameplay,
    }
}
