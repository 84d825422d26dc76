#region Using Statements

using System.Collections.Generic;
using System.Linq;
using System.Text;

using Chicken.Environment.ChunkConfigs;
using Chicken.Extensions;
using Chicken.Storage;

using Jalnonor.Games.Common.Utils;
#endregion

namespace Chicken.Experiments
{
    public class Laboratory
    {
        #region Members (Public)

        public const int NrOfExperimentsToUnlockEndless = 3;
        #endregion

        #region Members (Private)
        bool _isAvailableInTrial;
        #endregion

        #region Constructor

        public Laboratory(ELaboratoryName name, bool isAvailableInTrial = false)
        {
            Id = name;
            _isAvailableInTrial = isAvailableInTrial;
        }

        #endregion

        #region Members

        /// <summary>
        /// All the experiments that this laboratory makes available
        /// </summary>
        public List<ExperimentFactory> ExperimentFactories;

        /// <summary>
        /// Returns exp. factories list without the endless one
        /// </summary>
        public List<ExperimentFactory> ExperimentFactoriesWithoutHopeless
        {
            get
            {
                // The trial lab returns the stored list itself, so changes by callers change
                // ExperimentFactories.
                if (Id == ELaboratoryName.Trial)
                    return ExperimentFactories;

                // Other labs get a new list on every call, so callers may change it freely.
                return ExperimentFactories.Without(GetEndlessExperimentFactory()).ToList();
            }
        }

        /// <summary>
        /// The ID of this lab
        /// </summary>
        public ELaboratoryName Id
        {
            get;
            protected set;
        }

        /// <summary>
        /// Returns the endless experiment factory
        /// </summary>
        /// <returns></returns>
        public ExperimentFactory GetEndlessExperimentFactory()
        {
            // Returns null when the lab has no endless experiment, and the first match if there
            // are several.
            var endless = ExperimentFactories.FirstOrDefault(x => IsEndless(x.Name));
            return endless;
        }

        /// <summary>
        /// Gets the name of the laboratory. Not the name of a specific experiment!
        /// </summary>
        public string LaboratoryName
        {
            get
            {
                // The resource key is the enum name plus "Title", so Id Trial looks up
                // "TrialTitle".
                return Strings.ResourceManager.GetString(Id + "Title", Strings.Culture); ;
            }
        }

        /// <summary>
        /// Whether this lab is unlocked or not.
        /// </summary>
        public bool Locked
        {
            get
            {
                GameComponents gc = GameComponents.Instance;

                // The trial check comes first. A lab not available in trial stays locked in trial
                // even if the user template lists it.
                if (gc.IsTrial && !_isAvailableInTrial)
                    return true;

                UserTemplate ut = gc.UserTemplate;

                //the user template contains a key for this lab, so it's unlocked
                if (ut.Laboratories.ContainsKey(Id))
                    return false;

                //otherwise, it's locked
                return true;
            }
        }

        /// <summary>
        /// Indicates whether the endless experiment is unlocked or not
        /// </summary>
        public bool IsEndlessUnlocked
        {
            get
            {
                GameComponents gc = GameComponents.Instance;
                UserTemplate ut = gc.UserTemplate;

                // ContainsKey is checked first so the indexer is never read for a lab the user
                // lacks.
                return (ut.Laboratories.ContainsKey(Id) && gc.UserTemplate.Laboratories[Id].IsEndlessUnlocked);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Whether this experiment is one of the endless experiments
        /// </summary>
        public static bool IsEndless(EExperiment name)
        {
            // Endless means exactly these six experiments. A Hopeless experiment missing here is
            // also missed by GetEndlessExperimentFactory and ExperimentFactoriesWithoutHopeless.
            return name == EExperiment.ButcheryHopeless ||
            name == EExperiment.CemeteryHopeless ||
            name == EExperiment.MilitaryHopeless ||
            name == EExperiment.PhysicsHopeless ||
            name == EExperiment.AquariumHopeless ||
            name == EExperiment.NinjaHopeless;
        }

        /// <summary>
        /// Whether this experiment is a time challenge experiment or not
        /// </summary>
        public static bool IsTimeChallenge(EExperiment name)
        {
            return name == EExperiment.AquariumTimeChallenge ||
                   name == EExperiment.BucheryTimeChallenge ||
                   name == EExperiment.CemeteryTimeChallenge ||
                   name == EExperiment.MilitaryTimeChallenge ||
                   name == EExperiment.PhysicsTimeChallenge;
        }

        /// <summary>
        /// Whether this experiment is the Greuceanu challenge experiment or not
        /// </summary>
        public static bool IsGreuceanuChallenge(EExperiment name)
        {
            return name == EExperiment.GreuceanuChallenge;
        }

        /// <summary>
        /// Whether this experiment is a survival challenge experiment or not
        /// </summary>
        public static bool IsSurvivalChallenge(EExperiment name)
        {
            return name == EExperiment.BucherySurvivalChallenge ||
                   name == EExperiment.CemeterySurvivalChallenge ||
                   name == EExperiment.MilitarySurvivalChallenge ||
                   name == EExperiment.PhysicsSurvivalChallenge ||
                   name == EExperiment.AquariumSurvivalChallenge;
        }

        /// <summary>
        /// Whether this experiment is a challenge experiment or not
        /// </summary>
        public static bool IsChallenge(EExperiment name)
        {
            // CotW, trial and endless experiments are not challenges under this test.
            return IsSurvivalChallenge(name) || IsGreuceanuChallenge(name) || IsTimeChallenge(name);
        }

        /// <summary>
        /// Whether this experiment is a COTW experiment
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsCotW(EExperiment name)
        {
            return name == EExperiment.CotW;
        }

        /// <summary>
        /// Whether this experiment is a trial tutorial experiment
        /// </summary>
        public static bool IsTrialTutorial(EExperiment name)
        {
            return name == EExperiment.TrialTutorial1;
        }

        public static bool IsTrialDemo(EExperiment name)
        {
            return name == EExperiment.Demo1 || name == EExperiment.Demo2;
        }

        /// <summary>
        /// Whether this experiment is a trial experiment
        /// </summary>
        public static bool IsTrialExperiment(EExperiment name)
        {
            // Trial experiments are the tutorial plus both demos.
            return IsTrialTutorial(name) || IsTrialDemo(name);
        }
        
        #endregion
    }
}
