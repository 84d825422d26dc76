/*
 * Places a collectible hidden under a fish. It picks another factory through RandomCollectible and
 * places that item. It then wraps the item in a CollectibleHiddenByFish whose Collectible is this
 * factory.
 */
using System;
using Chicken.Environment;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;

namespace Chicken.Collectibles.Aquarium
{
    public class HidingFishFactory : CollectibleFactory
    {
        public override ECollectible Name
        {
            get { return ECollectible.HidingFish; }
        }

        public override InLevelCollectible AddInLevel(Vector2 pos, BlockModule bm)
        {
            var gp = GameComponents.Instance.GameplayScreen;
            var random = gp.EnvironmentLevel.Generator.Random;
            // Draws with the level generator's Random, the same source the rest of level building
            // uses.
            var chosenFactory = RandomCollectible.ChooseRandomFactory(random, (c, cs) => c.Name == ECollectible.HidingFish);
            var inlevel = chosenFactory.AddInLevel(pos, bm);
            var withlightsprite = new CollectibleHiddenByFish(inlevel);
            // Must be set before the wrapper's AddInLevel, which reads Collectible.SpriteSheet to
            // load the fish sprite.
            withlightsprite.Collectible = this;
            withlightsprite.AddInLevel(pos, bm);
            return withlightsprite;
        }

        public override bool IsEvil
        {
            get { return false; }
        }

        public override EEffect[] Effects
        {
            get { return NoEffects; }
        }
    }
}
