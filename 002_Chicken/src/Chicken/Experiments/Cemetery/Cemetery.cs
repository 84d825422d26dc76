/*
 * Defines cemetery-themed experiments. Each one counts a measured quantity into
 * ExperimentProgressCounter, either by hooking a static game event or by polling active effects in
 * Update, and mirrors that count on its progress drawer. The quantities are witches avoided,
 * edible collectibles eaten, HypnoChicken effects added, seconds spent under Poison or Fire, and
 * holy-cross hits. SurvivePoxes differs: it reapplies a growing list of effects. When the run
 * finishes, most of these experiments validate a medal from the game score only once their count
 * reaches the bronze threshold, while SurvivePoxes validates without that check. Effect lists and
 * timers are stored as gameplay data when the game is deactivated and read back when it is
 * activated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Collectibles;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Obstacles;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Motions.DataTypes;
using Chicken.Obstacles.Cemetery;
using Chicken.Effects;
using Chicken.Effects.Cemetery;
using Chicken.Extensions;

namespace Chicken.Experiments.Cemetery
{
    /// <summary>
    /// Counts the witches the chicken gets past, using the static follower-obstacle avoided event.
    /// </summary>
    class CanChickenAvoidWitches : Experiment
    {
        CountProgressDrawer _countDrawer;
        /// <summary>
        /// Every change to the counter goes through this setter, which keeps the drawn count equal
        /// to the stored value.
        /// </summary>
        public override int ExperimentProgressCounter //witches avoided
        {
            get { return base.ExperimentProgressCounter; }
            set
            {
                base.ExperimentProgressCounter = value;
                _countDrawer.UpdateCount(value);
            }
        }

        public CanChickenAvoidWitches(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _countDrawer = new CountProgressDrawer();
        }
        public override void RestartExperiment()
        {
            base.RestartExperiment();
            // Resets through the override rather than through base, so the drawer also shows 0
            // after a restart.
            ExperimentProgressCounter = 0;
        }
        public override void InitResultsAnimationClip(Motions.ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            // Replaces the image in the results clip's count_item layer with the witch preview.
            renderer.ReplaceLayerValue(LayerType.Image, "count_item", "witch_preview");
        }
        public override void LoadContent(ISpriteSheet sheet)
        {
            _countDrawer.CountItem = sheet.GetSprite("witch_preview_item");
            base.LoadContent(sheet);
        }

        #region Events Handling
        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            // The event is static, so the delegate keeps this instance reachable and keeps calling
            // it until UnregisterHandlers removes it.
            FollowerObstacle.FollowerObstacleSuccessfullyAvoided += Witch_FollowerObstacleSuccessfullyAvoided;
        }
        private void Witch_FollowerObstacleSuccessfullyAvoided(FollowerObstacle fo)
        {
            // Other follower obstacles raise the same event, so only those named Witch are
            // counted.
            if (fo.Name == EObstacle.Witch)
            {
                this.ExperimentProgressCounter++;
            }
        }
        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            FollowerObstacle.FollowerObstacleSuccessfullyAvoided -= Witch_FollowerObstacleSuccessfullyAvoided;
        }
        public override void OnFinished()
        {
            base.OnFinished();
            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
            // The witch count only decides whether validation happens; the medal itself comes from
            // the game score. With a BronzeScore of 10, a count of 9 validates nothing, however
            // high the score.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
                ValidateHypothesis(MedalFromScore(gameplayScreen.ScoreKeeper.Score));
        }
        #endregion
    }

    /// <summary>
    /// Counts edible collectibles eaten while the FrankenCorn effect is kept active. Healing at
    /// checkpoints is turned off for this experiment.
    /// </summary>
    class CanChickenCreateLife : Experiment
    {
        CountProgressDrawer _progressDrawer;
        public override bool CanHealChickenAtCheckpoint
        {
            get { return false; }
        }
        public override int ExperimentProgressCounter //corn eaten
        {
            get { return base.ExperimentProgressCounter; }
            set
            {
                base.ExperimentProgressCounter = value;
                _progressDrawer.UpdateCount(value);
            }
        }

        public CanChickenCreateLife(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _progressDrawer = new CountProgressDrawer();
        }
        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _progressDrawer.CountItem = sheet.GetSprite("FrankenCornCorn");
        }
        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();
            ActivateFrankenCorn();
        }

        #region Events Handling
        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            CollectibleFactory.Collected += Corn_Collected;
        }
        private void Corn_Collected(CollectibleFactory collectible)
        {
            // Collectibles that are not edible raise the same Collected event but are not counted.
            if (collectible.IsEdible)
            {
                this.ExperimentProgressCounter++;
            }
        }
        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            CollectibleFactory.Collected -= Corn_Collected;
        }
        #endregion

        #region Handling Frankencorn logic
        public override void OnRestartFromLastCheckpoint()
        {
            base.OnRestartFromLastCheckpoint();
            // FrankenCorn is added again after a restart from the last checkpoint, as it is after
            // initialization and reactivation.
            ActivateFrankenCorn();
        }
        private void ActivateFrankenCorn()
        {
            GameplayScreen currentScreen = GameComponents.Instance.GameplayScreen;
            var collEffectManager = currentScreen.CollectibleEffectManager;
            // Looks up the shared FrankenCorn instance in EffectsContainer and tries to add it to
            // the collectible effect manager.
            collEffectManager.TryAddEffect(currentScreen.EffectsContainer[EEffect.FrankenCorn], true, true);
        }
        public override void OnFinished()
        {
            base.OnFinished();
            // Same gate as the other counters: the corn count must reach BronzeScore before a
            // medal is worked out from the game score.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
                ValidateHypothesis(MedalFromScore(GameComponents.Instance.GameplayScreen.ScoreKeeper.Score));
        }
        public override void OnActivated()
        {
            base.OnActivated();
            ActivateFrankenCorn();
        }
        public override void InitResultsAnimationClip(Motions.ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            renderer.ReplaceLayerValue(LayerType.Image, "count_item", "franken_corn");
        }
        #endregion
    }

    /// <summary>
    /// Counts how many times the HypnoChicken effect is added.
    /// </summary>
    class ChickenHypnosis : Experiment
    {
        CountProgressDrawer _countDrawer;
        public override int ExperimentProgressCounter
        {
            get { return base.ExperimentProgressCounter; }
            set
            {
                base.ExperimentProgressCounter = value;
                // Keeps the drawer in step with every change to the counter.
                _countDrawer.UpdateCount(value);
            }
        }

        public ChickenHypnosis(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _countDrawer = new CountProgressDrawer();
        }
        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _countDrawer.CountItem = sheet.GetSprite("HypnoChicken");
            ((RenderElement2D)_countDrawer.CountItem).Scale = new Microsoft.Xna.Framework.Vector2(.8f);
        }

        #region Events Handling
        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            CollectibleFactory.EffectAdded += CollectibleFactory_EffectAdded;
        }
        void CollectibleFactory_EffectAdded(CollectibleEffect ce)
        {
            // All collectible effects raise EffectAdded, so the name filter keeps this count to
            // HypnoChicken alone.
            if (ce.Name == EEffect.HypnoChicken)
            {
                ExperimentProgressCounter++;
            }
        }
        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            CollectibleFactory.EffectAdded -= CollectibleFactory_EffectAdded;
        }
        public override void OnFinished()
        {
            base.OnFinished();
            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
                ValidateHypothesis(MedalFromScore(gameplayScreen.ScoreKeeper.Score));
        }
        #endregion

        public override void InitResultsAnimationClip(Motions.ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            renderer.ReplaceLayerValue(LayerType.Image, "count_item", "HypnoChickenMotion");
        }
    }

    /// <summary>
    /// Adds up the seconds during which the Poison effect is active and the chicken is alive.
    /// </summary>
    class DoesChickenLikeRasputin : Experiment
    {
        TimeProgressDrawer _countDrawer;
        float _secondsPoisoned;
        /// <summary>
        /// The setter pushes the exact seconds to the drawer and a rounded copy into
        /// ExperimentProgressCounter. Math.Round rounds halves to even, so 2.4 gives 2, 2.5 gives 2
        /// and 3.5 gives 4.
        /// </summary>
        private float SecondsOnPoison
        {
            get { return _secondsPoisoned; }
            set
            {
                _secondsPoisoned = value;
                _countDrawer.UpdateSeconds(value);
                ExperimentProgressCounter = (int)System.Math.Round(value);
            }
        }
        GameComponents _components = GameComponents.Instance;

        public DoesChickenLikeRasputin(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _countDrawer = new TimeProgressDrawer(EFont.CartonSixReallyLarge, 3, 2);
        }
        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();
            // Resets through the property, so the drawer and the counter also go back to 0.
            SecondsOnPoison = 0f;
        }
        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _countDrawer.Sprite = sheet.GetSprite("Poison");
            ((RenderElement2D)_countDrawer.Sprite).Scale = new Microsoft.Xna.Framework.Vector2(.8f);
        }
        public override void Update(Microsoft.Xna.Framework.GameTime time)
        {
            base.Update(time);
            GameplayScreen gameplayScreen = _components.GameplayScreen;
            // Time only builds up while both conditions hold, so time spent poisoned after death
            // adds nothing.
            if (gameplayScreen.CollectibleEffectManager.GetEffectForName(EEffect.Poison) != null && !gameplayScreen.TestSubject.IsDead)
            {
                // Adds each frame's elapsed seconds, so 60 frames of about 0.0167 s add about 1
                // second.
                SecondsOnPoison += time.ElapsedSeconds();
            }
        }
        public override void OnDeactivated()
        {
            base.OnDeactivated();
            this.StoreGameplayData("PoisonSeconds", SecondsOnPoison);
        }
        public override void OnActivated()
        {
            base.OnActivated();
            // Restores through the property, so the drawer and the counter match the stored
            // seconds. The default is 0 when nothing was stored.
            SecondsOnPoison = this.GetTombstonedOrDefault("PoisonSeconds", 0f, true);
        }
        public override void OnFinished()
        {
            base.OnFinished();
            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;

            // Compares the unrounded seconds, not the counter. With a BronzeScore of 10, 9.6
            // seconds fails even though the counter shows 10.
            if (SecondsOnPoison >= Factory.Descriptions.BronzeScore)
                ValidateHypothesis(MedalFromScore(gameplayScreen.ScoreKeeper.Score));
        }
        public override void InitResultsAnimationClip(Motions.ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            renderer.ReplaceLayerValue(LayerType.Image, "count_item", "poisoned_chick_time");
        }
    }

    /// <summary>
    /// Adds up the seconds during which the Fire effect is active and the chicken is alive,
    /// mirroring DoesChickenLikeRasputin.
    /// </summary>
    class IsChickenAfraidOfFire : Experiment
    {
        TimeProgressDrawer _progressDrawer;
        float _secondsOnFire;
        /// <summary>
        /// The setter updates the drawer and stores the rounded seconds (half to even) in
        /// ExperimentProgressCounter.
        /// </summary>
        private float SecondsOnFire
        {
            get { return _secondsOnFire; }
            set
            {
                _secondsOnFire = value;
                _progressDrawer.UpdateSeconds(value);
                ExperimentProgressCounter = (int)System.Math.Round(value);
            }
        }
        GameComponents _components = GameComponents.Instance;

        public IsChickenAfraidOfFire(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _progressDrawer = new TimeProgressDrawer(EFont.CartonSixReallyLarge, 3, 2);
        }
        public override void Update(Microsoft.Xna.Framework.GameTime time)
        {
            base.Update(time);
            if (ChickenIsOnFire())
            {
                float seconds = time.ElapsedSeconds();
                // Each frame spent on fire adds that frame's elapsed time through the setter, so
                // the drawer and the counter follow.
                SecondsOnFire += seconds;
            }
        }
        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _progressDrawer.Sprite = sheet.GetSprite("fire_item");
        }
        private bool ChickenIsOnFire()
        {
            GameplayScreen gameplayScreen = _components.GameplayScreen;
            // Both conditions must hold, so a dead chicken with the Fire effect still active adds
            // no time.
            return (gameplayScreen.CollectibleEffectManager.GetEffectForName(EEffect.Fire) != null
                && !gameplayScreen.TestSubject.IsDead);
        }
        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();
            SecondsOnFire = 0.0f;
        }
        public override void OnFinished()
        {
            base.OnFinished();
            if (SecondsOnFire >= Factory.Descriptions.BronzeScore)
            {
                GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
                ValidateHypothesis(MedalFromScore(gameplayScreen.ScoreKeeper.Score));
            }
        }
        public override void OnDeactivated()
        {
            base.OnDeactivated();
            // Stores the backing field under FireSeconds, the key that OnActivated reads.
            this.StoreGameplayData("FireSeconds", _secondsOnFire);
        }
        public override void OnActivated()
        {
            base.OnActivated();
            // The stored value is only written over the current time when one exists; otherwise
            // the current time stays as it is.
            if (this.HasTombstonedData("FireSeconds"))
            {
                _secondsOnFire = this.GetTombstonedOrDefault("FireSeconds", 0.0f, true);
            }
        }
        public override void InitResultsAnimationClip(Motions.ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            renderer.ReplaceLayerValue(LayerType.Image, "count_item", "burning_chick_time");
        }
    }

    /// <summary>
    /// Keeps a list of effects that starts with FrankenCorn and grows by one at each checkpoint.
    /// The list is reapplied after a death and after reactivation. Healing at checkpoints is off.
    /// </summary>
    class SurvivePoxes : SurviveAndGatherCorn
    {
        /// <summary>
        /// Used only as the list's starting capacity; a List grows past it, so this is not a limit
        /// on the number of effects.
        /// </summary>
        const int MaxEffectCount = 5;
        List<EEffect> _activatedEffects;
        GameComponents _components = GameComponents.Instance;
        /// <summary>
        /// Set in OnDeath and cleared by the next Update after the effects have been reapplied.
        /// </summary>
        bool _justDied;

        public SurvivePoxes(IChunkConfigProducer iccp)
            : base(iccp, 3)
        {
            _activatedEffects = new List<EEffect>(MaxEffectCount);
        }
        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();
            _justDied = false;
            _activatedEffects.Clear();
            // Every run starts with FrankenCorn as the only effect in the list.
            _activatedEffects.Add(EEffect.FrankenCorn);

            // Start the game with a clean collectible effect manager.
            _components.GameplayScreen.CollectibleEffectManager.Reset();

            // Applied after the Reset, so the manager holds only the listed effects.
            ApplyEffects(_activatedEffects);
        }
        public override void OnCheckpoint()
        {
            base.OnCheckpoint();

            EEffect effectToAdd = default(EEffect);
            // Chunk 1 adds CollectibleLiar; chunk 2 and every other chunk add Lantern. Checkpoints
            // in chunks 1 and then 2 leave the list as FrankenCorn, CollectibleLiar, Lantern.
            switch (_components.GameplayScreen.EnvironmentLevel.CurrentChunkID)
            {
                case 1:
                    effectToAdd = EEffect.CollectibleLiar;
                    break;
                case 2:
                    effectToAdd = EEffect.Lantern;
                    break;
                default:
                    effectToAdd = EEffect.Lantern;
                    break;
            }

            // Recording the effect in the list lets later reapplications include it; it is also
            // applied at once.
            _activatedEffects.Add(effectToAdd);
            ApplyEffect(effectToAdd);
        }
        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            base.Update(gameTime);

            // The reapplication is put off to the frame after the death instead of running inside
            // OnDeath.
            if (_justDied)
            {
                ApplyEffects(_activatedEffects);
                _justDied = false;
            }
        }
        public override void OnDeath()
        {
            base.OnDeath();

            // The flag is only set while lives remain, so the death that ends the run triggers no
            // reapplication.
            _justDied = _components.GameplayScreen.TestSubject.NumberOfLives > 0;
        }
        public override void OnFinished()
        {
            base.OnFinished();
            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
            // Unlike the other experiments here, no threshold is checked: a finished run always
            // validates the medal for its score.
            ValidateHypothesis(MedalFromScore(gameplayScreen.ScoreKeeper.Score));
        }

        public override bool CanHealChickenAtCheckpoint
        {
            get { return false; }
        }

        void ApplyEffects(IEnumerable<EEffect> effects)
        {
            GameplayScreen gameplayScreen = _components.GameplayScreen;
            CollectibleEffect effect;
            foreach (var effectName in effects)
            {
                effect = gameplayScreen.EffectsContainer[effectName];
                // Each effect name is resolved through EffectsContainer and added with the same
                // flags that ApplyEffect uses.
                gameplayScreen.CollectibleEffectManager.TryAddEffect(effect, true, false);
            }
        }
        void ApplyEffect(EEffect effect)
        {
            GameplayScreen gameplayScreen = _components.GameplayScreen;
            CollectibleEffect collEffect = gameplayScreen.EffectsContainer[effect];
            gameplayScreen.CollectibleEffectManager.TryAddEffect(collEffect, true, false);
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            // The list is stored as an array under the same key that OnActivated reads.
            this.StoreGameplayData("SevenPoxesExperimentActiveEffects", _activatedEffects.ToArray());
        }
        public override void OnActivated()
        {
            base.OnActivated();
            string experimentKey = "SevenPoxesExperimentActiveEffects";
            // With stored data the list is rebuilt from the array; without it the list is empty
            // and the next line applies nothing.
            if (this.HasTombstonedData(experimentKey))
                _activatedEffects = this.GetTombstoned<EEffect[]>(
                    experimentKey, true).ToList();
            else
                _activatedEffects = new List<EEffect>(MaxEffectCount);
            ApplyEffects(_activatedEffects);
        }
    }

    /// <summary>
    /// Hands out holy crosses as delayed effects, 5 at the start and 3 at each checkpoint, and
    /// counts every obstacle hit that one of five obstacle types reports.
    /// </summary>
    class WhoYouGonnaCall : Experiment
    {
        const int InitialHolyCrosses = 5;
        const int CheckpointHolyCrosses = 3;
        CountProgressDrawer _countDrawer;
        /// <summary>
        /// The counter goes up once for each IGotHolyCrossed event, and the drawer is updated with
        /// it.
        /// </summary>
        public override int ExperimentProgressCounter //holycrosses used;
        {
            get { return base.ExperimentProgressCounter; }
            set
            {
                base.ExperimentProgressCounter = value;
                _countDrawer.UpdateCount(value);
            }
        }
        GameComponents _components = GameComponents.Instance;

        public WhoYouGonnaCall(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _countDrawer = new CountProgressDrawer();
        }
        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _countDrawer.CountItem = sheet.GetSprite("cemetery_destroy_item");
        }
        public override void InitResultsAnimationClip(Motions.ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            renderer.ReplaceLayerValue(LayerType.Image, "count_item", "cemetery_destroy");
        }
        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();
            // With 5 at the start and 3 per checkpoint, a run that passes two checkpoints receives
            // 11 crosses.
            AddHolyCrosses(InitialHolyCrosses);
        }
        void AddHolyCrosses(int nrOfCrosses)
        {
            GameplayScreen gameplayScreen = _components.GameplayScreen;
            for (int i = 0; i < nrOfCrosses; i++)
            {
                // Makes one Add call per cross, passing the HolyCross entry from EffectsContainer
                // each time.
                gameplayScreen.DelayedEffectManager.Add(gameplayScreen.EffectsContainer[EEffect.HolyCross]);
            }
        }
        public override void OnCheckpoint()
        {
            base.OnCheckpoint();
            AddHolyCrosses(CheckpointHolyCrosses);
        }

        #region Event Handling
        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            // Five static events share one handler; each is removed in UnregisterHandlers so no
            // instance stays subscribed.
            Witch.IGotHolyCrossed += IGotHolyCrossed;
            Darkness.IGotHolyCrossed += IGotHolyCrossed;
            FlyingBat.IGotHolyCrossed += IGotHolyCrossed;
            ZombieHand.IGotHolyCrossed += IGotHolyCrossed;
            FollowingYouGhost.IGotHolyCrossed += IGotHolyCrossed;
        }
        void IGotHolyCrossed(IHolyCrossable ihc)
        {
            // The handler ignores which obstacle was hit, so hits of every type count the same.
            this.ExperimentProgressCounter++;
        }
        public override void OnFinished()
        {
            base.OnFinished();
            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
            // The hit count must reach BronzeScore before a medal is worked out from the game
            // score.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
                ValidateHypothesis(MedalFromScore(gameplayScreen.ScoreKeeper.Score));
        }
        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            Witch.IGotHolyCrossed -= IGotHolyCrossed;
            Darkness.IGotHolyCrossed -= IGotHolyCrossed;
            FlyingBat.IGotHolyCrossed -= IGotHolyCrossed;
            ZombieHand.IGotHolyCrossed -= IGotHolyCrossed;
            FollowingYouGhost.IGotHolyCrossed -= IGotHolyCrossed;
        }
        #endregion
    }
}
