namespace Chicken.Score.SurvivalScores
{
    /// <summary>
    /// Represents a survival scores.
    /// </summary>
    public class SurvivalScore : Score, ISurvivalScore
    {
        /// <summary>
        /// Both properties are virtual, so derived types may override them.
        /// </summary>
        public virtual int Checkpoints { get; set; }

        public virtual int Seconds { get; set; }
    }
}
