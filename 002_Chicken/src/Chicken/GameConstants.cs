namespace Chicken
{
    /// <summary>
    /// The resolution the game is drawn at (the phone's portrait screen); the special effects project onto it.
    /// </summary>
    public static class GameConstants
    {
        /// <summary>
        /// These follow the screen size, so changing SCREEN_WIDTH or SCREEN_HEIGHT changes the
        /// virtual resolution as well.
        /// </summary>
        public const int VIRTUAL_RESOLUTION_X = GameComponents.SCREEN_WIDTH;
        public const int VIRTUAL_RESOLUTION_Y = GameComponents.SCREEN_HEIGHT;
    }
}
