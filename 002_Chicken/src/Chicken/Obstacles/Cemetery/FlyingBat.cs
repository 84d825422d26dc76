/*
 * A bat that hovers until the chicken comes within 100 visual units. It then leaves its block's
 * obstacle list and circles the chicken along a butterfly curve, taking 10 corn from the score a
 * little more than once a second. Following ends by setting _disabled. This happens after three
 * seconds, when the chicken enters a new unmet chunk, on a pillow landing, or when a holy cross
 * fires; the cross also awards 50 points. On the next Update a disabled follower destroys itself,
 * and RemoveAndDestroy unsubscribes the three handlers that Init attached.
 */
using System;
using Box2D.XNA;
using Chicken.Achievements;
using Chicken.Effects;
using Chicken.Effects.Cemetery;
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Utils;

namespace Chicken.Obstacles.Cemetery
{
    class FlyingBat : InLevelObstacle, IHolyCrossable
    {
        public delegate void CornSuckedhandler(int count);
        /// <summary>
        /// Static, so a single subscription hears every bat; it is raised with the amount taken at
        /// each drain.
        /// </summary>
        public static event CornSuckedhandler CornSucked;

        const int CornToSuck = 10;
        const float StartFollowingDistance = 100;
        const float SecondsUntilExpiration = 3f;
        /// <summary>
        /// Interval between drains. The timer restarts at zero after each drain, so the gaps run
        /// slightly over one second.
        /// </summary>
        const float Seconds = 1f;
        
        GameComponents _components = GameComponents.Instance;
        float _timeSinceFollowing;
        bool _followPlayer;

        ButterflyCurve _curve;
        float _elapsedSeconds;
        /// <summary>
        /// Only Init clears this flag, so once disabled a bat stays disabled. Update destroys a
        /// disabled bat only if it had started following.
        /// </summary>
        bool _disabled;

        public static event HolyCrossedHandler IGotHolyCrossed;

        public override void Init()
        {
            BgRenderElements.Add(GetAnimatedSpriteForAres(Factory.SpriteSheet, FirstAres,
                                                          1, 3, 3, 12, Vector2.Zero, 2));

            // The bat is initially hovering over
            _followPlayer = false;

            // Prepare the butterfly curve
            Random rnd = new Random();
            // The start angle is a whole number of degrees from 0 to 179, converted to radians.
            // The curve then runs a full turn from that angle, so bats begin at different points
            // on it.
            float start = MathHelper.ToRadians(rnd.Next(180)); // left side
            float end = start + MathHelper.TwoPi;
            _curve = new ButterflyCurve(start, end,
                                        TimeSpan.FromSeconds(2), Vector2.Zero, 30);

            HolyCrossEffect.HolyCrossed += RespondToHolyCross;
            _components.GameplayScreen.TestSubject.StateChanged += TestSubject_StateChanged;
            _components.GameplayScreen.EnteredNewUnmetChunk += GameplayScreen_EnteredNewUnmetChunk;
            _disabled = false;
        }

        void GameplayScreen_EnteredNewUnmetChunk(LevelChunk oldChunk, LevelChunk newChunk)
        {
            if (!_disabled && _followPlayer)
            {
                StopFollowing();
            }
        }

        void TestSubject_StateChanged(object sender, StateChangedEventArgs e)
        {
            if (!_disabled && _followPlayer && e.NewState is States.Special.PillowLanding)
            {
                StopFollowing();
            }
        }

        public override void RemoveAndDestroy()
        {
            // Generate smoke
            GameplayScreen g = GameComponents.Instance.GameplayScreen;
            Vector2 pos = FirstBgRenderElement.Position;
            // The smoke puff is added only when the bat's visual position is inside the camera
            // view.
            if (pos.IsOnScreen(g.Camera))
            {
                g.AnimationsRenderer.AddActiveClip("death", pos, false, Factory.SpriteSheet, "puf_simple_frame01", false);
            }

            HolyCrossEffect.HolyCrossed -= RespondToHolyCross;
            _components.GameplayScreen.TestSubject.StateChanged -= TestSubject_StateChanged;
            _components.GameplayScreen.EnteredNewUnmetChunk -= GameplayScreen_EnteredNewUnmetChunk;

            base.RemoveAndDestroy();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            // A disabled bat that never followed just stays idle here; only a disabled follower is
            // destroyed.
            if (_disabled)
            {
                if (_followPlayer)
                {
                    DestroyBat();
                }
                return;
            }

            if (_followPlayer)
            {
                // Update the fly's position
                _curve.Update(time);
                Vector2 playerWorldPos = _components.GameplayScreen.TestSubject.Position;
                // The curve value is an offset in visual space around the chicken's current
                // position, so the bat moves with the chicken.
                FirstBgRenderElement.Position = playerWorldPos.WorldToVisual() + _curve.Value;

                float seconds = (float)time.ElapsedGameTime.TotalSeconds;
                _elapsedSeconds += seconds;

                // Was a second? then suck the corn off
                if (_elapsedSeconds > Seconds)
                {
                    _elapsedSeconds = 0;

                    // Suck corn off
                    _components.GameplayScreen.ScoreKeeper.GiveBonusScore(-CornToSuck, playerWorldPos.WorldToVisual() -
                                                                                       _components.GameplayScreen.Camera.
                                                                                           Position.ToVector2());

                    // Dispatch events
                    if (CornSucked != null)
                    {
                        CornSucked(CornToSuck);
                    }
                }

                // Counted from zero, which StartFollowing sets. Once it passes three seconds the
                // bat disables itself, and the next Update destroys it.
                _timeSinceFollowing += seconds;

                if (_timeSinceFollowing > SecondsUntilExpiration)
                {
                    StopFollowing();
                }
            }
            else
            {
                // We need to start tracking the player
                if (PlayerIsTooClose(StartFollowingDistance))
                {
                    StartFollowing();
                }
            }
        }

        void StartFollowing()
        {
            _followPlayer = true;
            // The bat moves from its block's obstacle list to the gameplay screen's
            // RandomComponents; DestroyBat takes it out of there again.
            BlockModule.Obstacles.Remove(this);
            _components.GameplayScreen.RandomComponents.Add(this);
            _timeSinceFollowing = 0;
        }

        void DestroyBat()
        {
            _components.GameplayScreen.RandomComponents.Remove(this);
            RemoveAndDestroy();
        }

        bool PlayerIsTooClose(float dist)
        {
            Vector2 playerPos = _components.GameplayScreen.TestSubject.Position.WorldToVisual();
            // Both positions are in visual units, so StartFollowingDistance is measured in visual
            // units too.
            return Vector2.Distance(playerPos, FirstBgRenderElement.Position) < dist;
        }

        public void RespondToHolyCross()
        {
            // Only a bat that is currently following reacts; hovering or already disabled bats
            // ignore the cross.
            if (_followPlayer && !_disabled)
            {
                StopFollowing();

                // Dispatch events
                if (IGotHolyCrossed != null)
                {
                    IGotHolyCrossed(this);
                }

                _components.GameplayScreen.ScoreKeeper.GiveBonusScore(50, FirstBgRenderElement.Position - _components.Camera.Position.ToVector2());

                // Generate smoke
                _components.GameplayScreen.AnimationsRenderer.AddActiveClip("death", FirstBgRenderElement.Position, false, Factory.SpriteSheet, "puf_simple_frame01", false);

                // Check for AchievementsTracker
                AchievementsTracker.CheckBreaksStuff();
            }
        }

        void StopFollowing()
        {
            // _followPlayer is left true on purpose: the next Update then sees a disabled follower
            // and destroys the bat.
            _disabled = true;
        }
    }
}
