
/*
 * Submits a survival score with its laboratory, checkpoints and seconds.
 */
namespace Chicken.Score.SurvivalScores
{
    public interface ISurvivalScoreSubmitter : IScoreSubmitter
    {
        void SubmitSurvivalScore(ELaboratoryName labName, long score, int checkpoints, int seconds);
    }
}
