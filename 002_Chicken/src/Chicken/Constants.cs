namespace Chicken
{
    /// <summary>
    /// Screen layout constants of the menu screens.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The width of the screen the text of the menus is laid out in.
        /// </summary>
        public const int ScreenWidth = GameComponents.SCREEN_WIDTH;
    }
}
