/*
 * A no-effect collectible that, on pickup, shows the token text in the collected splash. It also
 * gives a bonus score of TokenValue, which is 50, without displaying that score.
 */
using System;
using Chicken.Screens.Gameplay;
using Chicken.SpecialEffects;
using Chicken.Textures;
using Microsoft.Xna.Framework;

namespace Chicken.Collectibles
{
    class TokenCollectibleFactory : NoEffectCollectibleFactory
    {
        const int TokenValue = 50;

        public TokenCollectibleFactory(ECollectible name) : this(name, InLevelSize) { }

        public TokenCollectibleFactory(ECollectible name,  Vector2 desiredSize) : base(name, desiredSize) { }

        public override void AffectPlayer(TimeSpan time, InLevelCollectible ilc)
        {
            base.AffectPlayer(time, ilc);

            CollectedSplash collectedSplash = GameComponents.Instance.GameplayScreen.CollectedSplash;
            collectedSplash.SetNewText(Strings.Token);
            GameComponents.Instance.GameplayScreen.ScoreKeeper.GiveBonusScore(TokenValue, displayScore: false);
        }
    }
}
