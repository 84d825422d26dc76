/*
 * Score retriever that adds paged survival-score queries per laboratory, with an optional page
 * index.
 */
using Chicken.Utils;

namespace Chicken.Score.SurvivalScores
{
    public interface ISurvivalScoresRetriever : IScoresRetriever, ICancelable
    {
        void GetSurvivalScoresAsync(ELaboratoryName lab, int pageSize);
        void GetSurvivalScoresAsync(ELaboratoryName lab, int pageSize, int pageIndex);
    }
}
