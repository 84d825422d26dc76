/*
 * Two groups of tests over data the game reads at run time. StringsTests looks up the game's texts
 * by keys composed from laboratory and experiment names, checks that a composed key without text
 * gives null, and shows a real message box to read its texts. ChallengeOfTheWeekConfigTests
 * fetches the weekly challenge from a local ServicesListener, builds a ChallengeOfTheWeek from it
 * as the game does, checks the settings its config XML fills in, and saves it and loads it back
 * through the game's state store.
 */
using System;
using System.Linq;
using Chicken;
using Chicken.COTW;
using Chicken.Environment;
using Chicken.Experiments;
using Chicken.Experiments.Constants;
using Chicken.Storage;
using Chicken.UserControls;
using GameServer;
using WeeklyChallenge;
using WP7ServiceFramework.DataTypes;
using Xunit;

namespace Tests
{
    // The game's strings (Chicken.Strings over the embedded Strings.resx) as the game looks them up.
    [Collection("Game")]
    public class StringsTests : IClassFixture<GameSetup>
    {
        [Fact]
        public void KeysComposedFromExperimentAndLaboratoryNamesResolveToTheirTexts()
        {
            var campaign = new Campaign();
            foreach (Laboratory lab in campaign.Laboratories.Concat(new[] { campaign.TrialLaboratory }))
            {
                // Each laboratory, trial included, must resolve a name, and each of its factories
                // a title and a bronze requirement.
                Assert.NotNull(lab.LaboratoryName);
                Assert.All(lab.ExperimentFactories, f => Assert.NotNull(f.Descriptions.Title));
                Assert.All(lab.ExperimentFactories, f => Assert.NotNull(f.Descriptions.BronzeRequirement));
            }

            Assert.Equal("Hatchery", campaign.LabByName(ELaboratoryName.Hatchery).LaboratoryName);
            ExperimentDescriptions tokens = campaign.FactoryByName(EExperiment.AquariumCollectTokens).Descriptions;
            Assert.Equal("Aquarium tokens", tokens.Title);
            // The bronze requirement text embeds the factory's own BronzeScore, so a change to
            // either must keep this sentence.
            Assert.Equal("Collect " + tokens.BronzeScore + " tokens", tokens.BronzeRequirement);
        }

        [Fact]
        public void AComposedKeyWithoutTextGivesNull()
        {
            // the helpers that compose keys give no fallback: the screens print their own "Forgot to add ..." text;
            // only a message box given resource ids shows one that names no text as it is (below)
            ExperimentDescriptions none = CampaignConstants.GetDescription(EExperiment.None);

            // Nothing is found for EExperiment.None, and the helper hands back null rather than
            // the key or an empty string.
            Assert.Null(none.Title);
            Assert.Null(none.BronzeRequirement);
        }

        [Fact]
        public void AMessageBoxGivenTextsAsResourceIdsShowsThemAsTheyAre()
        {
            GameComponents gc = GameComponents.Instance;
            new UserTemplate().ShowEndlessUnlockedMessageBox();
            // Runs the work queued on the dispatcher, so the message box is on the screen stack
            // before it is looked for.
            System.Windows.Deployment.Current.Dispatcher.Pump();

            // The box is taken to be the topmost screen, the last one pushed.
            var box = gc.ScreenManager.GetScreens().Last();
            try
            {
                Assert.Equal(new[] { Strings.SurvivalModeUnlockedTitle, Strings.SurvivalModeUnlockedDescription },
                             box.Controls.OfType<TextBlock>().Select(t => t.Text));
            }
            finally
            {
                // Removed even when the assertion fails, so later tests in the collection start
                // from the same screen stack.
                gc.ScreenManager.RemoveScreen(box);
            }
        }
    }

    // The challenge of the week the GameServer stand-in sends, read by the game's own reader the way CotwScreen does.
    [Collection("Game")]
    public class ChallengeOfTheWeekConfigTests : IClassFixture<GameSetup>, IDisposable
    {
        /// <summary>
        /// Each test gets its own listener, since xUnit builds a new instance of the class per
        /// test.
        /// </summary>
        private readonly int _port = ServicesTests.FreePort();
        private readonly ServicesListener _server;

        public ChallengeOfTheWeekConfigTests()
        {
            _server = new ServicesListener(_port);
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
        }

        private ChallengeOfTheWeek GetChallengeOfTheWeek()
        {
            // A new random user id for each fetch.
            var retriever = new WeeklyChallengeRetriever(new Uri("http://127.0.0.1:" + _port + "/WeeklyChallenge"), new ChickenGuid { Guid = Guid.NewGuid() });
            WeeklyChallengeRetrievedEventArgs e = ServicesTests.Wait<WeeklyChallengeRetrievedEventArgs>(h => retriever.WeeklyChallengeRetrieved += h, retriever.GetWeeklyChallengeAsync);
            Assert.Null(e.Error);

            WP7ServiceFramework.DataTypes.WeeklyChallenge sent = e.WeeklyChallenge;
            // Copies the fields of the service's WeeklyChallenge and parses its ConfigXml with the
            // game's reader; every other test in this class goes through here.
            return new ChallengeOfTheWeek
            {
                Title = sent.Title,
                ChallengeId = sent.ChallengeId,
                LaboratoryId = sent.LaboratoryId,
                Seed = sent.Seed,
                StartTime = sent.StartTime,
                RemainingTime = sent.RemainingTime,
                ChallengeDaysDuration = sent.ChallengeDaysDuration,
                ChallengeConfig = ChallengeOfTheWeekConfig.FromXml(sent.ConfigXml)
            };
        }

        [Fact]
        public void TheSentConfigFillsTheExperimentsSettingsDictionaries()
        {
            ExperimentConstants constants = GetChallengeOfTheWeek().ChallengeConfig.ExperimentConstants;

            Assert.True(constants.IsInfinite);
            Assert.Equal(new[] { 12, 15 }, constants.Chunks.Select(c => c.GridYHeight));
            // The dictionaries keep the order of the config: collectibles in the order CornMagnet,
            // SpeedUp, SpeedDown.
            Assert.Equal(new[] { ECollectible.CornMagnet, ECollectible.SpeedUp, ECollectible.SpeedDown }, constants.CollectiblesSettings.Keys);
            // Each setting's Name matches the enum key it is stored under.
            Assert.All(constants.CollectiblesSettings, p => Assert.Equal(p.Key, p.Value.Name));
            Assert.Equal(new[] { 100f, 150f, 150f }, constants.CollectiblesSettings.Values.Select(s => s.Probability));
            // The config sets no modules, so that dictionary is empty rather than null.
            Assert.Empty(constants.ModulesSettings);
            Assert.Equal(new[] { EObstacle.CowMeat, EObstacle.SpinningMeatChopper }, constants.ObstaclesSettings.Keys);
            Assert.All(constants.ObstaclesSettings, p => Assert.Equal(p.Key, p.Value.Name));
            Assert.Equal(new[] { 70f, 200f }, constants.ObstaclesSettings.Values.Select(s => s.Probability));
        }

        [Fact]
        public void AChallengeInPlaySurvivesTombstoningWithItsSettings()
        {
            GameComponents gc = GameComponents.Instance;
            // A new campaign, so the CotW factory read below holds only what this test restores
            // into it.
            gc.Campaign = new Campaign();
            ChallengeOfTheWeek cotw = GetChallengeOfTheWeek();

            // GameplayScreen deactivating: its factory stores the challenge, the game's state store saves it (as
            // GameComponents.OnDeactivated does, without the score queues it also persists); the next start reads
            // it back and the campaign's CotW factory takes it
            new CotWFactory(cotw).OnDeactivated();
            new StateStore().Save(gc.TombstonedState);
            try
            {
                // Emptied so that what the factory reads next can only come from disk.
                gc.TombstonedState.Clear();
                gc.LoadStateFromDisk();
                var factory = (CotWFactory)gc.Campaign.FactoryByName(EExperiment.CotW);
                // Reads the stored challenge back into the factory, as the next start would.
                factory.OnActivated();

                ExperimentConstants sent = cotw.ChallengeConfig.ExperimentConstants;
                ExperimentConstants restored = factory.CotW.ChallengeConfig.ExperimentConstants;
                // The restored settings must equal the sent ones key by key, in both dictionaries.
                Assert.Equal(sent.CollectiblesSettings, restored.CollectiblesSettings);
                Assert.Equal(sent.ObstaclesSettings, restored.ObstaclesSettings);
                Assert.Empty(restored.ModulesSettings);
                // The restored factory is tied to the Butchery laboratory of the new campaign, not
                // to an object from before the save.
                Assert.Same(gc.Campaign.LabByName(ELaboratoryName.Butchery), factory.Laboratory);
            }
            finally
            {
                // The saved state is deleted even on failure, so no later test or start finds a
                // run to resume.
                gc.DeleteStateFromDisk();
            }
        }
    }
}
