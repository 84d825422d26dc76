/*
 * A jellyfish variant that takes 50 points from the score on contact instead of killing the
 * chicken. It shows the penalty at the chicken's camera-relative position, then explodes and
 * removes itself.
 */
using Box2D.XNA;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.Environment;

namespace Chicken.Obstacles.Aquarium
{
    class ThiefJellyfish : Jellyfish
    {
        const int StolenScoreOnContact = 50;

        protected override void AffectChicken(Contact c)
        {
            GameplayScreen g = GameComponents.Instance.GameplayScreen;
            Vector2 pos = g.TestSubject.Position;
            g.ScoreKeeper.GiveBonusScore(-StolenScoreOnContact,
                                         pos.WorldToVisual() - g.Camera.Position.ToVector2());
            Explode();
            RemoveEarly();
        }
    }
}
