/*
 * A tutorial that counts every collectible other than corn. Each such pickup raises the progress
 * counter, whose setter updates a count drawer shown with a spiral sprite. When the run finishes,
 * a medal is validated once the count reaches the bronze target, but the medal level itself comes
 * from the score. Its HUD hides only the chunk count and multiplier viewers, and its results use
 * their own clip.
 */
using Chicken.Collectibles;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.HUD;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.Motions;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Motions.DataTypes;

namespace Chicken.Experiments.Hatchery
{
    internal class InstantPowerupsTutorial : Experiment
    {
        private CountProgressDrawer _progressDrawer;

        public override HudConfig HudConfig
        {
            get
            {
                return new HudConfig
                {
                    IgnoreChunkCountViewer = true,
                    IgnoreMultiplierViewer = true,
                };
            }
        }

        public override int ExperimentProgressCounter
        {
            get
            {
                return base.ExperimentProgressCounter;
            }
            set
            {
                base.ExperimentProgressCounter = value;
                _progressDrawer.UpdateCount(value);
            }
        }

        public InstantPowerupsTutorial(IChunkConfigProducer iccp) : base(iccp)
        {
            // The drawer is assigned in the constructor so the counter setter and LoadContent can
            // rely on it.
            ProgressDrawer = _progressDrawer = new CountProgressDrawer();
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _progressDrawer.CountItem = GetCountSprite(sheet);
        }

        private StaticSprite GetCountSprite(ISpriteSheet sheet)
        {
            StaticSprite countSprite = sheet.GetSprite("neutral_spiral_countitem");

            // The sprite is scaled to 60 by 60 whatever its source size; a 120 by 90 image gets a
            // scale of 0.5 by about 0.67.
            countSprite.Scale = (new Vector2(60, 60) / countSprite.UnscaledSize);
            countSprite.Color = Color.White;

            return countSprite;
        }


        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            CollectibleFactory.Collected += CollectibleFactory_Collected;
        }

        private void CollectibleFactory_Collected(CollectibleFactory collectible)
        {
            if (collectible.Name != ECollectible.Corn)
                ExperimentProgressCounter++;
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            CollectibleFactory.Collected -= CollectibleFactory_Collected;
        }

        public override void OnFinished()
        {
            base.OnFinished();

            // Reaching the target depends on the pickup count, while MedalFromScore is given the
            // score.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(GameComponents.Instance.GameplayScreen.ScoreKeeper.Score));
            }
        }

        public override string AnimationClipPath
        {
            get { return "hatchery_collectible_count_results"; }
        }
    }
}
