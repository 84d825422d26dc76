using System;
using Chicken.Collectibles;
using Chicken.Effects;
using EltaNix.Multiplayer.DataObjects.Multiplayer;

namespace Chicken.Experiments
{
    public class FuncExperimentFactory : ExperimentFactory
    {
        private Func<Experiment> _func;

        public FuncExperimentFactory(Laboratory lab, LaboratoryRuntimeData labRuntime, 
            EExperiment name, Func<Experiment> doItdoItNowBuildItYesYesAAAAh, bool isAvailableInTrialMode = false, bool isReallyEndless = false) : 
            base(lab, labRuntime, name, isAvailableInTrialMode, isReallyEndless)
        {
            _func = doItdoItNowBuildItYesYesAAAAh;
        }

        public override Experiment CreateExperiment()
        {
            var exp = _func();
            exp.Name = Name;
            exp.Laboratory = Laboratory;
            exp.LaboratoryRuntimeData = LaboratoryRuntimeData;

            return exp;
        }
    }
}
