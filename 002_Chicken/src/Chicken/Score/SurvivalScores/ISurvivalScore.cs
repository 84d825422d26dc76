
/*
 * A score that also records a checkpoint count and a seconds count.
 */
namespace Chicken.Score.SurvivalScores
{
    public interface ISurvivalScore : IScore
    {
        int Checkpoints { get; set; }
        int Seconds { get; set; }
    }
}
