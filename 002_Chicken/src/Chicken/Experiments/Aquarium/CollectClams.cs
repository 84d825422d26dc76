/*
 * Tracks pearls collected from clams as progress, shown on a count drawer with a pearl icon at 0.8
 * scale. ClamWithPearl's static PearlCollected event adds one per pearl while the handlers are
 * registered. On finish, reaching the bronze pearl count unlocks a medal whose tier comes from the
 * gameplay score keeper. The results animation shows a small pearl as the counted item.
 */
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Chicken.Environment.ChunkConfigs;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Input;
using Chicken.Textures;
using Chicken.Obstacles.Aquarium;
using Chicken.Obstacles;
using Chicken.SpecialEffects;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Collectibles;
using Chicken.HUD;
using Microsoft.Xna.Framework.GamerServices;


namespace Chicken.Experiments.Aquarium
{
    class CollectClams : Experiment
    {
        #region Score handling

        CountProgressDrawer _countDrawer;

        /// <summary>
        /// The HUD drawer stays in step with every write to the counter.
        /// </summary>
        public override int ExperimentProgressCounter
        {
            get
            {
                return base.ExperimentProgressCounter;
            }
            set
            {
                base.ExperimentProgressCounter = value;
                _countDrawer.UpdateCount(value);
            }
        }
        #endregion

        GameComponents _components = GameComponents.Instance;

        public CollectClams(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _countDrawer = new CountProgressDrawer();
        }
        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _countDrawer.CountItem = sheet.GetSprite("Pearl");
            _countDrawer.CountItem.Scale = new Vector2(0.8f); 
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();

            // Subscribed after the base handlers. The static event keeps a reference to this
            // instance until UnregisterHandlers removes it.
            ClamWithPearl.PearlCollected += ClamWithPearl_PearlCollected;
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            
            ClamWithPearl.PearlCollected -= ClamWithPearl_PearlCollected;
        }

        void ClamWithPearl_PearlCollected(InLevelObstacle ilo)
        {
            ExperimentProgressCounter += 1;
        }

        public override void OnFinished()
        {
            base.OnFinished();

            // Below the bronze count, ValidateHypothesis is never called. Example: with a bronze
            // threshold of 10, collecting 9 pearls leaves the hypothesis unvalidated regardless of
            // score.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(_components.GameplayScreen.ScoreKeeper.Score));
            }
        }

        #region Animations
        public override void InitResultsAnimationClip(Motions.ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);

            // The results clip's count_item layer is swapped to the small pearl image.
            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.DynamicImage, "count_item", "pearl_small");
        }

        #endregion
    }
}
