/*
 * Creates experiments by calling a supplied delegate, then stamps each result with the factory's
 * name, laboratory and runtime data.
 */
using System;
using Chicken.Collectibles;
using Chicken.Effects;
using EltaNix.Multiplayer.DataObjects.Multiplayer;

namespace Chicken.Experiments
{
    public class FuncExperimentFactory : ExperimentFactory
    {
        private Func<Experiment> _func;

        /// <summary>
        /// The last two arguments feed the base's isAvailableInTrialMode and isReallyEndless flags,
        /// in that order.
        /// </summary>
        public FuncExperimentFactory(Laboratory lab, LaboratoryRuntimeData labRuntime, 
            EExperiment name, Func<Experiment> createExperiment, bool unlockByDefault = false, bool areTheyAHintSde = false) : 
            base(lab, labRuntime, name, unlockByDefault, areTheyAHintSde)
        {
            _func = createExperiment;
        }

        public override Experiment CreateExperiment()
        {
            // The delegate runs on every call, so each call gets whatever instance it returns.
            var exp = _func();
            exp.Name = Name;
            exp.Laboratory = Laboratory;
            exp.LaboratoryRuntimeData = LaboratoryRuntimeData;

            return exp;
        }
    }
}
