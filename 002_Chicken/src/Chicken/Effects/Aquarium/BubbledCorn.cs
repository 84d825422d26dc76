/*
 * A ten-second effect that takes each corn the CornReplacer sensor reports and puts a bubbled corn
 * collectible at its position, thrown sideways with a random velocity.
 */
using System;
using Chicken.Collectibles;
using Chicken.Effects.Common;
using Chicken.Extensions;
using Chicken.Sounds;

namespace Chicken.Effects.Aquarium
{
    class BubbledCorn : CornReplacer
    {
        const float MaxXVelocity = 13;
        const float MinXVelocity = 1;
        const float MaxYVelocity = 5;
        const float MinYVelocity = -3;

        public override EEffect Name { get { return EEffect.BubbledCorn; } }
        public override TimeSpan Duration { get { return TimeSpan.FromSeconds(10); } }

        protected override GameplaySounds? ActivatedSound { get { return GameplaySounds.BubbleBurst; } }

        protected override void ReplaceCorn(InLevelCollectible coll)
        {
            // Removing the corn first means one that is already gone from Edibles, for example
            // queued twice, spawns nothing.
            bool removedCorn = coll.BlockModule.Edibles.Remove(coll);
            if (!removedCorn)
            {
                return;
            }

            // The new collectible wraps the old one and is placed at the old one's world position
            // converted to visual coordinates.
            var factory = CollectibleFactory.ByName[ECollectible.BubbledCornCorn];
            var nc = new BubbledCollectible(coll);
            nc.Collectible = factory;
            nc.AddInLevel(coll.Position.WorldToVisual(), coll.BlockModule);
            // X speed is drawn between 1 and 13 and then given a random sign. The Y draw between
            // -3 and 5 is negated, so a draw of 4 becomes -4.
            float dir = RandomHelper.NextDouble() > 0.5 ? -1 : 1;
            nc.Body.SetLinearVelocity(new Microsoft.Xna.Framework.Vector2(RandomHelper.NextFloat(MinXVelocity, MaxXVelocity) * dir, -RandomHelper.NextFloat(MinYVelocity, MaxYVelocity)));
            coll.BlockModule.Edibles.Add(nc);
        }
    }
}
