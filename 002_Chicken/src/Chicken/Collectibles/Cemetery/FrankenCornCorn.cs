/*
 * An edible, non-evil collectible with no effects and a size of 30 on both axes. Collecting it
 * runs the base handling and then calls AddCorn on the gameplay score keeper.
 */
using System;
using Chicken.Effects;
using Microsoft.Xna.Framework;

namespace Chicken.Collectibles.Cemetery
{
    class FrankenCornCorn : CollectibleFactory
    {
        public override ECollectible Name
        {
            get { return ECollectible.FrankenCornCorn; }
        }

        public override EEffect[] Effects
        {
            get { return NoEffects; }
        }

        public override bool IsEdible
        {
            get { return true; }
        }

        public override bool IsEvil
        {
            get { return false; }
        }

        public override Vector2 DesiredSize
        {
            // A new vector is built on each read.
            get { return new Vector2(30); }
        }

        public override void AffectPlayer(TimeSpan time, InLevelCollectible ilc)
        {
            base.AffectPlayer(time, ilc);
            GameComponents.Instance.GameplayScreen.ScoreKeeper.AddCorn();
        }
    }
}
