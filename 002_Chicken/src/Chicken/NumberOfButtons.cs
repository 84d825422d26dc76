namespace Chicken
{
    /// <summary>
    /// A count of one or two, by name; the value is the count.
    /// </summary>
    public enum NumberOfButtons
    {
        /// <summary>
        /// Explicit values, so casting to int gives the count.
        /// </summary>
        One = 1,
        Two = 2
    }
}
