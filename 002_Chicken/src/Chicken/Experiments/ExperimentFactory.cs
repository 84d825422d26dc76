/*
 * Base for the factories that create experiments. It keeps the experiment name, laboratory,
 * runtime data and flags given to its constructor, and it loads the descriptions for that name.
 * The experiment counts as locked while the user template has no entry for the name. Subclasses
 * build experiments in CreateExperiment and may save or restore state through OnDeactivated and
 * OnActivated.
 */
using Chicken.Collectibles;
using Chicken.Experiments.Constants;

namespace Chicken.Experiments
{
    public abstract class ExperimentFactory
    {
        public EExperiment Name { get; protected set; }

        public ExperimentDescriptions Descriptions { get; protected set; }

        public Laboratory Laboratory { get; protected set; }

        public LaboratoryRuntimeData LaboratoryRuntimeData { get; protected set; }

        public bool IsAvailableInTrialMode { get; protected set; }

        public bool IsReallyEndless { get; protected set; }

        public bool IsLocked
        {
            get
            {
                var components = GameComponents.Instance;
                var userTemplate = components.UserTemplate;

                return !userTemplate.Experiments.ContainsKey(Name);
            }
        }

        public ExperimentFactory(Laboratory lab, LaboratoryRuntimeData labRuntime, 
            EExperiment experiment, bool isAvailableInTrialMode = false, bool isReallyEndless = false)
        {
            Laboratory = lab;
            LaboratoryRuntimeData = labRuntime;
            Name = experiment;
            IsAvailableInTrialMode = isAvailableInTrialMode;
            IsReallyEndless = isReallyEndless;

            // This runs after Name is set because the lookup is keyed by it; subclasses may
            // overwrite Descriptions afterwards.
            GetExperimentDescriptions();
        }

        private void GetExperimentDescriptions()
        {
            Descriptions = CampaignConstants.GetDescription(Name);
        }

        public abstract Experiment CreateExperiment();

        public virtual void OnDeactivated() { }

        public virtual void OnActivated() { }
    }
}
