namespace Chicken
{
    /// <summary>
    /// A count of one or two, as a message box is shown with (LogoLoadingScreen gives it as the line counts).
    /// </summary>
    public enum NumberOfButtons
    {
        One = 1,
        Two = 2
    }
}
