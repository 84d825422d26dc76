/*
 * Counts the Drone follower obstacles that are successfully avoided and shows the total with a
 * CountProgressDrawer that uses the Drone sprite at 0.3 scale. The setter on the counter passes
 * each new value to the drawer. The avoidance handler is attached to a static FollowerObstacle
 * event in RegisterHandlers and removed in UnregisterHandlers. When the run finishes, the medal
 * comes from the score, but only after the count has reached the bronze threshold.
 */
using Chicken.Obstacles;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Extensions;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.Textures;
using Chicken.Motions;
using Chicken.Environment.ChunkConfigs;

namespace Chicken.Experiments.Military
{
    class CanChickenOutrunDrones : Experiment
    {
        CountProgressDrawer _countDrawer;

        public override int ExperimentProgressCounter
        {
            get
            {
                return base.ExperimentProgressCounter;
            }
            set
            {
                base.ExperimentProgressCounter = value;
                // Goes through the base setter before the drawer, so the on-screen count never
                // moves ahead of the stored value.
                _countDrawer.UpdateCount(value);
            }
        }

        public CanChickenOutrunDrones(IChunkConfigProducer iccp):base(iccp)
        {
            ProgressDrawer = _countDrawer = new CountProgressDrawer();
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            _countDrawer.CountItem = sheet.GetSprite("Drone");
            _countDrawer.CountItem.Scale = new Vector2(0.3f);
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            FollowerObstacle.FollowerObstacleSuccessfullyAvoided += new FollowerObstacle.FollowerObstacleHandler(Drone_FollowerObstacleSuccessfullyAvoided);
        }

        void Drone_FollowerObstacleSuccessfullyAvoided(FollowerObstacle fo)
        {
            // The event is raised for every kind of follower obstacle, so only those named Drone
            // are counted.
            if (fo.Name == EObstacle.Drone)
                ExperimentProgressCounter++;
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            FollowerObstacle.FollowerObstacleSuccessfullyAvoided -= new FollowerObstacle.FollowerObstacleHandler(Drone_FollowerObstacleSuccessfullyAvoided);
        }

        public override void OnFinished()
        {
            base.OnFinished();

            Screens.Gameplay.GameplayScreen gs = GameComponents.Instance.GameplayScreen;
            // With a BronzeScore of 5, four avoided drones give no medal however high the score
            // is; five or more let the score pick the medal.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(gs.ScoreKeeper.Score));
            }
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.Sprite, "count_item", "DroneMotion");
        }
    }
}
