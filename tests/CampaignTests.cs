/*
 * Checks the campaign that new Campaign() builds: seven laboratories in a fixed order plus a
 * separate trial laboratory, each holding experiment factories. Every factory must have a name
 * used by no other factory in any laboratory, must be found again through FactoryByName and must
 * point back to its laboratory. Each factory is then asked for an experiment, which must carry the
 * factory's name, laboratory and runtime data. The second test compares the factories playable in
 * trial mode with a fixed list and ties each laboratory's endless factory to its name.
 */
using System.Collections.Generic;
using System.Linq;
using Chicken;
using Chicken.Experiments;
using Xunit;

namespace Tests
{
    // The campaign as the game builds it (GameComponents.LoadContent: new Campaign()): its laboratories, the
    // factories that FuncExperimentFactory joins to ExperimentFactory, and the experiments they create.
    [Collection("Game")]
    public class CampaignTests : IClassFixture<GameSetup>
    {
        /// <summary>
        /// A fresh campaign for each test, since xUnit builds a new instance of the class for every
        /// test it runs.
        /// </summary>
        private readonly Campaign _campaign = new Campaign();

        /// <summary>
        /// Laboratories does not include the trial laboratory, so it is appended here to reach
        /// every factory.
        /// </summary>
        private IEnumerable<Laboratory> AllLaboratories()
        {
            return _campaign.Laboratories.Concat(new[] { _campaign.TrialLaboratory });
        }

        [Fact]
        public void EveryFactoryOfEveryLaboratoryCreatesItsExperimentUnderItsOwnName()
        {
            Assert.Equal(new[] { ELaboratoryName.Hatchery, ELaboratoryName.Butchery, ELaboratoryName.Cemetery, ELaboratoryName.Military,
                                 ELaboratoryName.Physics, ELaboratoryName.Aquarium, ELaboratoryName.Ninja },
                         _campaign.Laboratories.Select(l => l.Id));
            Assert.Equal(ELaboratoryName.Trial, _campaign.TrialLaboratory.Id);

            var names = new HashSet<EExperiment>();
            foreach (Laboratory lab in AllLaboratories())
            {
                Assert.NotEmpty(lab.ExperimentFactories);
                foreach (ExperimentFactory factory in lab.ExperimentFactories)
                {
                    // HashSet.Add returns false for a name already seen, so two factories sharing
                    // a name fail here, even when they sit in different laboratories.
                    Assert.True(names.Add(factory.Name), factory.Name + " twice");
                    // Lookup by name must return this very instance, not an equal copy.
                    Assert.Same(factory, _campaign.FactoryByName(factory.Name));
                    Assert.Same(lab, factory.Laboratory);

                    Experiment experiment = factory.CreateExperiment();

                    Assert.Equal(factory.Name, experiment.Name);
                    Assert.Same(lab, experiment.Laboratory);
                    Assert.Same(factory.LaboratoryRuntimeData, experiment.LaboratoryRuntimeData);
                }
            }
            // 97 distinct factory names across all eight laboratories, the trial laboratory
            // included.
            Assert.Equal(97, names.Count);
        }

        [Fact]
        public void TheTrialPlaysTheFactoriesUnlockedByDefaultAndEachLabsHopelessIsItsEndlessOne()
        {
            var inTrial = new[]
            {
                EExperiment.TrialTutorial1, EExperiment.TrialTutorial2, EExperiment.TrialTutorial3, EExperiment.Demo1, EExperiment.Demo2, EExperiment.Demo3,
                EExperiment.EatLotsOfCorn, EExperiment.CanChickenSurviveObstacles, EExperiment.CanChickenBePatient, EExperiment.InstantPowerups,
                EExperiment.UseExtraHelp, EExperiment.MultiplierTutorial, EExperiment.LongSurvival,
                EExperiment.ButcheryWarmUp, EExperiment.AvoidMovingObstacles, EExperiment.CanChickenFocus, EExperiment.Oktoberfest,
                EExperiment.SurviveBadCrop, EExperiment.Greuceanu, EExperiment.ButcheryHopeless
            };
            var factories = AllLaboratories().SelectMany(l => l.ExperimentFactories).ToList();

            // what ExperimentDetailedScreen lets a trial player start
            Assert.Equal(inTrial.OrderBy(n => n), factories.Where(f => f.IsAvailableInTrialMode).Select(f => f.Name).OrderBy(n => n));
            Assert.All(_campaign.TrialLaboratory.ExperimentFactoriesWithoutHopeless, f => Assert.True(f.IsAvailableInTrialMode, f.Name.ToString()));

            // IsReallyEndless must agree with the static name check for every factory, endless or
            // not.
            Assert.All(factories, f => Assert.Equal(Laboratory.IsEndless(f.Name), f.IsReallyEndless));
            // For each laboratory but Hatchery, the endless factory is named after the laboratory:
            // ELaboratoryName.Butchery gives "ButcheryHopeless".
            foreach (Laboratory lab in _campaign.Laboratories.Where(l => l.Id != ELaboratoryName.Hatchery))
            {
                ExperimentFactory endless = lab.GetEndlessExperimentFactory();
                Assert.Equal(lab.Id + "Hopeless", endless.Name.ToString());
                Assert.True(endless.IsReallyEndless);
                Assert.DoesNotContain(endless, lab.ExperimentFactoriesWithoutHopeless);
            }
        }
    }
}
