/*
 * Wraps an in-level collectible thrown by the cow and flies it along a ballistic path for five
 * seconds. Each Update integrates velocity then position, decides whether the item may be picked
 * up, and applies a fade curve to its sprite and background light. The owner polls FadedAway to
 * decide when to destroy it.
 */
using System;
using Chicken.Collectibles;
using Chicken.Extensions;
using Chicken.Sounds;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Butchery
{
    class CowMeatLaunchedCollectible
    {
        private static readonly TimeSpan LifeSpan = TimeSpan.FromSeconds(5);
        private const float SecondsLifeTime = 5f;

        Vector2 _position;
        Vector2 _velocity;
        Vector2 _acceleration;
        InLevelCollectible _coll;
        /// <summary>
        /// Counts down from LifeSpan and goes negative once the five seconds are over.
        /// </summary>
        public TimeSpan _timeLeft;
        private CurveTransition _alphaTransition;

        public bool FadedAway
        {
            get
            {
                return _timeLeft.Ticks < 0;
            }
        }

        public CowMeatLaunchedCollectible(InLevelCollectible ilc, Vector2 position, Vector2 velocity, Vector2 accel)
        {
            _coll = ilc;
            // The item cannot be collected right after launch, so it first gets away from the cow.
            ilc.CanBeCollected = false;
            _velocity = velocity;
            _position = position;
            _acceleration = accel;

            _timeLeft = LifeSpan;
            // Alpha starts at 0.3 and reaches full opacity by 0.7 s. It holds at 1 until 4 s and
            // then fades to 0 at 5 s.
            _alphaTransition = new CurveTransition(SecondsLifeTime, new CurveKey(0, 0.3f), new CurveKey(0.7f, 1f), new CurveKey(SecondsLifeTime-1, 1f), new CurveKey(SecondsLifeTime, 0));
        }

        public void Update(GameTime time)
        {
            float seconds = time.ElapsedSeconds();

            // Velocity is updated before position, so the new velocity moves the item this frame.
            _velocity += _acceleration * seconds;
            _position += _velocity * seconds;

            _timeLeft -= time.ElapsedGameTime;
            // Becomes collectible once more than one second has passed, that is, when less than 4
            // s remain.
            if(_timeLeft < TimeSpan.FromSeconds(SecondsLifeTime-1))
            {
                _coll.CanBeCollected = true;
            }
            // Pickup is switched off again after expiry, because the first check still passes
            // while the time left is negative.
            if (_timeLeft.Ticks < 0)
            {
                _coll.CanBeCollected = false;
            }

            _alphaTransition.Update(time);

            _coll.Position = _position;
            _coll.Sprite.Value.Alpha = _alphaTransition.Value;
            _coll.BackgroundLightSprite.Alpha = _alphaTransition.Value;
        }

        public void Draw(GameTime time)
        {
            // Not drawn once the item has been hit and is waiting to be removed.
            if (!_coll.GotHitWaitingToRemove)
            {
                _coll.Draw(time);
            }
        }

        public void RemoveAndDestroy()
        {
            _coll.RemoveAndDestroy();
        }
    }
}
