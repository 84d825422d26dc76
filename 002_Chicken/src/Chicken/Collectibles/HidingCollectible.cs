/*
 * Wraps a placed collectible under a spinning fish sprite. The wrapper has no physics body of its
 * own: Position reads and writes the wrapped item's body. Update, Draw and RemoveAndDestroy
 * forward to the wrapped item until it has been collected. When the player comes within
 * TriggerDistance, the fish spins three times faster and swims sideways away, uncovering the item.
 */
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Collectibles
{
    internal class CollectibleHiddenByFish : InLevelCollectible
    {
        private StaticSprite _fishSprite;
        private const float AngularVelocity = MathHelper.PiOver4;
        private const float TriggerDistance = 6;
        private bool _goingAway;
        private const float GoAwaySpeed = 150;

        /// <summary>
        /// Listens for the wrapped item's removal so the wrapper can stop forwarding to it once it
        /// is collected.
        /// </summary>
        public CollectibleHiddenByFish(InLevelCollectible wrapped)
        {
            _wrapped = wrapped;
            wrapped.IsBeingRemoved += wrapped_IsBeingRemoved;
        }

        /// <summary>
        /// Only a removal caused by a hit counts. A plain RemoveAndDestroy leaves _wrappedIsRemoved
        /// false, and the wrapper keeps updating and drawing the item.
        /// </summary>
        private void wrapped_IsBeingRemoved(InLevelCollectible coll, bool gotHit)
        {
            if (gotHit)
            {
                _wrappedIsRemoved = true;
            }
        }

        private InLevelCollectible _wrapped;
        private bool _wrappedIsRemoved;
        public override void AddInLevel(Vector2 pos, BlockModule module)
        {
            BlockModule = module;
            _wrappedIsRemoved = false;
            var random = GameComponents.Instance.GameplayScreen.EnvironmentLevel.Generator.Random;
            // Picks a spin and swim direction of +1 or -1, with even odds, from the level
            // generator's Random.
            _directionMultiplier = random.NextDouble() < .5 ? 1 : -1;
            _fishSprite = Collectible.SpriteSheet.GetSprite("HidingFish");
            _fishSprite.Origin = _fishSprite.UnscaledSize / 2;
            _fishSprite.Position = pos;
        }

        public override void Update(GameTime time)
        {
            Position = _wrapped.Position;
            if (!_wrappedIsRemoved)
            {
                _wrapped.Update(time);
            }
            _fishSprite.Update(time);
            var elapsedSeconds = time.ElapsedSeconds();
            // The fish turns at pi/4 rad/s normally and 3pi/4 rad/s while leaving. At 60 frames
            // per second, a leaving fish moves 150/60 = 2.5 units sideways per frame.
            var angVel = _goingAway ? AngularVelocity*3 : AngularVelocity;
            _fishSprite.Rotation += angVel * elapsedSeconds * _directionMultiplier;
            if (_goingAway)
            {
                _fishSprite.Position = new Vector2(_fishSprite.Position.X + GoAwaySpeed*elapsedSeconds*_directionMultiplier,
                                                   _wrapped.Position.Y.ToVisual());
            }
            else
            {
                _fishSprite.Position = _wrapped.Position.WorldToVisual();
            }
            var gameplay = GameComponents.Instance.GameplayScreen;
            var sub = gameplay.TestSubject;
            // Position comes from the wrapped body. Once _goingAway is set, nothing clears it,
            // even if the player moves away again.
            if (Vector2.Distance(sub.Position, Position) < TriggerDistance)
            {
                if (!_goingAway)
                {
                    _goingAway = true;
                }
            }
        }

        public override Vector2 Position
        {
            get
            {
                return _wrapped.Position;
            }
            set { _wrapped.Position = value; }
        }

        public override void Draw(GameTime time)
        {
            if (!_wrappedIsRemoved)
            {
                _wrapped.Draw(time);
            }
            _fishSprite.Draw(time);
        }

        private float _directionMultiplier = 1;
        public override void RemoveAndDestroy()
        {
            if (_wrappedIsRemoved == false)
            {
                _wrapped.RemoveAndDestroy();
            }
        }
    }
}
