/*
 * Counts the trip mines set off while the test subject is alive and not in the Bunkered state, and
 * shows that count through a CountProgressDrawer. Overriding the counter setter sends every new
 * value to the drawer, so the increment in the trip mine handler also updates the display. The
 * handler is attached to the static TripMine event in RegisterHandlers and detached in
 * UnregisterHandlers, so the two calls must stay paired. When the run finishes, a medal is chosen
 * from the score once the count has reached the bronze threshold.
 */
using System;
using Chicken.Collectibles;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Extensions;
using Chicken.Obstacles.Military;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.Textures;
using Chicken.Motions;
using Chicken.Environment.ChunkConfigs;
using Chicken.Player;
using Chicken.States.Special;

namespace Chicken.Experiments.Military
{
    class BombsSlalom : Experiment
    {
        private readonly GameComponents _components = GameComponents.Instance;
        CountProgressDrawer _countDrawer;

        public BombsSlalom(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _countDrawer = new CountProgressDrawer();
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
                // The base value is stored first and then sent to the drawer, so the displayed
                // count matches the stored one after every assignment.
                _countDrawer.UpdateCount(value);
            }
        }

        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            _countDrawer.CountItem = sheet.GetSprite("TripMine");
            _countDrawer.CountItem.Scale = new Vector2(0.5f);
        }
        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            TripMine.TripMineTriggered += new EventHandler<TripMineTriggeredEventArgs>(TripMine_TripMineTriggered);
        }

        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            // A new delegate built from the same target and method compares equal to the one that
            // was added, so this removes the subscription.
            TripMine.TripMineTriggered -= new EventHandler<TripMineTriggeredEventArgs>(TripMine_TripMineTriggered);
        }

        public override void OnFinished()
        {
            base.OnFinished();

            GameplayScreen gs = GameComponents.Instance.GameplayScreen;

            // The trip mine count only gates the medal, and the medal itself comes from the score;
            // with a BronzeScore of 10 and a count of 9, no hypothesis is validated.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {
                ValidateHypothesis(MedalFromScore(gs.ScoreKeeper.Score));
            }
        }

        public override void InitResultsAnimationClip(ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);

            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.Sprite, "count_item", "BunkerDestructions");
        }

        void TripMine_TripMineTriggered(object sender, TripMineTriggeredEventArgs e)
        {
            TestSubject player = _components.GameplayScreen.TestSubject;

            // Triggers that happen while dead or bunkered are ignored.
            if (!player.IsDead && !(player.State is Bunkered))
                ExperimentProgressCounter++;
        }
    }
}
