/*
 * Defines corn as an edible, non-evil collectible with no effects, sized 30 by 30 in the level.
 * Picking it up runs the base pickup behaviour, then the million-corn achievement check, then adds
 * one corn to the gameplay screen's score keeper.
 */
using System;
using Chicken.Achievements;
using Chicken.HUD;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Chicken.Textures;

namespace Chicken.Collectibles.Edibles
{
    public class Corn : CollectibleFactory
    {
        public const int ScoreLoss = 50;

        public static readonly Vector2 CornInLevelSize = new Vector2(30,30);

        public override ECollectible Name
        {
            get { return ECollectible.Corn; }
        }

        public override Vector2 DesiredSize
        {
            get { return CornInLevelSize; }
        }

        public override EEffect[] Effects
        {
            get { return NoEffects; }
        }

        public override bool IsEdible
        {
            get { return true; }
        }

        public override void AffectPlayer(TimeSpan time, InLevelCollectible ilc)
        {
            // The base behaviour runs first, and the achievement check runs before the score
            // keeper counts this piece of corn.
            base.AffectPlayer(time, ilc);

			AchievementsTracker.CheckAMillionCorn();
            GameComponents.Instance.GameplayScreen.ScoreKeeper.AddCorn();
        }

        public override bool IsEvil
        {
            get { return false; }
        }
    }
}
