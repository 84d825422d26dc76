/*
 * Holds the text and medal targets shown for one experiment. The title and bronze requirement are
 * looked up in the localized resources by experiment name, while the scores and clips are stored
 * as given.
 */
using Jalnonor.Games.Motions.DataTypes;

namespace Chicken.Experiments
{
    public class ExperimentDescriptions
    {
        public string Title;
        public string BronzeRequirement;
        public int BronzeScore;
        public int SilverScore;
        public int GoldScore;
        public ClipDescription HintsClip;
        public ClipDescription GoalClip;
        
        public ExperimentDescriptions() { }

        public ExperimentDescriptions(EExperiment experiment, int bronzeScoreTarget, int silverScoreTarget, int goldScoreTarget, ClipDescription hintsClip, ClipDescription goalClip)
        {
            BronzeScore = bronzeScoreTarget;
            SilverScore = silverScoreTarget;
            GoldScore = goldScoreTarget;

            string experimentName = experiment.ToString();

            // The resource key is the enum's name followed by a suffix such as Title; a key
            // missing from the resources yields null.
            Title = Strings.ResourceManager.GetString(experimentName + "Title", Strings.Culture);
            BronzeRequirement = RequirementText(Strings.ResourceManager.GetString(experimentName + "BronzeRequirement", Strings.Culture), bronzeScoreTarget);
            
            HintsClip = hintsClip;
            GoalClip = goalClip;
        }

        private string RequirementText(string rawLocalizedText, int bronzeScoreTarget)
        {
            if (rawLocalizedText == null)
            {
                return null;
            }
            // Every %% in the text becomes the bronze target, so "Reach %% points" with 500 gives
            // "Reach 500 points".
            return rawLocalizedText.Replace("%%", bronzeScoreTarget.ToString());
        }
    }
}
