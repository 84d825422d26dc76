namespace Chicken
{
    /// <summary>
    /// The resolution the game is drawn at (the phone's portrait screen); the special effects project onto it.
    /// </summary>
    public static class GameConstants
    {
        public const int VIRTUAL_RESOLUTION_X = 480;
        public const int VIRTUAL_RESOLUTION_Y = 800;
    }
}
