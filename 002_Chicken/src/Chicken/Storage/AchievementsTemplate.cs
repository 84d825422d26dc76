/*
 * Stores lifetime achievement counters and turns them, or the campaign's medals, into a progress
 * fraction per achievement key. AchievementProgress maps each key either to a counter divided by a
 * fixed goal or to a medal ratio. The medal ratios are computed from the campaign's first five
 * laboratories and the user template. Results are not clamped, so counters past their goal give
 * values above 1.
 */
using System.Collections.Generic;
using System.Linq;
using Chicken.Achievements;
using Chicken.Experiments;

namespace Chicken.Storage
{
    public class AchievementsTemplate
    {
        public AchievementsTemplate()
        {
            LifetimeTotalCorn = 0;
            LifetimeEliminatedObstacles = 0;
            LifetimeSlicedPandas = 0;
            DelayedEffectsUsed = new List<EEffect>();
        }

        public int LifetimeTotalCorn;
        public int LifetimeEliminatedObstacles;
        public int LifetimeSlicedPandas;
        public List<EEffect> DelayedEffectsUsed;

        /// <summary>
        /// Returns null for any key not listed, which keeps unknown keys apart from zero progress.
        /// </summary>
        public float? AchievementProgress(string key)
        {
            GameComponents components = GameComponents.Instance;
            Campaign campaign = components.Campaign;

            switch (key)
            {
                case "tutorialComplete":
                    // Lab keys map to fixed indices 0 to 4 in the campaign's laboratory list.
                    return LabProgress(campaign.Laboratories[0]);
                case "butcheryComplete":
                    return LabProgress(campaign.Laboratories[1]);
                case "cemeteryComplete":
                    return LabProgress(campaign.Laboratories[2]);
                case "militaryComplete":
                    return LabProgress(campaign.Laboratories[3]);
                case "physicsComplete":
                    return LabProgress(campaign.Laboratories[4]);
                case "millionCorn":
                    // 25,000 corn gives 0.5, and 100,000 gives 2.
                    return LifetimeTotalCorn / 50000f;
                case "breakStuff":
                    return LifetimeEliminatedObstacles / 1000f;
                case "chickenscantfly":
                    return AllGoldProgress();
                case "usedDelayed":
                    // Five recorded entries give 1.
                    return DelayedEffectsUsed.Count / 5f;
                default:
                    return null;
            }
        }

        private float? AllGoldProgress()
        {
            int totalCount = 0;
            int goldMedalsCount = 0;

            Campaign campaign = GameComponents.Instance.Campaign;
            UserTemplate template = GameComponents.Instance.UserTemplate;

            // Sums over the same five laboratories used by the lab keys, so the result is a
            // campaign-wide ratio rather than a per-lab average.
            for (int labNr = 0; labNr < 5; labNr++)
            {
                Laboratory lab = campaign.Laboratories[labNr];

                totalCount += ExperimentsCount(lab);
                EExperiment? hopelessExperiment = AchievementsTracker.HopelessForLaboratory(lab.Id);
                goldMedalsCount += AchievementsTracker.AllMedalsInLab(lab, hopelessExperiment, template).Count(medal => medal == EMedalType.Gold);
            }

            // Example: 12 gold medals over 40 experiments gives 0.3; with no experiments counted,
            // float division of 0 by 0 yields NaN instead of throwing.
            return (float)goldMedalsCount / (float)totalCount;
        }

        private static int ExperimentsCount(Laboratory lab)
        {
            // Counts only the factories without hopeless experiments; this count is the
            // denominator for both medal ratios.
            return lab.ExperimentFactoriesWithoutHopeless.Count;
        }

        private static float? LabProgress(Laboratory lab)
        {
            UserTemplate template = GameComponents.Instance.UserTemplate;
            int count = ExperimentsCount(lab);
            int currCount = AchievementsTracker.AllMedalsInLab(lab, AchievementsTracker.HopelessForLaboratory(lab.Id), template).Count(medal => medal != EMedalType.None);
            // Any medal counts here, while AllGoldProgress counts only gold: 6 medals of any kind
            // over 8 experiments gives 0.75.
            return (float)currCount / (float)count;
        }
    }
}
