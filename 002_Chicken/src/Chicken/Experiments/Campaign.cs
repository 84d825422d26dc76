/*
 * Builds a fixed catalogue of laboratories and their experiment factories once, in the
 * constructor, and then answers lookups by lab or by experiment. Runtime data for each lab is
 * created first and keyed by lab name. The seven regular labs and a separate trial lab then get
 * lists of factories, and each factory's lambda builds a new experiment with its own chunk config
 * producer when it is invoked. All regular and trial factories are indexed in one dictionary keyed
 * by experiment, which the lookup methods read. Challenge factories wrap an ordinary factory
 * together with a score comparer and a challenge type, and go in a second dictionary. The build
 * steps use each other's results, so the order of calls in the constructor matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Experiments;
using Chicken.Experiments.Butchery;
using Chicken.Experiments.Cemetery;
using Chicken.Experiments.Constants;
using Chicken.Experiments.Hatchery;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.Military;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Chicken.Experiments.Aquarium;
using Microsoft.Xna.Framework.GamerServices;
using Chicken.Experiments.Physics;
using Chicken.Experiments.Ninja;
using Chicken.Experiments.Trial;
using Chicken.Experiments.Challenge;

namespace Chicken.Experiments
{
    /// <summary>
    /// The constructor takes no parameters. Every lab, runtime-data entry and factory is created
    /// from literals and CampaignConstants calls while the object is built, so each Campaign
    /// instance builds and owns its own set of these objects.
    /// </summary>
    public class Campaign
    {
        /// <summary>
        /// Public, writable list of the seven regular labs, in the order Hatchery, Butchery,
        /// Cemetery, Military, Physics, Aquarium, Ninja, assigned by CreateLabs. LabByName and
        /// AddChallengeFactories search this list when they are called. _factoryByName, however, is
        /// filled from it only once, in the constructor, so labs or factories added to the list
        /// later cannot be reached through FactoryByName or TryGetFactory.
        /// </summary>
        public List<Laboratory> Laboratories;
        /// <summary>
        /// The trial lab is kept out of Laboratories, so LabByName does not return it, yet its
        /// factories are indexed in _factoryByName with the regular ones. Only this class can
        /// assign it, and CreateTrialExperiments does so.
        /// </summary>
        public Laboratory TrialLaboratory {get; protected set;}
        /// <summary>
        /// Runtime data per lab, filled by CreateRegularLabContent with seven entries, one per
        /// regular lab. There is no Trial entry, so looking up ELaboratoryName.Trial here throws
        /// KeyNotFoundException; trial factories borrow the entries of regular labs instead.
        /// </summary>
        private Dictionary<ELaboratoryName, LaboratoryRuntimeData> _labRuntimeDataByName;

        // hashtable representation of the campaign (collection of experiments)
        private Dictionary<EExperiment, ExperimentFactory> _factoryByName;
        /// <summary>
        /// Challenge factories keyed by experiment, kept apart from _factoryByName and filled only
        /// by AddChallengeFactories. The ordinary factories wrapped inside them are not entered in
        /// _factoryByName, so FactoryByName does not find them under the challenge keys.
        /// </summary>
        private Dictionary<EExperiment, ChallengeExperimentFactory> _challengeFactoriesByName;

        /// <summary>
        /// Constructor
        /// </summary>
        public Campaign()
        {
            // Must run first, because CreateLabs and CreateTrialExperiments both index
            // _labRuntimeDataByName, and a missing key there throws KeyNotFoundException during
            // construction.
            CreateRegularLabContent();
            // Assigns Laboratories, which AddNonChallengeFactories iterates; running that step
            // earlier would fail on a null list.
            CreateLabs();
            // Needs only the runtime data, so it could also come before CreateLabs, but it must
            // finish before AddNonChallengeFactories reads TrialLaboratory.
            CreateTrialExperiments();
            // Both maps must exist before anything fills them; AddNonChallengeFactories or
            // AddChallengeFactories would throw NullReferenceException on a null map.
            _factoryByName = new Dictionary<EExperiment, ExperimentFactory>();
            _challengeFactoriesByName = new Dictionary<EExperiment, ChallengeExperimentFactory>();

            // Indexes every regular and trial factory by experiment. Dictionary.Add throws
            // ArgumentException on a repeated key, so a duplicated experiment name anywhere across
            // the eight labs stops construction instead of silently hiding one factory.
            AddNonChallengeFactories();
        }

        /// <summary>
        /// Creates one runtime-data object per regular lab, each with the lab name, an array of
        /// string names and two colours, and indexes them by lab name. Aquarium and Ninja use
        /// derived content types but are stored under the base type, so callers of
        /// LabRuntimeDataByName get them as LaboratoryRuntimeData and must cast to reach members of
        /// the derived type.
        /// </summary>
        private void CreateRegularLabContent()
        {
            // The string arrays and colours are passed through unchanged. The Name of each entry
            // becomes its dictionary key, so each ELaboratoryName may appear only once in this
            // list.
            List<LaboratoryRuntimeData> regularContent = new List<LaboratoryRuntimeData> 
            {
                new LaboratoryRuntimeData(ELaboratoryName.Hatchery, new string[] {"heal", "parachute", "corn_magnet", "afterburner", "TutorialHints/tap_that"}, Color.Green, new Color(255, 17, 0)),
                new LaboratoryRuntimeData(ELaboratoryName.Butchery,new string[] {"death", "heal", "FreezerExplosion", "parachute", "corn_magnet", "afterburner", "corn_repellant"}, Color.Green, new Color(255, 17, 0)),
                new LaboratoryRuntimeData(ELaboratoryName.Cemetery,  new string[] { "death", "heal", "OCEC/cloud_smoke", "ChickenOnFire", "parachute", "corn_magnet", "afterburner", "poisonLoop", "HypnoChicken" }, Color.White, Color.Black),
                new LaboratoryRuntimeData(ELaboratoryName.Military,  new string[] { "death", "heal", "explosion", "OCEC/cloud_gas", "parachute", "corn_magnet", "afterburner", "eggExplosion", "DrillSergeant", "ChickenOnFire" }, Color.White, Color.Black),
                new LaboratoryRuntimeData(ELaboratoryName.Physics,  new string[] { "death", "heal", "OCEC/cloud_radioactive", "parachute", "corn_magnet", "afterburner", "dematerialized", "OCEC/wormhole" }, Color.White , Color.Black),
                new AquariumLaboratoryContent(ELaboratoryName.Aquarium,  new string[] { "heal", "OCEC/cloud_radioactive", "OCEC/squid_ink", "parachute", "corn_magnet", "OCEC/death_border", "afterburner", "dematerialized", "OCEC/wormhole", "underwater_explosion", "batysphere_explosion", "HypnoFish"  }, Color.LightGreen, Color.DarkRed),
                new NinjaLaboratoryContent(ELaboratoryName.Ninja,  new string[] { "heal", "parachute", "corn_magnet", "afterburner", "OCEC/death_border", "dematerialized", "invisibility", "hypno-master-clouds", "OCEC/super_ninja_chicken", "dojo_explosion", "OCEC/EvilSpirits" }, Color.White, Color.Black)
            };

            _labRuntimeDataByName = new Dictionary<ELaboratoryName, LaboratoryRuntimeData>();
            foreach(LaboratoryRuntimeData labData in regularContent)
            {
                // Uses Add rather than the indexer, so a second entry with the same Name throws
                // ArgumentException instead of replacing the first.
                _labRuntimeDataByName.Add(labData.Name, labData);
            }
        }

        /// <summary>
        /// Builds the trial lab, passing true as the second constructor argument where every
        /// regular lab passes false. Its six factories name trialLab as their owner but borrow the
        /// runtime data of Hatchery, Butchery, Aquarium, Military or Cemetery, so they use that
        /// lab's settings while belonging to the trial lab. All six are unlocked by default and
        /// none is flagged as a hint.
        /// </summary>
        private void CreateTrialExperiments()
        {
            Laboratory trialLab= new Laboratory(ELaboratoryName.Trial,true);
            // Each lambda builds a new experiment when it is called, not when the list is created.
            // For example, TrialTutorial3 yields an Oktoberfest run with Butchery runtime data,
            // and Demo1 yields a SurviveAndGatherCorn run with Aquarium runtime data. The two
            // tutorials receive their constants object directly, plus the number 10000, rather
            // than a chunk config producer.
            trialLab.ExperimentFactories = new List<ExperimentFactory> { 
                new FuncExperimentFactory(trialLab, _labRuntimeDataByName[ELaboratoryName.Hatchery],EExperiment.TrialTutorial1, () => { return new TrialTutorial1(CampaignConstants.TrialTutorial1Constants(), 10000); }, unlockByDefault: true, areTheyAHintSde: false),
                new FuncExperimentFactory(trialLab,_labRuntimeDataByName[ELaboratoryName.Hatchery],EExperiment.TrialTutorial2, () => { return new TrialTutorial2(CampaignConstants.TrialTutorial2Constants(), 10000); }, unlockByDefault: true, areTheyAHintSde: false),
                new FuncExperimentFactory(trialLab,_labRuntimeDataByName[ELaboratoryName.Butchery], EExperiment.TrialTutorial3, () => { return new Oktoberfest(new SimpleChunkConfigProducer(CampaignConstants.TrialTutorial3Constants())); }, unlockByDefault: true, areTheyAHintSde: false),
                new FuncExperimentFactory(trialLab,_labRuntimeDataByName[ELaboratoryName.Aquarium], EExperiment.Demo1, () => { return new SurviveAndGatherCorn(new SimpleChunkConfigProducer(CampaignConstants.AquariumSurvivalDemo()), 3); }, unlockByDefault: true, areTheyAHintSde: false),
                new FuncExperimentFactory(trialLab,_labRuntimeDataByName[ELaboratoryName.Military], EExperiment.Demo2, () => { return new MilitaryDestructionDemo(new SimpleChunkConfigProducer(CampaignConstants.MilitaryDestructionDemo())); }, unlockByDefault: true, areTheyAHintSde: false),
                new FuncExperimentFactory(trialLab,_labRuntimeDataByName[ELaboratoryName.Cemetery], EExperiment.Demo3, () => { return new PopcornLove(new SimpleChunkConfigProducer(CampaignConstants.PopcornLoveDemo())); }, unlockByDefault: true, areTheyAHintSde: false),
            };
            // Assigned only after the factory list is complete, so TrialLaboratory is never seen
            // without its factories.
            TrialLaboratory = trialLab;
        }

        /// <summary>
        /// Merges the factories of all regular labs, then those of the trial lab, into
        /// _factoryByName, keyed by each factory's Name. With the current lists this is 91 regular
        /// entries plus 6 trial ones. CotW is not among them; the lookup methods handle it
        /// separately. Laboratories and TrialLaboratory must both be set beforehand.
        /// </summary>
        private void AddNonChallengeFactories()
        {
            // The outer order follows Laboratories and the inner order follows each lab's list.
            // The order does not change lookups; it only decides which of two duplicates triggers
            // the exception.
            foreach (Laboratory laboratory in Laboratories)
            {
                foreach (ExperimentFactory factory in laboratory.ExperimentFactories)
                {
                    _factoryByName.Add(factory.Name, factory);
                }
            }
            // Trial factories go into the same dictionary, so their experiment names must also
            // differ from every regular one.
            foreach (ExperimentFactory factory in TrialLaboratory.ExperimentFactories)
            {
                _factoryByName.Add(factory.Name, factory);
            }
        }

        /// <summary>
        /// Builds eleven challenge factories and indexes them by name. Five labs (Butchery,
        /// Cemetery, Military, Physics, Aquarium) each get a survival challenge and a time
        /// challenge, and Butchery also gets the Greuceanu challenge; Hatchery and Ninja get none.
        /// Because it calls LabByName, Laboratories must already be set.
        /// </summary>
        private void AddChallengeFactories()
        {
            // LabByName yields null for a lab missing from Laboratories, and these values are
            // passed on as they are.
            Laboratory butchery = LabByName(ELaboratoryName.Butchery);
            Laboratory cemetery = LabByName(ELaboratoryName.Cemetery);
            Laboratory military = LabByName(ELaboratoryName.Military);
            Laboratory physics = LabByName(ELaboratoryName.Physics);
            Laboratory aquarium = LabByName(ELaboratoryName.Aquarium);

            // These indexer lookups, by contrast, throw KeyNotFoundException if
            // CreateRegularLabContent did not add the lab.
            LaboratoryRuntimeData butcheryRTD = _labRuntimeDataByName[ELaboratoryName.Butchery];
            LaboratoryRuntimeData cemeteryRTD = _labRuntimeDataByName[ELaboratoryName.Cemetery];
            LaboratoryRuntimeData militaryRTD = _labRuntimeDataByName[ELaboratoryName.Military];
            LaboratoryRuntimeData physicsRTD = _labRuntimeDataByName[ELaboratoryName.Physics];
            LaboratoryRuntimeData aquariumRTD = _labRuntimeDataByName[ELaboratoryName.Aquarium];

            #region ChallengeFactories
            // Each challenge factory is given the owning lab, its runtime data and its experiment
            // twice: once for itself and once for the inner FuncExperimentFactory it wraps, which
            // holds the lambda that builds the run. In this list SurvivalChallenge is paired with
            // SurvivalScoresComparer, TimeChallenge with TimeChallengeScoresComparer and
            // GreuceanuChallenge with GreuceanuScoresComparer. Every inner factory is locked by
            // default.
            List<ChallengeExperimentFactory> factories = new List<ChallengeExperimentFactory>()
            { 
                new ChallengeExperimentFactory(
                    butchery,
                    butcheryRTD,
                    EExperiment.BucherySurvivalChallenge,
                    new FuncExperimentFactory(
                        butchery, 
                        butcheryRTD, 
                        EExperiment.BucherySurvivalChallenge, 
                        () => { return new SurvivalChallenge(new SimpleChunkConfigProducer(CampaignConstants.ButcherySurvivalChallenge())); }, 
                        unlockByDefault:false,
                        areTheyAHintSde: false),
                    ChallengeScoresComparers.SurvivalScoresComparer,
                    EChallengeType.Survival
                ),
                new ChallengeExperimentFactory(
                    cemetery,
                    cemeteryRTD,
                    EExperiment.CemeterySurvivalChallenge,
                    new FuncExperimentFactory(
                        cemetery,
                        cemeteryRTD,
                        EExperiment.CemeterySurvivalChallenge,
                        () => { return new SurvivalChallenge(new SimpleChunkConfigProducer(CampaignConstants.CemeterySurvivalChallenge())); },
                        unlockByDefault: false,
                        areTheyAHintSde: false),
                    ChallengeScoresComparers.SurvivalScoresComparer,
                    EChallengeType.Survival
                ),
                new ChallengeExperimentFactory(
                    military,
                    militaryRTD,
                    EExperiment.MilitarySurvivalChallenge,
                    new FuncExperimentFactory(
                        military,
                        militaryRTD,
                        EExperiment.MilitarySurvivalChallenge,
                        () => { return new SurvivalChallenge(new SimpleChunkConfigProducer(CampaignConstants.MilitarySurvivalChallenge())); }, 
                        unlockByDefault: false,
                        areTheyAHintSde: false),
                    ChallengeScoresComparers.SurvivalScoresComparer,
                    EChallengeType.Survival
                ),
                new ChallengeExperimentFactory(
                    physics,
                    physicsRTD,
                    EExperiment.PhysicsSurvivalChallenge,
                    new FuncExperimentFactory(
                        physics,
                        physicsRTD,
                        EExperiment.PhysicsSurvivalChallenge,
                        () => { return new SurvivalChallenge(new SimpleChunkConfigProducer(CampaignConstants.PhysicsSurvivalChallenge())); }, 
                        unlockByDefault: false,
                        areTheyAHintSde: false),
                    ChallengeScoresComparers.SurvivalScoresComparer,
                    EChallengeType.Survival
                ),
                new ChallengeExperimentFactory(
                    aquarium,
                    aquariumRTD,
                    EExperiment.AquariumSurvivalChallenge,
                    new FuncExperimentFactory(
                        aquarium,
                        aquariumRTD,
                        EExperiment.AquariumSurvivalChallenge,
                        () => { return new SurvivalChallenge(new SimpleChunkConfigProducer(CampaignConstants.AquariumSurvivalChallenge())); }, 
                        unlockByDefault: false,
                        areTheyAHintSde: false),
                    ChallengeScoresComparers.SurvivalScoresComparer,
                    EChallengeType.Survival
                ),

                new ChallengeExperimentFactory( 
                    butchery,
                    butcheryRTD,
                    EExperiment.GreuceanuChallenge,
                    new FuncExperimentFactory( 
                        butchery, 
                        butcheryRTD, 
                        EExperiment.GreuceanuChallenge, 
                        () => { return new GreuceanuChallenge(new SimpleChunkConfigProducer(CampaignConstants.GreuceanuChallengeConstants())); }, 
                        unlockByDefault: false,
                        areTheyAHintSde: false),
                    ChallengeScoresComparers.GreuceanuScoresComparer,
                    EChallengeType.Greuceanu
                ),
               new ChallengeExperimentFactory(
                    butchery,
                    butcheryRTD,
                    EExperiment.BucheryTimeChallenge,
                    new FuncExperimentFactory(
                        butchery,
                        butcheryRTD,
                        EExperiment.BucheryTimeChallenge,
                        () => { return new TimeChallenge(new SimpleChunkConfigProducer(CampaignConstants.ButcheryTimeChallenge())); },
                        unlockByDefault: false,
                        areTheyAHintSde: false),
                    ChallengeScoresComparers.TimeChallengeScoresComparer,
                    EChallengeType.TimeAttack
                ),
                new ChallengeExperimentFactory(
                    cemetery,
                    cemeteryRTD,
                    EExperiment.CemeteryTimeChallenge,
                    new FuncExperimentFactory(
                        cemetery,
                        cemeteryRTD,
                        EExperiment.CemeteryTimeChallenge,
                        () => { return new TimeChallenge(new SimpleChunkConfigProducer(CampaignConstants.CemeteryTimeChallenge())); },
                        unlockByDefault: false,
                        areTheyAHintSde: false),
                    ChallengeScoresComparers.TimeChallengeScoresComparer,
                    EChallengeType.TimeAttack
                ),
                new ChallengeExperimentFactory(
                    military,
                    militaryRTD,
                    EExperiment.MilitaryTimeChallenge,
                    new FuncExperimentFactory(
                        military,
                        militaryRTD,
                        EExperiment.MilitaryTimeChallenge,
                        () => { return new TimeChallenge(new SimpleChunkConfigProducer(CampaignConstants.MilitaryTimeChallenge())); },
                        unlockByDefault: false,
                        areTheyAHintSde: false),
                    ChallengeScoresComparers.TimeChallengeScoresComparer,
                    EChallengeType.TimeAttack
                ),
                new ChallengeExperimentFactory(
                    physics,
                    physicsRTD,
                    EExperiment.PhysicsTimeChallenge,
                    new FuncExperimentFactory(
                        physics,
                        physicsRTD,
                        EExperiment.PhysicsTimeChallenge,
                        () => { return new TimeChallenge(new SimpleChunkConfigProducer(CampaignConstants.PhysicsTimeChallenge())); },
                        unlockByDefault: false,
                        areTheyAHintSde: false),
                    ChallengeScoresComparers.TimeChallengeScoresComparer,
                    EChallengeType.TimeAttack
                ),
                new ChallengeExperimentFactory(
                    aquarium,
                    aquariumRTD,
                    EExperiment.AquariumTimeChallenge,
                    new FuncExperimentFactory(
                        aquarium,
                        aquariumRTD,
                        EExperiment.AquariumTimeChallenge,
                        () => { return new TimeChallenge(new SimpleChunkConfigProducer(CampaignConstants.AquariumTimeChallenge())); },
                        unlockByDefault: false,
                        areTheyAHintSde: false),
                    ChallengeScoresComparers.TimeChallengeScoresComparer,
                    EChallengeType.TimeAttack
                )
            };
            #endregion
        
            // The same duplicate rule as the other maps applies: Add throws if two challenge
            // factories report the same Name.
            foreach (ChallengeExperimentFactory factory in factories)
            {
                _challengeFactoriesByName.Add(factory.Name, factory);
            }            
        }

        /// <summary>
        /// return an experiment factory based on its name
        /// </summary>
        /// <param name="eexp"></param>
        /// <returns></returns>
        public ExperimentFactory TryGetFactory(EExperiment eexp)
        {
            // CotW skips the dictionary. Each call returns a newly built CotWFactory, so two calls
            // never yield the same instance, and it is never stored in _factoryByName.
            if (EExperiment.CotW == eexp)
            {
                return new CotWFactory();
            }
            if (_factoryByName.ContainsKey(eexp))
            {
                // Returns the same factory instance that sits in its lab's ExperimentFactories
                // list, so any state held by the factory is shared between the two ways of
                // reaching it.
                return _factoryByName[eexp];
            }
            else
            {
                // Unknown experiments yield null, which callers must test before use; this is the
                // only difference from FactoryByName.
                return null;
            }         
        }

        /// <summary>
        /// return an experiment factory based on its name
        /// </summary>
        /// <param name="eexp"></param>
        /// <returns></returns>
        public ExperimentFactory FactoryByName(EExperiment eexp)
        {  
            // Same CotW special case as TryGetFactory, returning a new CotWFactory on every call.
            if(EExperiment.CotW == eexp)
            {
                return new CotWFactory();
            }
            // Unlike TryGetFactory, an experiment that is not in the map throws
            // KeyNotFoundException here. Use this only for names known to be registered, such as
            // those taken from a lab's ExperimentFactories.
            return _factoryByName[eexp];
        }

        /// <summary>
        /// Looks up a challenge factory by experiment. The indexer throws KeyNotFoundException for
        /// any name that AddChallengeFactories did not place in _challengeFactoriesByName,
        /// including every ordinary experiment and CotW.
        /// </summary>
        public ChallengeExperimentFactory ChallengeFactoryByName(EExperiment exp)
        {
            return _challengeFactoriesByName[exp];
        }

        /// <summary>
        /// Creates the seven regular labs and their factory lists, then publishes them in
        /// Laboratories. Each factory receives its owning lab before that lab's ExperimentFactories
        /// list is assigned, so once this method ends the lab and its factories reference each
        /// other. Every lambda builds a new experiment and a new chunk config producer from a
        /// CampaignConstants call each time it is invoked.
        /// </summary>
        private void CreateLabs()
        {
        #region Hatchery
            // Hatchery's seven experiments make it the only regular lab whose factories are all
            // unlocked by default.
            Laboratory hatchery = new Laboratory(ELaboratoryName.Hatchery, false);   
            hatchery.ExperimentFactories = new List<ExperimentFactory>
            {
                 new FuncExperimentFactory(hatchery, _labRuntimeDataByName[ELaboratoryName.Hatchery],EExperiment.EatLotsOfCorn, () => { return new EatLotsOfCorn(new SimpleChunkConfigProducer(CampaignConstants.EatLotsOfCorn())); }, unlockByDefault: true,areTheyAHintSde: false),
                 new FuncExperimentFactory(hatchery, _labRuntimeDataByName[ELaboratoryName.Hatchery],EExperiment.CanChickenSurviveObstacles, () => { return new CanChickenSurviveObstacles(new SimpleChunkConfigProducer(CampaignConstants.CanChickenSurviveObstacles())); }, unlockByDefault: true, areTheyAHintSde: false),
                 new FuncExperimentFactory(hatchery, _labRuntimeDataByName[ELaboratoryName.Hatchery],EExperiment.CanChickenBePatient, () => { return new CanChickenBePatient(new SimpleChunkConfigProducer(CampaignConstants.CanChickenBePatient())); }, unlockByDefault: true, areTheyAHintSde: false),
                 new FuncExperimentFactory(hatchery, _labRuntimeDataByName[ELaboratoryName.Hatchery],EExperiment.InstantPowerups, () => { return new InstantPowerupsTutorial(new SimpleChunkConfigProducer(CampaignConstants.InstantPowerupsTutorial())); }, unlockByDefault: true, areTheyAHintSde: false),
                 new FuncExperimentFactory(hatchery, _labRuntimeDataByName[ELaboratoryName.Hatchery],EExperiment.UseExtraHelp, () => { return new UseExtraHelp(new SimpleChunkConfigProducer(CampaignConstants.UseExtraHelp())); }, unlockByDefault: true, areTheyAHintSde: false),
                 new FuncExperimentFactory(hatchery, _labRuntimeDataByName[ELaboratoryName.Hatchery],EExperiment.MultiplierTutorial, () => { return new MultiplierTutorial(new SimpleChunkConfigProducer(CampaignConstants.MultiplierTutorial())); }, unlockByDefault: true, areTheyAHintSde: false),
                 new FuncExperimentFactory(hatchery, _labRuntimeDataByName[ELaboratoryName.Hatchery],EExperiment.LongSurvival, () => { return new LongSurvival(new SimpleChunkConfigProducer(CampaignConstants.LongSurvival())); }, unlockByDefault: true, areTheyAHintSde: false),
            };
        #endregion
        #region Butchery
            // Butchery mixes lock states. Its first six experiments and ButcheryHopeless are
            // unlocked by default, and the other six are not. ButcheryHopeless is also flagged
            // with areTheyAHintSde set to true, as is the Hopeless experiment of every other lab
            // that has one.
            LaboratoryRuntimeData butcheryRTD = _labRuntimeDataByName[ELaboratoryName.Butchery];  
            Laboratory butchery = new Laboratory(ELaboratoryName.Butchery, false);
            // AvoidMovingObstacles and WallPainter here use FixedParamsChunkConfigProducer, while
            // the other entries use SimpleChunkConfigProducer; MilitaryPaintTheWalls later builds
            // the same WallPainter type with the simple producer. Several experiment types recur
            // across labs with different constants, for example SurviveAndGatherCorn with the
            // extra argument 3 and TimeAttack with a 20-second span.
            butchery.ExperimentFactories = new List<ExperimentFactory>
            {
                 new FuncExperimentFactory(butchery, butcheryRTD, EExperiment.ButcheryWarmUp, () => { return new SurviveAndGatherCorn(new SimpleChunkConfigProducer(CampaignConstants.ButcheryWarmUp()), 3); }, unlockByDefault:true, areTheyAHintSde: false),
                 new FuncExperimentFactory(butchery, butcheryRTD, EExperiment.AvoidMovingObstacles, () => { return new SurviveAndGatherCorn(new FixedParamsChunkConfigProducer(CampaignConstants.AvoidMovingObstacles()), 3); }, unlockByDefault:true, areTheyAHintSde: false),
                 new FuncExperimentFactory(butchery, butcheryRTD, EExperiment.CanChickenFocus, () => { return new CanChickenFocus(new SimpleChunkConfigProducer(CampaignConstants.CanChickenFocus())); }, unlockByDefault: true, areTheyAHintSde: false),
                 new FuncExperimentFactory(butchery, butcheryRTD, EExperiment.Oktoberfest, () => {return new Oktoberfest(new SimpleChunkConfigProducer(CampaignConstants.OktoberFest())); }, unlockByDefault: true, areTheyAHintSde: false),
                 new FuncExperimentFactory(butchery, butcheryRTD, EExperiment.SurviveBadCrop, () => { return new SurviveBadCrop(new SimpleChunkConfigProducer(CampaignConstants.SurviveBadCrop())); }, unlockByDefault: true, areTheyAHintSde: false),
                 new FuncExperimentFactory(butchery, butcheryRTD, EExperiment.Greuceanu, () => { return new Greuceanu(new SimpleChunkConfigProducer(CampaignConstants.GreuceanuConstants())); }, unlockByDefault:true, areTheyAHintSde: false),
                 new FuncExperimentFactory(butchery, butcheryRTD, EExperiment.GatherPowerUps, () => { return new GatherPowerUps(new SimpleChunkConfigProducer(CampaignConstants.GatherPowerUps())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(butchery, butcheryRTD, EExperiment.WallPainter, () => {return new WallPainter(new FixedParamsChunkConfigProducer(CampaignConstants.WallPainter())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(butchery, butcheryRTD, EExperiment.ButcheryCollectTokens, () => { return new CollectTokens(new SimpleChunkConfigProducer(CampaignConstants.ButcheryCollectTokens())); }, unlockByDefault: false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(butchery, butcheryRTD, EExperiment.ButcheryTimeAttack, () => { return new TimeAttack(TimeSpan.FromSeconds(20), new SimpleChunkConfigProducer(CampaignConstants.ButcheryTimeAttack())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(butchery, butcheryRTD, EExperiment.SuperMeatChicken, () => { return new SuperMeatChicken(new SimpleChunkConfigProducer(CampaignConstants.SuperMeatChicken())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(butchery, butcheryRTD, EExperiment.ButcheryExtraCareful, () => { return new ExtraCareful(new SimpleChunkConfigProducer(CampaignConstants.ButcheryExtraCareful())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(butchery, butcheryRTD, EExperiment.ButcheryHopeless, () => { return new Hopeless(new SimpleChunkConfigProducer(CampaignConstants.ButcheryHopeless())); }, unlockByDefault:true, areTheyAHintSde: true ),
            };
        #endregion
        #region Cemetery
            // From Cemetery onward, every regular experiment is locked by default.
            LaboratoryRuntimeData cemeteryRTD = _labRuntimeDataByName[ELaboratoryName.Cemetery];  
	        Laboratory cemetery = new Laboratory(ELaboratoryName.Cemetery, false);
            // Fifteen experiments. The experiment key and the CampaignConstants method need not
            // share a name, as CemeteryWarmUp reading CanChickenWarmUp shows, so renaming one does
            // not rename the other.
            cemetery.ExperimentFactories = new List<ExperimentFactory>
            {
                 new FuncExperimentFactory(cemetery, cemeteryRTD, EExperiment.CemeteryWarmUp, () => {return new SurviveAndGatherCorn(new SimpleChunkConfigProducer(CampaignConstants.CanChickenWarmUp()), 3); }, unlockByDefault:false, areTheyAHintSde:false),
                 new FuncExperimentFactory(cemetery, cemeteryRTD, EExperiment.IsChickenAfraidOfCemeteries, () => { return new SurviveAndGatherCorn(new SimpleChunkConfigProducer(CampaignConstants.IsChickenAfraidOfCemeteries()), 3); }, unlockByDefault:false, areTheyAHintSde:false ),
                 new FuncExperimentFactory(cemetery, cemeteryRTD, EExperiment.CanChickenAvoidThieves, () => { return new ScoreTheft(250, new SimpleChunkConfigProducer(CampaignConstants.CanChickenAvoidThieves())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(cemetery, cemeteryRTD, EExperiment.CanChickenAvoidWitches, () => { return new CanChickenAvoidWitches(new SimpleChunkConfigProducer(CampaignConstants.CanChickenAvoidWitches())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(cemetery, cemeteryRTD, EExperiment.WhoYouGonnaCall, () => { return new WhoYouGonnaCall(new SimpleChunkConfigProducer(CampaignConstants.WhoYouGonnaCall())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(cemetery, cemeteryRTD, EExperiment.IsChickenAfraidOfFire, () => { return new IsChickenAfraidOfFire(new SimpleChunkConfigProducer(CampaignConstants.IsChickenAfraidOfFire())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(cemetery, cemeteryRTD, EExperiment.CemeteryPopcorn, () => { return new PopcornLove(new SimpleChunkConfigProducer(CampaignConstants.CemeteryPopcorn())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(cemetery, cemeteryRTD, EExperiment.DoesChickenLikeRasputin, () => { return new DoesChickenLikeRasputin(new SimpleChunkConfigProducer(CampaignConstants.DoesChickenLikeRasputin())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(cemetery, cemeteryRTD, EExperiment.CanChickenCreateLife, () => { return new CanChickenCreateLife(new SimpleChunkConfigProducer(CampaignConstants.CanChickenCreateLife())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(cemetery, cemeteryRTD, EExperiment.ChickenHypnosis, () => { return new ChickenHypnosis(new SimpleChunkConfigProducer(CampaignConstants.ChickenHypnosis())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(cemetery, cemeteryRTD, EExperiment.SurvivePoxes, () => { return new SurvivePoxes(new SimpleChunkConfigProducer(CampaignConstants.SurvivePoxes())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(cemetery, cemeteryRTD, EExperiment.CemeteryCollectTokens, () => { return new CollectTokens(new SimpleChunkConfigProducer(CampaignConstants.CemeteryCollectTokens())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(cemetery, cemeteryRTD, EExperiment.CemeteryTimeAttack, () => { return new TimeAttack(TimeSpan.FromSeconds(20), new SimpleChunkConfigProducer(CampaignConstants.CemeteryTimeAttack())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(cemetery, cemeteryRTD, EExperiment.CemeteryExtraCareful, () => { return new ExtraCareful(new SimpleChunkConfigProducer(CampaignConstants.CemeteryExtraCareful())); }, unlockByDefault:false, areTheyAHintSde: false ),                
                 new FuncExperimentFactory(cemetery, cemeteryRTD, EExperiment.CemeteryHopeless, () => { return new Hopeless(new SimpleChunkConfigProducer(CampaignConstants.CemeteryHopeless())); }, unlockByDefault:false, areTheyAHintSde: true ),
            };
        #endregion
        #region Military
	        // Military has fifteen experiments. Several reuse general types such as
	        // SurviveAndGatherCorn, WallPainter, PopcornLove, CollectTokens, TimeAttack and
	        // ExtraCareful, and these differ only in the constants method passed to their
	        // producer.
	        LaboratoryRuntimeData militaryRTD = _labRuntimeDataByName[ELaboratoryName.Military];  
	        Laboratory military = new Laboratory(ELaboratoryName.Military, false);
            military.ExperimentFactories = new List<ExperimentFactory>
            {  
                 new FuncExperimentFactory(military, militaryRTD, EExperiment.MilitaryWarmUp, () => { return new SurviveAndGatherCorn(new SimpleChunkConfigProducer(CampaignConstants.MilitaryWarmUp()), 3); }, unlockByDefault:false, areTheyAHintSde:false),
                 new FuncExperimentFactory(military, militaryRTD, EExperiment.BombsSlalom, () => { return new SurviveAndGatherCorn(new SimpleChunkConfigProducer(CampaignConstants.BombsSlalom()), 3); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(military, militaryRTD, EExperiment.ChickenLikesBowling, () => { return new ChickenLikesBowling(new SimpleChunkConfigProducer(CampaignConstants.ChickenLikesBowling())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(military, militaryRTD, EExperiment.CanChickenBecomeSuperSoldier, () => { return new CanChickenBecomeSuperSoldier(new SimpleChunkConfigProducer(CampaignConstants.CanChickenBecomeSuperSoldier())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(military, militaryRTD, EExperiment.CanChickenStandBehindEnemyLines, () => { return new SurviveAndGatherCorn(new SimpleChunkConfigProducer(CampaignConstants.CanChickenStandBehindEnemyLines()),3); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(military, militaryRTD, EExperiment.CorruptedByPower, () => { return new CorruptedByPower(new SimpleChunkConfigProducer(CampaignConstants.CorruptedByPower())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(military, militaryRTD, EExperiment.PostApocalypticChicken, () => { return new SurviveAndGatherCorn(new SimpleChunkConfigProducer(CampaignConstants.PostApocalypticChicken()), 3); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(military, militaryRTD, EExperiment.CanChickenOutrunDrones, () => { return new CanChickenOutrunDrones(new SimpleChunkConfigProducer(CampaignConstants.CanChickenOutrunDrones())); }, unlockByDefault:false , areTheyAHintSde: false),
                 new FuncExperimentFactory(military, militaryRTD, EExperiment.MilitaryPaintTheWalls, () => { return new WallPainter(new SimpleChunkConfigProducer(CampaignConstants.MilitaryPaintTheWalls())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(military, militaryRTD, EExperiment.MilitaryPopcorn, () => { return new PopcornLove(new SimpleChunkConfigProducer(CampaignConstants.MilitaryPopcorn())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(military, militaryRTD, EExperiment.SurviveWithoutSlowDown, () => { return new SurviveWithoutSlowDown(new SimpleChunkConfigProducer(CampaignConstants.SurviveWithoutSlowDown())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(military, militaryRTD, EExperiment.MilitaryCollectTokens, () => { return new CollectTokens(new SimpleChunkConfigProducer(CampaignConstants.MilitaryCollectTokens())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(military, militaryRTD, EExperiment.MilitaryTimeAttack, () => { return new TimeAttack(TimeSpan.FromSeconds(20), new SimpleChunkConfigProducer(CampaignConstants.MilitaryTimeAttack())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(military, militaryRTD, EExperiment.MilitaryExtraCareful, () => { return new ExtraCareful(new SimpleChunkConfigProducer(CampaignConstants.MilitaryExtraCareful())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(military, militaryRTD, EExperiment.MilitaryHopeless, () => { return new Hopeless(new SimpleChunkConfigProducer(CampaignConstants.MilitaryHopeless())); }, unlockByDefault:false, areTheyAHintSde: true ),
            };
        #endregion
        #region Physics
            // Physics has fifteen entries, with Escape placed after PhysicsHopeless. AlterGravity
            // builds a FastNavigation run with an 80-second span, the same span the Aquarium
            // NavigateCurrents entry uses.
            LaboratoryRuntimeData physicsRTD = _labRuntimeDataByName[ELaboratoryName.Physics];
            Laboratory physics = new Laboratory(ELaboratoryName.Physics, false);
            physics.ExperimentFactories = new List<ExperimentFactory>
            {
                 new FuncExperimentFactory(physics, physicsRTD, EExperiment.PhysicsWarmUp, () => { return new SurviveAndGatherCorn(new SimpleChunkConfigProducer(CampaignConstants.PhysicsWarmUp()), 3); }, unlockByDefault:false,areTheyAHintSde:false),
                 new FuncExperimentFactory(physics, physicsRTD, EExperiment.Chicken8Bit, () => { return new Chicken8Bit(new SimpleChunkConfigProducer(CampaignConstants.Chicken8Bit())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(physics, physicsRTD, EExperiment.PhysicsCanChickenSlowDown, () => { return new SurviveAndGatherCorn(new SimpleChunkConfigProducer(CampaignConstants.PhysicsCanChickenSlowDown()), 3); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(physics, physicsRTD, EExperiment.HatesElectronics, () => { return new HatesElectronics(new SimpleChunkConfigProducer(CampaignConstants.HatesElectronics())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(physics, physicsRTD, EExperiment.UseSwitches, () => { return new UseSwitches(new SimpleChunkConfigProducer(CampaignConstants.UseSwitches())); }, unlockByDefault:false,  areTheyAHintSde: false),
                 new FuncExperimentFactory(physics, physicsRTD, EExperiment.ShrunkenChicken, () => { return new ShrunkenChicken(new SimpleChunkConfigProducer(CampaignConstants.ShrunkenChicken())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(physics, physicsRTD, EExperiment.DematerializedChicken, () => { return new DematerializerExperiment(new SimpleChunkConfigProducer(CampaignConstants.DematerializedChicken())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(physics, physicsRTD, EExperiment.AlterGravity, () => { return new FastNavigation(TimeSpan.FromSeconds(80), new SimpleChunkConfigProducer(CampaignConstants.AlterGravity())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(physics, physicsRTD, EExperiment.SacrificeClones, () => { return new SacrificeClones(new SimpleChunkConfigProducer(CampaignConstants.SacrificeClones())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(physics, physicsRTD, EExperiment.PhysicsCollectTokens, () => { return new CollectTokens(new SimpleChunkConfigProducer(CampaignConstants.PhysicsCollectTokens())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(physics, physicsRTD, EExperiment.PhysicsTimeAttack, () => { return new TimeAttack(TimeSpan.FromSeconds(20), new SimpleChunkConfigProducer(CampaignConstants.PhysicsTimeAttack())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(physics, physicsRTD, EExperiment.PhysicsExtraCareful, () => { return new ExtraCareful(new SimpleChunkConfigProducer(CampaignConstants.PhysicsExtraCareful())); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(physics, physicsRTD, EExperiment.CanChickenMakeItOnItsOwn, () => { return new SurviveAndGatherCorn(new SimpleChunkConfigProducer(CampaignConstants.CanChickenMakeItOnItsOwn()), 3); }, unlockByDefault:false, areTheyAHintSde: false ),
                 new FuncExperimentFactory(physics, physicsRTD, EExperiment.PhysicsHopeless, () => { return new Hopeless(new SimpleChunkConfigProducer(CampaignConstants.PhysicsHopeless())); }, unlockByDefault:false, areTheyAHintSde: true ),
                 new FuncExperimentFactory(physics, physicsRTD, EExperiment.Escape, () => { return new Escape(new SimpleChunkConfigProducer(CampaignConstants.Escape())); }, unlockByDefault: false, areTheyAHintSde: false)
            };
        #endregion
        #region Aquarium
            // Aquarium and Ninja list their Hopeless entry first, while the other labs list it
            // last; anything that reads ExperimentFactories by position sees this difference.
            LaboratoryRuntimeData aquariumRTD = _labRuntimeDataByName[ELaboratoryName.Aquarium];
            Laboratory aquarium = new Laboratory(ELaboratoryName.Aquarium, false);
            aquarium.ExperimentFactories = new List<ExperimentFactory>
            {
                new FuncExperimentFactory(aquarium, aquariumRTD, EExperiment.AquariumHopeless, () => { return new Hopeless(new SimpleChunkConfigProducer(CampaignConstants.AquariumHopeless())); }, unlockByDefault:false, areTheyAHintSde: true ),
                new FuncExperimentFactory(aquarium, aquariumRTD, EExperiment.AquariumWarmUp, () => { return new SurviveAndGatherCorn(new SimpleChunkConfigProducer(CampaignConstants.AquariumWarmUp()), 3); }, unlockByDefault:false, areTheyAHintSde:false),
                new FuncExperimentFactory(aquarium, aquariumRTD, EExperiment.CornBubblesCollector, () => { return new CornBubblesCollector(new SimpleChunkConfigProducer(CampaignConstants.CornBubblesCollector())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(aquarium, aquariumRTD, EExperiment.AvoidKillerJellies, () => { return new SurviveAndGatherCorn(new SimpleChunkConfigProducer(CampaignConstants.AvoidKillerJellies()),3); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(aquarium, aquariumRTD, EExperiment.AvoidJellyThieves, () => { return new ScoreTheft(250, new SimpleChunkConfigProducer(CampaignConstants.AvoidJellyThieves())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(aquarium, aquariumRTD, EExperiment.CatchTheSquid, () => { return new CatchTheSquid(new SimpleChunkConfigProducer(CampaignConstants.CatchTheSquid())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(aquarium, aquariumRTD, EExperiment.ClamCollect, () => { return new CollectClams(new SimpleChunkConfigProducer(CampaignConstants.ClamCollect())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(aquarium, aquariumRTD, EExperiment.GreuceanuBathysphere, () => { return new GreuceanuBathysphere(new SimpleChunkConfigProducer(CampaignConstants.GreuceanuBathysphere())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(aquarium, aquariumRTD, EExperiment.TapToDestroy, () => { return new TapToDestroyExperiment(new SimpleChunkConfigProducer(CampaignConstants.TapToDestroy())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(aquarium, aquariumRTD, EExperiment.BulaAttack, () => { return new BulaAttack(new SimpleChunkConfigProducer(CampaignConstants.BulaAttack())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(aquarium, aquariumRTD, EExperiment.AquariumTimeAttack, () => { return new TimeAttack(TimeSpan.FromSeconds(20), new SimpleChunkConfigProducer(CampaignConstants.AquariumTimeAttack())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(aquarium, aquariumRTD, EExperiment.NavigateCurrents, () => { return new FastNavigation(TimeSpan.FromSeconds(80), new SimpleChunkConfigProducer(CampaignConstants.NavigateCurrents())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(aquarium, aquariumRTD, EExperiment.AquariumCollectTokens, () => {  return new CollectTokens(new SimpleChunkConfigProducer(CampaignConstants.AquariumCollectTokens())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(aquarium, aquariumRTD, EExperiment.AquariumExtraCareful, () => { return new ExtraCareful(new SimpleChunkConfigProducer(CampaignConstants.AquariumExtraCareful())); }, unlockByDefault: false, areTheyAHintSde: false ),
                new FuncExperimentFactory(aquarium, aquariumRTD, EExperiment.EscapeCthulhu, () => {  return new EscapeCthulhu(new SimpleChunkConfigProducer(CampaignConstants.EscapeCthulhu())); }, unlockByDefault:false, areTheyAHintSde: false )                
            };
        #endregion
        #region Ninja
            // Ninja's eleven experiments have no challenge counterparts in AddChallengeFactories.
            // NinjaCollectNotCurseNotThrowers reads CampaignConstants.Lampjohns, another case
            // where the key and the constants method have different names.
            LaboratoryRuntimeData ninjaRTD = _labRuntimeDataByName[ELaboratoryName.Ninja];
            Laboratory ninja = new Laboratory(ELaboratoryName.Ninja, false);
            ninja.ExperimentFactories = new List<ExperimentFactory>
            {
                new FuncExperimentFactory(ninja, ninjaRTD, EExperiment.NinjaHopeless, () => { return new Hopeless(new SimpleChunkConfigProducer(CampaignConstants.NinjaHopeless())); }, unlockByDefault:false, areTheyAHintSde: true ),
                new FuncExperimentFactory(ninja, ninjaRTD, EExperiment.NinjaWarmUp, () => { return new SurviveAndGatherCorn(new SimpleChunkConfigProducer(CampaignConstants.NinjaWarmUp()), 3); }, unlockByDefault:false, areTheyAHintSde:false),
                new FuncExperimentFactory(ninja, ninjaRTD, EExperiment.NinjaDestroyStuff, () => { return new DestroyDojoStuff(new SimpleChunkConfigProducer(CampaignConstants.NinjaDestroyStuff())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(ninja, ninjaRTD, EExperiment.NinjaTraining, () => { return new NinjaTraining(new SimpleChunkConfigProducer(CampaignConstants.NinjaTraining())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(ninja, ninjaRTD, EExperiment.AvoidKillingPandas, () => { return new AvoidKillingPandas(new SimpleChunkConfigProducer(CampaignConstants.AvoidKillingPandas())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(ninja, ninjaRTD, EExperiment.NinjaCollectNotCurseNotThrowers, () => { return new SurviveAndGatherCorn(new SimpleChunkConfigProducer(CampaignConstants.Lampjohns()), 3); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(ninja, ninjaRTD, EExperiment.NinjaPrayToTheShrines, () => { return new PrayToTheShrines(new SimpleChunkConfigProducer(CampaignConstants.PrayToTheShrines())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(ninja, ninjaRTD, EExperiment.NinjaTimeAttack, () => { return new TimeAttack(TimeSpan.FromSeconds(20), new SimpleChunkConfigProducer(CampaignConstants.NinjaTimeAttack())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(ninja, ninjaRTD, EExperiment.NinjaCollectTokens, () => {  return new CollectTokens(new SimpleChunkConfigProducer(CampaignConstants.NinjaCollectTokens())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(ninja, ninjaRTD, EExperiment.NinjaExtraCareful, () => { return new ExtraCareful(new SimpleChunkConfigProducer(CampaignConstants.NinjaExtraCareful())); }, unlockByDefault:false, areTheyAHintSde: false ),
                new FuncExperimentFactory(ninja, ninjaRTD, EExperiment.NinjaMayhem, () => { return new DojoMayhem(new SimpleChunkConfigProducer(CampaignConstants.NinjaMayhem())); }, unlockByDefault:false, areTheyAHintSde: false ),
            };
        #endregion
            // Assigned last, so Laboratories stays null until every lab is built. The order here
            // is the order LabByName scans and AddNonChallengeFactories indexes; the trial lab is
            // not included.
            Laboratories = new List<Laboratory>
            {
                hatchery,
                butchery,
                cemetery,
                military,
                physics,
                aquarium,
                ninja,
            };
        }

        /// <summary>
        /// Linear search of Laboratories by Id. It returns the first match, or null when no lab in
        /// the list has that name, which is the case for ELaboratoryName.Trial as built here. It
        /// throws if called before Laboratories is set, because FirstOrDefault rejects a null
        /// source.
        /// </summary>
        public Laboratory LabByName(ELaboratoryName name)
        {
            return Laboratories.FirstOrDefault(x => x.Id == name);
        }

        /// <summary>
        /// Direct dictionary lookup with no null fallback: an unknown name, including
        /// ELaboratoryName.Trial, throws KeyNotFoundException. The returned object is the same one
        /// held by that lab's factories and by any trial factories that borrow it.
        /// </summary>
        public LaboratoryRuntimeData LabRuntimeDataByName(ELaboratoryName name)
        {
            return _labRuntimeDataByName[name];
        }
    }
}
