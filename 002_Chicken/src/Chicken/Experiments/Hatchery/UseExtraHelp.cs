/*
 * A tutorial that counts how often the player triggers delayed effects. On initialization the
 * counter is zeroed, and the delayed-effect manager is reset and given one slow-down, one speed-up
 * and one corn-magnet effect per InitialCollectibleCount. Each DelayedEffectTriggered event raises
 * the count, which also updates a drawer shown with the ItsAFinger sprite. At the end a medal is
 * validated once the count reaches the bronze target, with the level taken from the score.
 */
using Chicken.Effects;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.HUD;
using Chicken.HUD.TimeSlowingDialogs;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Chicken.Motions;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Motions.DataTypes;
using Microsoft.Xna.Framework;

namespace Chicken.Experiments.Hatchery
{
    internal class UseExtraHelp : Experiment
    {
        /// <summary>
        /// This is the number of rounds of effects granted at the start; each round adds three, so
        /// the value 1 queues three effects.
        /// </summary>
        private const int InitialCollectibleCount = 1;
        private CountProgressDrawer _progressDrawer;
        private readonly GameComponents _components = GameComponents.Instance;

        public UseExtraHelp(IChunkConfigProducer iccp) : base(iccp)
        {
            _progressDrawer = new CountProgressDrawer();
            ProgressDrawer = _progressDrawer;
        }

        public override HudConfig HudConfig
        {
            get {
                return new HudConfig
                {
                    IgnoreChunkCountViewer = true,
                    IgnoreMultiplierViewer = true,
                    TimeSlowingDialogFactory = new ArrowHintDialogFactory(new ArrowHintDialogConfig(
                        new Vector2(310, 545), new Vector2(480, 545), new Vector2(57, 530), 
                        "ExplainHudDelayed", 250, EFont.SFCartoonist24, TextAlign.Left))
                };
            }
        }

        /// <summary>
        /// All writes to the counter go through here so the drawer stays in step, while the base
        /// counter holds the value.
        /// </summary>
        private int CountDelayedTriggered 
        {
	        get { return ExperimentProgressCounter; }
	        set 
	        {	
                ExperimentProgressCounter = value;
                _progressDrawer.UpdateCount(value);
	        }
        }

        public override void InitializeExperimentData()
        {
            base.InitializeExperimentData();

            // The count is zeroed before the effects are refilled, so a restart begins with no
            // triggers counted.
            CountDelayedTriggered = 0;
            ResetDelayedEffects();
        }

        private void ResetDelayedEffects()
        {
            GameplayScreen gameplayScreen = _components.GameplayScreen;

            // The manager is cleared first so effects left from an earlier run are not added to
            // the new set.
            gameplayScreen.DelayedEffectManager.Reset();
            for (int i = 0; i < InitialCollectibleCount; i++)
            {
                gameplayScreen.DelayedEffectManager.Add(gameplayScreen.EffectsContainer[EEffect.SpeedDown]);
                gameplayScreen.DelayedEffectManager.Add(gameplayScreen.EffectsContainer[EEffect.SpeedUp]);
                gameplayScreen.DelayedEffectManager.Add(gameplayScreen.EffectsContainer[EEffect.CornMagnet]);
            }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _progressDrawer.CountItem = sheet.GetSprite("ItsAFinger");
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            DelayedEffectTrigger.DelayedEffectTriggered += OnDelayedEffectTriggered;
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            // Removing the handler keeps later triggers from counting toward a finished run.
            DelayedEffectTrigger.DelayedEffectTriggered -= OnDelayedEffectTriggered;
        }

        private void OnDelayedEffectTriggered(EEffect name)
        {
            // Any delayed effect counts, whatever its name.
            CountDelayedTriggered++;
        }

        public override void OnFinished()
        {
            ExperimentProgressCounter = CountDelayedTriggered;

            base.OnFinished();
            
            GameplayScreen gameplayScreen = GameComponents.Instance.GameplayScreen;
            // With a bronze target of 3, using all three starting effects qualifies, and using two
            // does not.
            if (CountDelayedTriggered >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(gameplayScreen.ScoreKeeper.Score));
            }
        }

        public override string AnimationClipPath
        {
            get { return "hatchery_extrahelp_result_count"; }
        }
    }
}
