/*
 * Keeps the player's persistent progress in IsolatedStorageSettings.ApplicationSettings:
 * preferences, unlocked labs and experiment medals, local achievements, user id, achievement
 * templates and selected skin. LoadDataFromStorage must run before anything else because it binds
 * _settings and fills every collection. It repairs or creates entries that are missing or have the
 * wrong type, and saves once if it changed anything. Later calls change the in-memory objects,
 * write them back under their keys and call Save under _issLock. Unlock rules read the campaign's
 * lab order from GameComponents. In trial mode, medals are copied between the newer trial
 * experiments and the older hatchery ones instead.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using Chicken.Achievements;
using Chicken.Experiments;
using Chicken.Mango;
using Chicken.Screens;
using Jalnonor.Games.Common.Sound;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common;
using WP7ServiceFramework.DataTypes;
using Chicken.Screens.Base;
using Chicken.DLCFramework.Chicken;


namespace Chicken.Storage
{
    public class UserTemplate
    {
        #region Fields

        /// <summary>
        /// Shared game singleton, used here for the trial flag, the campaign lab list, menu screens
        /// and the flags that queue unlock messages.
        /// </summary>
        private GameComponents _components = GameComponents.Instance;

        /// <summary>
        /// Serializes reads and writes of _userId and every settings.Save call. C# locks are
        /// re-entrant, so a save made from inside the same thread does not block.
        /// </summary>
        private object _issLock = new object();

        /// <summary>
        /// Null until LoadDataFromStorage runs, so every member that touches it requires that call
        /// first.
        /// </summary>
        private IsolatedStorageSettings _settings;

        /// <summary>
        /// Keys under which each persisted object sits in _settings. Changing one means the next
        /// load finds nothing under the new key and starts from defaults.
        /// </summary>
        internal const string UserSettingsPath = "UserSettings";
        private const string LaboratoriesPath = "Laboratories";
        private const string ExperimentsPath = "Experiments";
        private const string AchievementsPath = "Achievements";
        private const string LocalAchievementsPath = "LocalAchievements";
        private const string PendingAchievementKeysPath = "PendingAchievementKeys";
        private const string UserIdPath = "ChickenUserId";

        private const string SelectedSkinNamePath = "SelectedSkinName";

        private const string PendingScoresKey = "PendingScores";

        private const string UseIconsInLabViewKey = "UseIconsInLabView";

        public bool IsUsingTouchInput;

        /// <summary>
        /// Loaded or created in LoadAchievementTemplates; the same instance is stored in _settings.
        /// </summary>
        public AchievementsTemplate AchievementsTemplate;

        /// <summary>
        /// Can be null: GetDefaultUserId returns null, so a fresh install has no id until the
        /// UserId setter assigns one.
        /// </summary>
        private ChickenGuid _userId;

        /// <summary>
        /// The lab most recently added by UnlockLab. ShowUnlockLabMessageBox reads it to pick the
        /// description text.
        /// </summary>
        private ELaboratoryName _nextLabName;

        #endregion Fields

        #region Properties

        public Settings Settings { get; private set; }

        /// <summary>
        /// A lab counts as unlocked exactly when its key is present; UnlockLab returns early on an
        /// existing key.
        /// </summary>
        public Dictionary<ELaboratoryName, LaboratoryTemplate> Laboratories { get; private set; }

        /// <summary>
        /// An entry means the experiment is unlocked, and MedalType None means unlocked but not yet
        /// medalled. TryUnlockEndless counts entries, while TryUnlockNextLab counts only entries
        /// with a medal.
        /// </summary>
        public Dictionary<EExperiment, ExperimentTemplate> Experiments { get; private set; }

        public List<string> PendingAchievementKeys { get; private set; }

        public Dictionary<string, CCFAchievement> LocalAchievements { get; private set; }

        public ChickenGuid UserId
        {
            get
            {
                lock (_issLock)
                {
                    return _userId;
                }
            }
            set
            {
                // The new id is persisted after the lock is released, through OnUserIdChanged.
                bool valueHasChanged = false;
                lock (_issLock)
                {
                    // Compares by Guid, not by reference. Assigning a different object with the
                    // same Guid keeps the old instance and skips the save, while any value
                    // replaces a null id.
                    if (_userId == null || !(_userId.Guid == value.Guid))
                    {
                        _userId = value;
                        valueHasChanged = true;
                    }
                }

                if (valueHasChanged)
                {
                    OnUserIdChanged();
                }
            }
        }

        public SelectedChickenSkin SelectedSkin { get; set; }

        /// <summary>
        /// Getter repairs itself: a missing or non-bool entry is overwritten with false in
        /// _settings and false is returned. Neither the getter nor the setter saves, so the value
        /// reaches disk with the next SaveIss.
        /// </summary>
        public bool UseIconsInLabView
        {
            get
            {
                if (!_settings.Contains(UseIconsInLabViewKey) || !(_settings[UseIconsInLabViewKey] is bool))
                {
                    _settings[UseIconsInLabViewKey] = false;
                    return false;
                }
                else
                {
                    return (bool)_settings[UseIconsInLabViewKey];
                }
            }
            set
            {
                _settings[UseIconsInLabViewKey] = value;
            }
        }
        #endregion Properties

        #region Data Methods

        /// <summary>
        /// Must be called once before any other member, since it binds _settings.
        /// </summary>
        public void LoadDataFromStorage()
        {
            _settings = IsolatedStorageSettings.ApplicationSettings;

            // Every loader sets this flag when it creates or replaces an entry, so the repairs are
            // written with a single save at the end.
            bool dirtySettings = false;

            // Order matters: ValidateUserTemplate needs Laboratories and Experiments loaded first.
            // If the stored laboratories fail to cast, both maps are reset, so LoadExperiments
            // then reads back the fresh defaults rather than the earlier progress.
            LoadLocalAchievements(ref dirtySettings);
            LoadUserSettings(ref dirtySettings);
            LoadLaboratories(ref dirtySettings);
            LoadExperiments(ref dirtySettings);
            ValidateUserTemplate(ref dirtySettings);
            LoadUserId(ref dirtySettings);
            LoadAchievementTemplates(ref dirtySettings);
            LoadSelectedSkin();
            if (dirtySettings)
            {
                SaveIss(_settings);
            }
        }

        /// <summary>
        /// Makes sure the Trial and Butchery labs exist. Trial gets HatcherySkin1 here, whereas
        /// GetDefaultLaboratories gives it the hatchery default skin.
        /// </summary>
        private void ValidateUserTemplate(ref bool dirtySettings)
        {
            if (!Laboratories.ContainsKey(ELaboratoryName.Trial))
            {
                Laboratories.Add(ELaboratoryName.Trial, new LaboratoryTemplate(ELaboratorySkin.HatcherySkin1));
                dirtySettings = true;
            }
            if (!Laboratories.ContainsKey(ELaboratoryName.Butchery))
            {
                Laboratories.Add(ELaboratoryName.Butchery, new LaboratoryTemplate(ELaboratorySkin.ButcheryDefault));
                dirtySettings = true;
            }

            if (_components.IsTrial)
            {
                EnsureHatcheryMedalsAreMappedToNewTrial(ref dirtySettings);
            }

            // Every one of these experiments gets an entry with no medal if it is absent. These
            // additions do not set dirtySettings, so they reach disk only when a later save runs.
            EExperiment[] expriments = new EExperiment[] 
            { 
                EExperiment.EatLotsOfCorn, 
                EExperiment.CanChickenSurviveObstacles, 
                EExperiment.CanChickenBePatient, 
                EExperiment.InstantPowerups, 
                EExperiment.UseExtraHelp,
                EExperiment.MultiplierTutorial,
                EExperiment.LongSurvival,
                EExperiment.ButcheryWarmUp,
                EExperiment.AvoidMovingObstacles 
            };
            foreach (EExperiment experiment in expriments)
            {
                if (!Experiments.ContainsKey(experiment))
                {
                    Experiments[experiment] = new ExperimentTemplate() { MedalType = EMedalType.None };
                }
            }
        }

        /// <summary>
        /// Maps the older hatchery medals to the newer trial experiments, so that an older game.xml can still be used.
        /// </summary>
        private void EnsureHatcheryMedalsAreMappedToNewTrial(ref bool dirtySettings)
        {
            // Takes the better medal of the two old hatchery experiments, or None when neither
            // exists.
            EMedalType max = GetMaxMedal(EExperiment.EatLotsOfCorn, EExperiment.CanChickenSurviveObstacles) ?? EMedalType.None;

            // With unlock true, an absent TrialTutorial1 is added even when max is None, which
            // still counts as a change. An existing one is only raised, never lowered. Example:
            // EatLotsOfCorn holds a medal above None, CanChickenSurviveObstacles holds None and
            // TrialTutorial1 holds None. TrialTutorial1 is raised to that medal and TrialTutorial2
            // is unlocked with None.
            if (TryUpdateExperimentMedal(EExperiment.TrialTutorial1, max, true))
            {
                if (max > EMedalType.None)
                {
                    TryUpdateExperimentMedal(EExperiment.TrialTutorial2, EMedalType.None, true);
                }
                dirtySettings = true;
            }

            EMedalType? maxT2 = GetMaxMedal(EExperiment.UseExtraHelp, EExperiment.InstantPowerups);
            // Only a real medal on UseExtraHelp or InstantPowerups is carried over. When it is,
            // TrialTutorial3 and the three demo experiments are opened with no medal.
            if (maxT2 != null && maxT2.Value > EMedalType.None && TryUpdateExperimentMedal(EExperiment.TrialTutorial2, maxT2.Value, true))
            {
                if (maxT2.Value > EMedalType.None)
                {
                    TryUpdateExperimentMedal(EExperiment.TrialTutorial3, EMedalType.None, true);
                    TryUpdateExperimentMedal(EExperiment.Demo1, EMedalType.None, true);
                    TryUpdateExperimentMedal(EExperiment.Demo2, EMedalType.None, true);
                    TryUpdateExperimentMedal(EExperiment.Demo3, EMedalType.None, true);
                }
                dirtySettings = true;
            }

            // MultiplierTutorial's medal maps onto TrialTutorial3, and earning it opens the three
            // demos.
            EMedalType? maxT3 = GetMaxMedal(EExperiment.MultiplierTutorial);
            if (maxT3 != null && maxT3.Value > EMedalType.None && TryUpdateExperimentMedal(EExperiment.TrialTutorial3, maxT3.Value, true))
            {
                TryUpdateExperimentMedal(EExperiment.Demo1, EMedalType.None, true);
                TryUpdateExperimentMedal(EExperiment.Demo2, EMedalType.None, true);
                TryUpdateExperimentMedal(EExperiment.Demo3, EMedalType.None, true);
                dirtySettings = true;
            }
        }

        /// <summary>
        /// Relies on EMedalType ordering, where a larger value is a better medal. Experiments
        /// without an entry are skipped, so the result is null only when none of the given
        /// experiments exist. A present None still yields None.
        /// </summary>
        private EMedalType? GetMaxMedal(params EExperiment[] experiments)
        {
            EMedalType? max = null;
            foreach (var experiment in experiments)
            {
                if (Experiments.ContainsKey(experiment))
                {
                    var experimentMedal = Experiments[experiment];
                    if (max == null || experimentMedal.MedalType > max.Value)
                    {
                        max = experimentMedal.MedalType;
                    }
                }
            }

            return max;
        }

        /// <summary>
        /// Replaces the in-memory and stored preferences and saves at once. This method does not
        /// itself apply volume or mute to the audio engine.
        /// </summary>
        public void UpdateUserSettings(Settings settings)
        {
            Settings = settings;
            if (_settings.Contains(UserSettingsPath))
            {
                _settings[UserSettingsPath] = settings;
            }
            else
            {
                _settings.Add(UserSettingsPath, settings);
            }

            this.SaveIss(_settings);
        }

        /// <summary>
        /// False when achievements are not loaded yet, the key is unknown, or the achievement is
        /// not earned.
        /// </summary>
        public bool IsAchievementUnlocked(string key)
        {
            return LocalAchievements != null && LocalAchievements.ContainsKey(key) && LocalAchievements[key].IsEarned;
        }

        /// <summary>
        /// None both for a locked experiment with no entry and before Experiments is loaded.
        /// </summary>
        public EMedalType MedalForExperiment(EExperiment exp)
        {
            if (Experiments == null || !Experiments.ContainsKey(exp))
            {
                return EMedalType.None;
            }
            else
            {
                return Experiments[exp].MedalType;
            }
        }

        public void UpdateExperimentStatus(EExperiment exName, EMedalType medType)
        {
            // No medal means nothing to record, so a failed attempt changes nothing and saves
            // nothing.
            if (medType == EMedalType.None) return;

            if (!Experiments.ContainsKey(exName))
            {
                // First result for an experiment without an entry: it is stored with the medal and
                // the current time, then the next experiment is unlocked.
                Experiments.Add(exName, new ExperimentTemplate { MedalType = medType, LastDateTimeAMedalWasAchieved = DateTime.Now });
                TryUnlockNextExperiment(exName);
            }
            else
            {
                var exp = Experiments[exName];
                // Captured before the update, so the check below can tell a first medal from an
                // improvement.
                EMedalType oldMedal = exp.MedalType;
                // The timestamp moves only when the medal actually improves; an equal or worse
                // result keeps the old medal and time.
                if (TryUpdateExperimentMedal(exName, medType, false))
                {
                    exp.LastDateTimeAMedalWasAchieved = DateTime.Now;
                }

                // Only the first medal on an unlocked experiment unlocks the next one. Later
                // improvements in trial mode just refresh the trial-to-hatchery mapping, because
                // TryUnlockNextExperiment also runs that mapping in trial.
                if (oldMedal == EMedalType.None)
                {
                    TryUnlockNextExperiment(exName);
                }
                else if (_components.IsTrial)
                {
                    UpdateNewTrialToHatcheryMedalMapping(exName);
                }
            }

            // Persists both maps, since unlocking may have added labs as well as experiments, and
            // refreshes the live tiles.
            SaveExperimentsAndLaboratories();
        }


        /// <summary>
        /// Maps the medals of the newer trial experiments to the older hatchery ones, so that an older game.xml can still be used.
        /// </summary>
        /// <param name="currentExperiment"></param>
        private void UpdateNewTrialToHatcheryMedalMapping(EExperiment currentExperiment)
        {
            // Requires currentExperiment to have an entry, because the indexer throws otherwise;
            // UpdateExperimentStatus adds it first. Experiments other than the three trial
            // tutorials fall through without changes.
            EMedalType medal = Experiments[currentExperiment].MedalType;
            switch (currentExperiment)
            {
                // Copies the medal onto both old hatchery experiments, which are only ever raised,
                // and opens the next trial tutorial with no medal.
                case EExperiment.TrialTutorial1:
                    TryUpdateExperimentMedal(EExperiment.TrialTutorial2, EMedalType.None, true);
                    TryUpdateExperimentMedal(EExperiment.EatLotsOfCorn, medal, true);
                    TryUpdateExperimentMedal(EExperiment.CanChickenSurviveObstacles, medal, true);
                    break;
                case EExperiment.TrialTutorial2:
                    TryUpdateExperimentMedal(EExperiment.TrialTutorial3, EMedalType.None, true);
                    TryUpdateExperimentMedal(EExperiment.Demo1, EMedalType.None, true);
                    TryUpdateExperimentMedal(EExperiment.Demo2, EMedalType.None, true);
                    TryUpdateExperimentMedal(EExperiment.Demo3, EMedalType.None, true);
                    TryUpdateExperimentMedal(EExperiment.InstantPowerups, medal, true);
                    TryUpdateExperimentMedal(EExperiment.UseExtraHelp, medal, true);
                    break;
                case EExperiment.TrialTutorial3:
                    TryUpdateExperimentMedal(EExperiment.MultiplierTutorial, medal, true);
                    break;
            }
        }

        /// <summary>
        /// Unlock the next locked experiment in the current lab
        ///  AND
        /// try to unlock the next lab and its first 2 experiments
        /// </summary>
        /// <param name="currentExperiment"></param>
        private void TryUnlockNextExperiment(EExperiment currentExperiment)
        {
            // Trial mode unlocks no labs or experiments; it only mirrors medals onto the hatchery
            // experiments.
            if (_components.IsTrial)
            {
                UpdateNewTrialToHatcheryMedalMapping(currentExperiment);
                return; //Don't unlock anything in trial
            }

            // Expects the experiment to belong to one of the campaign's labs, because the result
            // is used without a null check. The lab is the first whose non-hopeless factories
            // contain it.
            var currentLab =
                _components.Campaign.Laboratories.FirstOrDefault(
                    x => x.ExperimentFactoriesWithoutHopeless.FirstOrDefault(y => y.Name == currentExperiment) != null);

            // Picks the first factory in campaign order that reports itself locked, so experiments
            // open one at a time in list order.
            var experimentFactory =
                currentLab.ExperimentFactoriesWithoutHopeless.FirstOrDefault(x => x.IsLocked);

            if (experimentFactory != null)
            {
               UnlockExperiment(experimentFactory.Name, currentLab);
            }

            // Runs even when no experiment was left to unlock, so the last medal in a lab can
            // still open the next lab.
            TryUnlockNextLab(currentLab);
        }


        /// <summary>
        /// Returns true only when something changed. A missing entry is added only when unlock is
        /// true, even with a None medal. An existing medal only rises: existing None with medal
        /// None returns false, and a lower medal is ignored.
        /// </summary>
        private bool TryUpdateExperimentMedal(EExperiment experiment, EMedalType medal, bool unlock)
        {
            if (!Experiments.ContainsKey(experiment))
            {
                if (unlock)
                {
                    Experiments.Add(experiment, new ExperimentTemplate { MedalType = medal });
                    return true;
                }
                return false;
            }

            var existentExperiment = Experiments[experiment];
            if (existentExperiment.MedalType < medal)
            {
                existentExperiment.MedalType = medal;
                return true;
            }
            return false;
        }

        private void UnlockExperiment(EExperiment name, Laboratory currentLab)
        {
            // Assigns through the indexer, so an existing entry for this name would be replaced
            // with a None medal.
            this.Experiments[name] = new ExperimentTemplate { MedalType = EMedalType.None };

            // Survival mode is never unlocked for the Hatchery or Trial labs.
            if (currentLab.Id != ELaboratoryName.Hatchery && currentLab.Id != ELaboratoryName.Trial)
            {
                TryUnlockEndless(currentLab);
            }
        }

        /// <summary>
        /// Requires Laboratories to contain currentLab.Id, because the indexer throws otherwise.
        /// </summary>
        private void TryUnlockEndless(Laboratory currentLab)
        {
            if (Laboratories[currentLab.Id].IsEndlessUnlocked)
            {
                return;
            }

            // Counts experiments that have an entry, medalled or not. Survival unlocks on the
            // fourth such match and the loop stops there. Example: with five entries present, the
            // flag is set at the fourth and the fifth is not visited.
            int unlockedExperimentsCount = 0;
            foreach (var experimentFactory in currentLab.ExperimentFactoriesWithoutHopeless)
            {
                if (this.Experiments.ContainsKey(experimentFactory.Name))
                {
                    unlockedExperimentsCount++;
                }
                if (unlockedExperimentsCount > 3)
                {
                    Laboratories[currentLab.Id].IsEndlessUnlocked = true;
                    _components.HasNewUnlockEndlessMessage = true;
                    break;
                }
            }
        }

        private void TryUnlockNextLab(Laboratory currentLab)
        {
            // Only experiments with a medal other than None count as played.
            var totalExperimentCount = currentLab.ExperimentFactoriesWithoutHopeless.Count;
            var playedExperimentCount = 0;
            foreach (var experimentFactory in currentLab.ExperimentFactoriesWithoutHopeless)
            {
                if (Experiments.ContainsKey(experimentFactory.Name) && Experiments[experimentFactory.Name].MedalType != EMedalType.None)
                {
                    playedExperimentCount++;
                }
            }

            // The next lab opens once at most one experiment here lacks a medal. Example: with 6
            // experiments and 5 medalled, 6 - 5 = 1 and the lab unlocks.
            if (totalExperimentCount - playedExperimentCount <= 1)
            {
                UnlockNextLab(currentLab);
            }
        }

        /// <summary>
        /// Unlock first 2 experiments of the next lab and add next lab to the list of user labs
        /// </summary>
        /// <param name="currentLab"></param>
        private void UnlockNextLab(Laboratory currentLab)
        {
            // Ninja is treated as the final lab, so nothing follows it.
            if (currentLab.Id == ELaboratoryName.Ninja) //Don't unlock anything
            {
                return;
            }

            // Uses the campaign list order; currentLab must be in the list and not be its last
            // entry, or the index lookup fails.
            var labs = _components.Campaign.Laboratories;
            var currentLabIndex = labs.IndexOf(currentLab);
            var nextLab = labs[currentLabIndex + 1].Id;
            UnlockLab(nextLab, true);
        }

        /// <summary>
        /// Returns early when the lab is already unlocked, so repeat calls raise no message, update
        /// no screens and do not save.
        /// </summary>
        public void UnlockLab(ELaboratoryName nextLab, bool showMessageBox)
        {
            if (Laboratories.ContainsKey(nextLab))
            {
                return;
            }
            Laboratories.Add(nextLab, new LaboratoryTemplate(DefaultSkinForLab(nextLab)));

            // The lab must exist in the campaign with at least two non-hopeless experiments. The
            // first two are opened with no medal, replacing any entries they already had.
            var nextLabInfo = _components.Campaign.Laboratories.FirstOrDefault(x => x.Id == nextLab);
            for (int i = 0; i < 2; i++)
            {
                this.Experiments[nextLabInfo.ExperimentFactoriesWithoutHopeless[i].Name] = new ExperimentTemplate { MedalType = EMedalType.None };
            }

            // Only sets a flag; the dialog appears later when ShowUnlockLabMessageBox runs and
            // clears it.
            if (showMessageBox)
            {
                _components.HasNewUnlockLabMessage = true;
            }

            _nextLabName = nextLab;

            // When the menu screens are already loaded, the new lab is added to the live lab and
            // campaign screens so it shows without reloading them.
            if (_components.MenuScreensGroup.Loaded)
            {
                var labsScreen = _components.MenuScreensGroup[EScreen.Laboratories] as LaboratoriesScreen;
                if (labsScreen != null)
                {
                    labsScreen.TryCreateLabUnlocked(nextLab);
                }

                var campaignScreen = _components.MenuScreensGroup[EScreen.Campaign] as CampaignScreen;
                if (campaignScreen != null)
                {
                    campaignScreen.CreateCampaignPage(nextLabInfo);
                }

                labsScreen.SetNewLabToShow(nextLab);
            }
            // Saves the laboratories and refreshes the live tiles.
            SaveLaboratories();
        }

        public void ShowUnlockLabMessageBox()
        {
            // The resource key joins a fixed prefix with the lab's enum name; for Butchery it
            // looks up LabUnlockDescriptionButchery in the current culture.
            string labName = Strings.ResourceManager.GetString("LabUnlockDescription" + _nextLabName, Strings.Culture);
            MessageBoxScreen.Show(
                Strings.LaboratoryUnlocked,
                labName,
                "HappyChicken",
                "BtnOkay",
                null,
                Strings.Ok.ToUpper() + ", " + Strings.Cool.ToUpper(),
                null,
                null,
                null,
                0.0f,
                0.4f,
                MessageBoxScreen.EMessageBoxType.MBTYPE_1_BUTTON,
                MessageBoxScreen.EDocumentTitles.RESOURCE_IDS);

            // Cleared after showing, so the pending unlock message is shown once.
            _components.HasNewUnlockLabMessage = false;
        }

        public void ShowEndlessUnlockedMessageBox()
        {
            MessageBoxScreen.Show(
                Strings.SurvivalModeUnlockedTitle,
                Strings.SurvivalModeUnlockedDescription,
                "HappyChicken",
                "BtnOkay",
                null,
                Strings.Ok.ToUpper() + ", " + Strings.Cool.ToUpper(),
                null,
                null,
                null,
                0.0f,
                0.4f,
                MessageBoxScreen.EMessageBoxType.MBTYPE_1_BUTTON,
                MessageBoxScreen.EDocumentTitles.RESOURCE_IDS);

            // Cleared after showing, so the survival unlock message is shown once.
            _components.HasNewUnlockEndlessMessage = false;
        }

        /// <summary>
        /// A missing or wrongly typed entry falls back to the default skin. It does not set the
        /// dirty flag, so that default is written with the next save.
        /// </summary>
        private void LoadSelectedSkin()
        {
            if (_settings.Contains(SelectedSkinNamePath))
            {
                SelectedSkin = (_settings[SelectedSkinNamePath]) as SelectedChickenSkin;
                if (SelectedSkin != null)
                    return;
            }

            CreateSelectedSkinName();
        }

        private void CreateSelectedSkinName()
        {
            SelectedSkin = new SelectedChickenSkin { Id = CCFDLCConstants.DefaultSkinId };  //default skin

            _settings[SelectedSkinNamePath] = SelectedSkin;
        }

        /// <summary>
        /// Writes the new id and saves immediately, outside the batched save of
        /// LoadDataFromStorage.
        /// </summary>
        private void OnUserIdChanged()
        {
            _settings[UserIdPath] = _userId;
            this.SaveIss(_settings);
        }

        /// <summary>
        /// A missing or wrongly typed entry is rebuilt from the achievement manager's key list with
        /// nothing earned.
        /// </summary>
        private void LoadLocalAchievements(ref bool dirtySettings)
        {
            if (_settings.Contains(LocalAchievementsPath))
            {
                this.LocalAchievements = _settings[LocalAchievementsPath] as Dictionary<string, CCFAchievement>;
                if (this.LocalAchievements == null)
                {
                    InitLocalAchievements();

                    dirtySettings = true;
                }
            }
            else
            {
                InitLocalAchievements();

                dirtySettings = true;
            }
        }

        private void InitLocalAchievements()
        {
            var localAchievements = GetDefaultLocalAchievements();

            _settings[LocalAchievementsPath] = localAchievements;
            this.LocalAchievements = localAchievements;
        }

        /// <summary>
        /// Creates a dictionary of achievements that will be saved locally and will be used to show earned achievements
        /// </summary>
        private Dictionary<string, CCFAchievement> GetDefaultLocalAchievements()
        {
            // One entry for each known achievement key; a repeated key keeps its last value
            // because assignment goes through the indexer.
            var localAchievements = new Dictionary<string, CCFAchievement>();

            foreach (string achievementKey in AchievementManager.AchievementKeys)
            {
                localAchievements[achievementKey] = GetLocalAchievement(achievementKey);
            }

            return localAchievements;
        }

        private CCFAchievement GetLocalAchievement(string key)
        {
            string name;
            string howToComplete;
            try
            {
                // Text comes from resources named after the key, so key X reads X_NAME and
                // X_HOWTO. A missing resource gives null from GetString, while an exception during
                // lookup leaves both texts empty.
                name = Strings.ResourceManager.GetString(key + "_NAME", Strings.Culture);
                howToComplete = Strings.ResourceManager.GetString(key + "_HOWTO", Strings.Culture);
            }
            catch (Exception)
            {
                name = "";
                howToComplete = "";
            }

            var local = new CCFAchievement
            {
                Key = key,
                PercentComplete = 0.0,
                IsEarned = false,
                Name = name,
                Description = howToComplete
            };
            return local;
        }

        /// <summary>
        /// Requires LocalAchievements to be loaded. A key missing from the local map gets an entry
        /// first, so any key can be awarded.
        /// </summary>
        public void AwardAchievement(string key)
        {
            if (!LocalAchievements.ContainsKey(key))
            {
                LocalAchievements[key] = GetLocalAchievement(key);
            }
            var localAch = LocalAchievements[key];
            // Awarding twice is a no-op, so the notification and the save happen only the first
            // time.
            if (localAch.IsEarned) return;

            localAch.IsEarned = true;
            localAch.PercentComplete = 1.0;
            LocalAchievements[key] = localAch;

            // Stored back and saved immediately so an earned achievement is not lost if the game
            // exits.
            _settings[LocalAchievementsPath] = LocalAchievements;

            this.SaveIss(_settings);
            var gc = GameComponents.Instance;
            gc.NotificationControl.AddAchievement(localAch.Name, true);
        }

        /// <summary>
        /// A stored value of the wrong type resets laboratories as well as experiments, so lab
        /// progress is discarded with it. A missing entry gets the defaults alone.
        /// </summary>
        private void LoadExperiments(ref bool dirtySettings)
        {
            if (_settings.Contains(ExperimentsPath))
            {
                this.Experiments = _settings[ExperimentsPath] as Dictionary<EExperiment, ExperimentTemplate>;
                if (this.Experiments == null)
                {
                    ResetLabsAndExperiments();

                    dirtySettings = true;
                }
            }
            else
            {
                var experimentss = GetDefaultExperiments();

                _settings.Add(ExperimentsPath, experimentss);
                dirtySettings = true;
                this.Experiments = experimentss;
            }
        }

        /// <summary>
        /// Same shape as LoadExperiments: a stored value of the wrong type resets both maps, and a
        /// missing entry gets the default labs.
        /// </summary>
        private void LoadLaboratories(ref bool dirtySettings)
        {
            if (_settings.Contains(LaboratoriesPath))
            {
                Laboratories =
                    _settings[LaboratoriesPath] as Dictionary<ELaboratoryName, LaboratoryTemplate>;
                if (Laboratories == null)
                {
                    ResetLabsAndExperiments();

                    dirtySettings = true;
                }
            }
            else
            {
                var laboratoriess = GetDefaultLaboratories();

                _settings.Add(LaboratoriesPath, laboratoriess);
                dirtySettings = true;
                Laboratories = laboratoriess;
            }
        }

        /// <summary>
        /// Does not save; the loaders that call it set dirtySettings so the reset is written at the
        /// end of loading.
        /// </summary>
        private void ResetLabsAndExperiments()
        {
            var laboratoriess = GetDefaultLaboratories();
            var experiments = GetDefaultExperiments();
            _settings[LaboratoriesPath] = laboratoriess;
            _settings[ExperimentsPath] = experiments;
            Laboratories = laboratoriess;
            Experiments = experiments;
        }

        private void LoadUserSettings(ref bool dirtySettings)
        {
            // A stored value of the wrong type is replaced through SetDefaultSettings, which saves
            // at once instead of setting the dirty flag.
            if (_settings.Contains(UserSettingsPath))
            {
                Settings = (_settings[UserSettingsPath]) as Settings;
                if (Settings == null)
                {
                    SetDefaultSettings();
                }
            }
            else
            {
                Settings settings = GetDefaultSettings();
                _settings.Add(UserSettingsPath, settings);
                dirtySettings = true;
                Settings = settings;
            }

            // Volumes are clamped before use, so a stored 1.3 plays at 1.0 and -0.2 at 0.0. Mute
            // is applied to both effects and music.
            SoundEngine.Volume = MathHelper.Clamp(Settings.EffectsVolume, 0.0f, 1.0f);
            GameComponents.Instance.Audio.Soundtrack.Volume = MathHelper.Clamp(Settings.MusicVolume, 0.0f, 1.0f);
            SoundEngine.IsMute = Settings.MuteAllSounds;
            GameComponents.Instance.Audio.Soundtrack.IsMute = Settings.MuteAllSounds;
        }

        private void SetDefaultSettings()
        {
            var settings = GetDefaultSettings();

            _settings[UserSettingsPath] = settings;
            this.SaveIss(_settings);
            Settings = settings;
        }

        
        /// <summary>
        /// Because GetDefaultUserId returns null, a missing or unreadable id is stored as null. A
        /// stored null also fails the cast, so each load without a real id rewrites it and marks
        /// the settings dirty.
        /// </summary>
        private void LoadUserId(ref bool dirtySettings)
        {
            if (_settings.Contains(UserIdPath))
            {
                _userId = (_settings[UserIdPath]) as ChickenGuid;
                if (_userId == null)
                {
                    _userId = GetDefaultUserId();
                    _settings[UserIdPath] = _userId;
                    dirtySettings = true;
                }
            }
            else
            {
                var userId = GetDefaultUserId();

                _settings.Add(UserIdPath, userId);
                dirtySettings = true;
                _userId = userId;
            }
        }

        /// <summary>
        /// Loads the achievement templates from the settings or creates new ones.
        /// </summary>
        private void LoadAchievementTemplates(ref bool dirtySettings)
        {
            if (_settings.Contains(AchievementsPath))
            {
                AchievementsTemplate = (_settings[AchievementsPath]) as AchievementsTemplate;
                if (AchievementsTemplate == null)
                {
                    AchievementsTemplate = new AchievementsTemplate();
                    _settings[AchievementsPath] = AchievementsTemplate;
                    dirtySettings = true;
                }
            }
            else
            {
                AchievementsTemplate = new AchievementsTemplate();
                _settings.Add(AchievementsPath, AchievementsTemplate);
                dirtySettings = true;
            }
        }

        #endregion Data Methods

        #region Default Data

        /// <summary>
        /// Marks the ninja, alien, knight and vampire skins as unlocked and the bundle as locked.
        /// </summary>
        private Dictionary<int, bool> GetDefaultSkinsUnlockStatus()
        {
            Dictionary<int, bool> skinsUnlockStatus = new Dictionary<int, bool>
            {
                { CCFDLCConstants.NinjaSkinId, true },
                { CCFDLCConstants.AlienSkinId, true },
                { CCFDLCConstants.KnightSkinId , true },
                { CCFDLCConstants.VampireSkinId, true },
                { CCFDLCConstants.BundleId, false }
            };

            return skinsUnlockStatus;
        }

        private ChickenGuid GetDefaultUserId()
        {
            return null;
        }

        /// <summary>
        /// TrialTutorial1 plus the nine experiments that ValidateUserTemplate also guarantees, all
        /// with no medal.
        /// </summary>
        private Dictionary<EExperiment, ExperimentTemplate> GetDefaultExperiments()
        {
            Dictionary<EExperiment, ExperimentTemplate> experiments = new Dictionary<EExperiment, ExperimentTemplate>();
            experiments.Add(EExperiment.TrialTutorial1, new ExperimentTemplate { MedalType = EMedalType.None });
            experiments.Add(EExperiment.EatLotsOfCorn, new ExperimentTemplate { MedalType = EMedalType.None });
            experiments.Add(EExperiment.CanChickenSurviveObstacles, new ExperimentTemplate { MedalType = EMedalType.None });
            experiments.Add(EExperiment.CanChickenBePatient, new ExperimentTemplate { MedalType = EMedalType.None });
            experiments.Add(EExperiment.InstantPowerups, new ExperimentTemplate { MedalType = EMedalType.None });
            experiments.Add(EExperiment.UseExtraHelp, new ExperimentTemplate { MedalType = EMedalType.None });
            experiments.Add(EExperiment.MultiplierTutorial, new ExperimentTemplate { MedalType = EMedalType.None });
            experiments.Add(EExperiment.LongSurvival, new ExperimentTemplate { MedalType = EMedalType.None });
            experiments.Add(EExperiment.ButcheryWarmUp, new ExperimentTemplate { MedalType = EMedalType.None });
            experiments.Add(EExperiment.AvoidMovingObstacles, new ExperimentTemplate { MedalType = EMedalType.None });

            return experiments;
        }

        /// <summary>
        /// Trial and Hatchery both start with the hatchery default skin; Butchery gets its own.
        /// </summary>
        private Dictionary<ELaboratoryName, LaboratoryTemplate> GetDefaultLaboratories()
        {
            Dictionary<ELaboratoryName, LaboratoryTemplate> laboratories = new Dictionary<ELaboratoryName, LaboratoryTemplate>
            {
                { ELaboratoryName.Trial, new LaboratoryTemplate(this.DefaultSkinForLab(ELaboratoryName.Hatchery)) },
                { ELaboratoryName.Hatchery, new LaboratoryTemplate(this.DefaultSkinForLab(ELaboratoryName.Hatchery)) },
                { ELaboratoryName.Butchery, new LaboratoryTemplate(ELaboratorySkin.ButcheryDefault) }
            };

            return laboratories;
        }

        private Settings GetDefaultSettings()
        {
            return new Settings();
        }

        private List<string> GetDefaultAchievementKeys()
        {
            return new List<string>();
        }

        /// <summary>
        /// Labs with no case here, such as Trial or Ninja, fall back to the hatchery default skin.
        /// </summary>
        private ELaboratorySkin DefaultSkinForLab(ELaboratoryName name)
        {
            switch (name)
            {
                case ELaboratoryName.Hatchery:
                    return ELaboratorySkin.HatcheryDefault;
                case ELaboratoryName.Butchery:
                    return ELaboratorySkin.ButcheryDefault;
                case ELaboratoryName.Cemetery:
                    return ELaboratorySkin.CemeteryDefault;
                case ELaboratoryName.Military:
                    return ELaboratorySkin.MilitaryDefault;
                case ELaboratoryName.Physics:
                    return ELaboratorySkin.PhysicsDefault;
                default:
                    return ELaboratorySkin.HatcheryDefault;
            }
        }

        #endregion Default Data

        #region Iss Methods

        private void SaveLaboratories()
        {
            _settings[LaboratoriesPath] = Laboratories;
            this.SaveIss(_settings);
            // Live tiles are refreshed after each save so they reflect the new unlock state.
            TilesHelper.RefreshAllTiles();
        }

        private void SaveExperimentsAndLaboratories()
        {
            _settings[ExperimentsPath] = Experiments;
            _settings[LaboratoriesPath] = Laboratories;
            SaveIss(_settings);

            TilesHelper.RefreshAllTiles();
        }

        /// <summary>
        /// Public entry for callers that changed stored objects directly and need them written.
        /// </summary>
        public void SaveIss()
        {
            this.SaveIss(_settings);
        }

        /// <summary>
        /// The lock keeps concurrent saves from overlapping. Storage errors and
        /// InvalidOperationException are swallowed, so a failed save leaves the changes only in
        /// memory until a later save succeeds.
        /// </summary>
        private void SaveIss(IsolatedStorageSettings settings)
        {
            try
            {
                lock (_issLock)
                {
                    settings.Save();
                }
            }
            catch (IsolatedStorageException)
            {
                //do nothing. this is extremely rare
            }
            catch (InvalidOperationException)
            {
                //do nothing, saving Iss from multiple event handlers might give rise to this exception.
            }
        }

        #endregion Iss Methods

        #region Events

        /// <summary>
        /// Event data carrying the new user id.
        /// </summary>
        public class UserIdChangedEventArgs : EventArgs
        {
            public ChickenGuid NewUserId;
        }

        #endregion
    }
}
