/*
 * Builds the weekly challenge experiment from an IChallengeOfTheWeek description. Assigning CotW
 * derives everything else: the laboratory and its runtime data from the challenge's laboratory id,
 * a seed, and the chunk config producer given to each CotW experiment. The challenge object itself
 * is stored on deactivation and restored on activation. Restoring goes through the same setter, so
 * all derived state is rebuilt.
 */
using System;
using System.Linq;
using Chicken.Environment.ChunkConfigs;
using Chicken.Extensions;
using Chicken.Seeds;
using Chicken.COTW;
using Chicken.Effects;
using Chicken.Experiments.Constants;
using Chicken.Experiments.Challenge;
using Chicken.Experiments.Hatchery;

namespace Chicken.Experiments
{
    public class CotWFactory : ExperimentFactory
    {
        private IChunkConfigProducer _iccp;

        public Seed Seed { get; protected set; }
        private IChallengeOfTheWeek _cotw;
        public IChallengeOfTheWeek CotW
        {
            get { return _cotw; }
            set
            {
                _cotw = value;

                // The numeric laboratory id is converted to ELaboratoryName; Laboratory ends up
                // null when no campaign laboratory has that id.
                var labName = (ELaboratoryName)Enum.ToObject(typeof(ELaboratoryName), _cotw.LaboratoryId);

                var campaign = GameComponents.Instance.Campaign;
                Laboratory = campaign.Laboratories.FirstOrDefault(l => l.Id == labName);
                LaboratoryRuntimeData = campaign.LabRuntimeDataByName(labName);

                // A challenge with no seed gets a new random seed on every assignment, including
                // the restore in OnActivated.
                var seedNb = _cotw.Seed != null ? (int)_cotw.Seed : RandomHelper.NextInt(0, 100000);
                Seed = new Seed { ExperimentName = EExperiment.CotW, SeedNb = seedNb };

                // Explicit experiment constants take precedence; the fixed-params settings are
                // used only when the constants are null.
                _iccp = _cotw.ChallengeConfig.ExperimentConstants != null
                    ? new SimpleChunkConfigProducer(_cotw.ChallengeConfig.ExperimentConstants)
                    : new FixedParamsChunkConfigProducer(_cotw.ChallengeConfig.FixedParamsICCPSettings);
            }
        }

        public CotWFactory(IChallengeOfTheWeek cotw) : base(null, null, EExperiment.CotW, false, true)
        {
            CotW = cotw;
        }

        /// <summary>
        /// This constructor leaves CotW unset, so CreateExperiment has no challenge or producer to
        /// pass until CotW is assigned or restored.
        /// </summary>
        public CotWFactory() : base(null, null, EExperiment.CotW, false, true) { }

        public override Experiment CreateExperiment()
        {
            var exp = new CotW(_cotw, _iccp)
            {
                Name = Name,
                Laboratory = Laboratory,
                LaboratoryRuntimeData = LaboratoryRuntimeData
            };

            return exp;
        }

        public override void OnActivated()
        {
            if (this.HasTombstonedData(""))
            {
                CotW = this.GetTombstoned<IChallengeOfTheWeek>("", true);
            }
        }

        public override void OnDeactivated()
        {
            this.StoreForTombstoning(_cotw);
        }
    }
}
