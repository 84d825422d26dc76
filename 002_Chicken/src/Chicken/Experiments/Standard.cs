/*
 * Counts the Token collectibles picked up and shows the count through a CountProgressDrawer. When
 * the run finishes, a medal is validated from the game score once the count reaches the bronze
 * threshold. The results clip gets a token image chosen by the experiment's name.
 */
using Chicken.Collectibles;
using Chicken.Environment;
using Chicken.Environment.ChunkConfigs;
using Chicken.Experiments.ProgressDrawers;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
namespace Chicken.Experiments
{
    /// <summary>
    /// This is a standard experiment which involves collecting tokens around a chunk.
    /// </summary>
    class CollectTokens : Experiment
    {
        readonly GameComponents _components = GameComponents.Instance;
        CountProgressDrawer _countDrawer;

        public CollectTokens(IChunkConfigProducer iccp)
            : base(iccp)
        {
            ProgressDrawer = _countDrawer = new CountProgressDrawer();
        }
        public override int ExperimentProgressCounter
        {
            get { return base.ExperimentProgressCounter; }
            set
            {
                base.ExperimentProgressCounter = value;
                // Every change to the counter goes through here, so the drawn count always matches
                // it.
                _countDrawer.UpdateCount(value);
            }
        }
        public override void LoadContent(ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            // The sprite is cast to RenderElement2D on the next line so that it can be drawn at
            // 0.8 scale.
            _countDrawer.CountItem = sheet.GetSprite("Token"); ;
            ((RenderElement2D)_countDrawer.CountItem).Scale = new Microsoft.Xna.Framework.Vector2(.8f);
        }
        public override void OnFinished()
        {
            base.OnFinished();
            GameplayScreen gameplayScreen = _components.GameplayScreen;

            // The token count only gates validation. With a BronzeScore of 5, collecting 4 tokens
            // validates nothing whatever the score.
            if (ExperimentProgressCounter >= Factory.Descriptions.BronzeScore)
            {

                ValidateHypothesis(MedalFromScore(gameplayScreen.ScoreKeeper.Score));
            }
        }
        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            // The event is static, and the handler is removed in UnregisterHandlers so this
            // instance stops receiving it.
            CollectibleFactory.Collected += CollectibleFactory_Collected;
        }
        public override void UnregisterHandlers()
        {
            base.UnregisterHandlers();
            CollectibleFactory.Collected -= CollectibleFactory_Collected;
        }
        public override void InitResultsAnimationClip(Motions.ClipRenderer renderer)
        {
            base.InitResultsAnimationClip(renderer);
            string imgName;
            // Each themed token experiment maps to its own image; any other name falls back to
            // ButcheryToken.
            switch (this.Name)
            {
                case EExperiment.ButcheryCollectTokens:
                    imgName = "ButcheryToken";
                    break;
                case EExperiment.CemeteryCollectTokens:
                    imgName = "CemeteryToken";
                    break;
                case EExperiment.MilitaryCollectTokens:
                    imgName = "MilitaryToken";
                    break;
                case EExperiment.PhysicsCollectTokens:
                    imgName = "PhysicsToken";
                    break;
                case EExperiment.AquariumCollectTokens:
                    imgName = "AquariumToken";
                    break;
                case EExperiment.NinjaCollectTokens:
                    imgName = "NinjaToken";
                    break;
                default:
                    imgName = "ButcheryToken";
                    break;
            }
            renderer.ReplaceLayerValue(Jalnonor.Games.Motions.DataTypes.LayerType.Image, "count_item", imgName);
        }

        private void CollectibleFactory_Collected(CollectibleFactory collectible)
        {
            // Every collectible raises Collected, so only those named Token are counted.
            if (collectible.Name == ECollectible.Token)
            {
                ExperimentProgressCounter++;
            }
        }
    }
}
