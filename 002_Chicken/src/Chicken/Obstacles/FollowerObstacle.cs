/*
 * A base for obstacles that wait until their target comes within DetectionRadius of the ares and
 * then chase it through a TargetFollower. During the chase the follow distance shrinks while the
 * target is slow and grows while it is fast. The chase ends when time runs out, when the distance
 * passes a threshold, on a catch, or on StopFollowing. The obstacle then moves its desired
 * distance out to the screen's right border and removes itself. Static events announce chase
 * starts and successful avoidance. Init must run before Update, because it creates follower and
 * target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Sound;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Chicken.Obstacles.Physics;

namespace Chicken.Obstacles
{
    class FollowerObstacle : DestructibleObstacle, IFollower
    {
        /// <summary>
        /// Captured at construction and used for the gameplay screen throughout.
        /// </summary>
        protected GameComponents components = GameComponents.Instance;

        // How much time the object will stay in the level ignoring the test subject
        private const float GoAwaySeconds = 2f;
        public delegate void FollowerObstacleHandler(FollowerObstacle fo);
        /// <summary>
        /// The events are static, so handlers hear every instance. Each instance subscribes to
        /// FollowerStartedFollowing in Init and unsubscribes in RemoveAndDestroy.
        /// </summary>
        public static event FollowerObstacleHandler FollowerObstacleSuccessfullyAvoided;

        public delegate void FollowerStartedFollowingHandler(FollowerObstacle fo);

        public static event FollowerStartedFollowingHandler FollowerStartedFollowing;

        protected TargetFollower follower;
        /// <summary>
        /// Makes the avoided event fire at most once per obstacle, across TryGoAway, FooledByDecoy
        /// and StopFollowing.
        /// </summary>
        private bool followerObstacleSuccessfullyAvoided;
        // duration of the chase after activated
        private TimeSpan chaseDuration;
        /// <summary>
        /// Counts down from InitialRemainingFollowTime only while chasing. The obstacle goes away
        /// once it drops below zero.
        /// </summary>
        private TimeSpan remainingFollowTime;
        /// <summary>
        /// No catch is possible during the first second of a chase.
        /// </summary>
        private readonly TimeSpan HarmlessDuration = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Set to true in StartFollowing and never cleared, so it stays true through going away.
        /// </summary>
        protected bool isOrWasFollowing;
        private bool goingAway;
        private Transition1D goAwayTransition;
        private bool fooledByDecoy;
        protected FollowerTarget target;

        /// <summary>
        /// Subclasses return a sound to loop during the chase. Null means the chase is silent.
        /// </summary>
        protected virtual GameplaySounds? LoopingBackgroundSound
        {
            get
            {
                return null;
            }
        }

        protected IActiveInstance _backgroundLoop { get; set; } // set when there is a sound that is played in looping

        protected void StopSounds()
        {
            if (_backgroundLoop != null)
                _backgroundLoop.Stop();
            
        }

        protected void StartBackgroundSound()
        {
            if (LoopingBackgroundSound != null)
                _backgroundLoop = GameComponents.Instance.Audio.Gameplay.PlaySound(LoopingBackgroundSound.Value, true, false);
            
        }

        /// <summary>
        /// Reads the virtual property, so an override such as Drone's 10 s sets the countdown.
        /// </summary>
        public FollowerObstacle()
        {
            remainingFollowTime = InitialRemainingFollowTime;
        }

        protected virtual TimeSpan InitialRemainingFollowTime
        {
            get { return TimeSpan.FromSeconds(3); }
        }

        /// <summary>
        /// Tuning values in world units, or world units per second, for subclasses to override.
        /// UpdateDesiredDistance always drifts back to DesiredWorldDistance.
        /// </summary>
        protected virtual float DesiredWorldDistance
        {
            get { return 3; }
        }

        protected virtual float ClosingSpeedOnDecelerate
        {
            get { return 2f; }
        }

        protected virtual float LagSpeedOnAccelerate
        {
            get { return 2f; }
        }

        protected virtual float GoAwayDistanceThreshold
        {
            get { return 7f; }
        }

        protected virtual float ReturnToNormalDistanceSpeed
        {
            get { return 0.5f; }
        }

        protected virtual float TargetCatchLimitDistance
        {
            get { return 3f; }
        }

        protected virtual float DetectionRadius
        {
            get { return 8f; }
        }


        /// <summary>
        /// Each subscription made here is removed in RemoveAndDestroy. goAwayTransition gets real
        /// parameters later in GoAway.
        /// </summary>
        public override void Init()
        {
            base.Init();

            var element = GetRendererElement();
            follower = new TargetFollower(element, InFlightOrigin(element), DesiredWorldDistance, 5f, 8f);
            goAwayTransition = new Transition1D(DesiredWorldDistance,
                                                700.ToWorld(),
                                                TimeSpan.FromSeconds(GoAwaySeconds));

            components.GameplayScreen.CollectibleEffectManager.StartEffect += CollectibleEffectManager_StartEffect;

            target = new FollowerTarget(GameComponents.Instance.GameplayScreen.TestSubject);

            FollowerStartedFollowing += FollowerObstacle_FollowerStartedFollowing;
        }

        protected virtual Vector2 InFlightOrigin(RenderElement2D renderElement)
        {
            return (renderElement.UnscaledSize / 2);
        }

        protected virtual RenderElement2D GetRendererElement()
        {
            return InLevelObstacle.GetStaticSpriteForAres(Factory.SpriteSheet, FirstAres);
        }

        /// <summary>
        /// A new chaser with the same factory name stops any older chaser of that name that is
        /// already following, so only the newest one keeps chasing. The sender is excluded because
        /// it hears its own event.
        /// </summary>
        private void FollowerObstacle_FollowerStartedFollowing(FollowerObstacle fo)
        {
            if (isOrWasFollowing && fo.Factory.Name == this.Factory.Name && fo != this)
                StopFollowing();
        }


        private void CollectibleEffectManager_StartEffect(object sender, Effects.EffectArgs e)
        {
            OnApplyEffect(e.Effect.Name);
        }

        protected virtual void OnApplyEffect(EEffect effect) { }

        public override void DrawBehind(GameTime time)
        {
            base.DrawBehind(time);
            follower.Draw(time);
        }

        /// <summary>
        /// Before a chase this only tests whether to start. During and after it, it moves the
        /// follower, adjusts distance, counts time, checks for going away and catching. The render
        /// element is updated every frame in both states.
        /// </summary>
        public override void Update(GameTime time)
        {
            base.Update(time);

            if (isOrWasFollowing == false)
                TryStartFollowing();
            else
            {
                follower.Update(time);
                UpdateDesiredDistance(time);

                remainingFollowTime -= time.ElapsedGameTime;
                chaseDuration += time.ElapsedGameTime;

                TryGoAway();

                ///Test if Ares is caught by follower obstacle
                TestIfTargetIsCaught();
            }

            follower.UpdateRenderElement(time);
        }

        /// <summary>
        /// Checks run in order: going away overrides everything, then a slow target, then a fast
        /// one. Otherwise the distance drifts back toward the default. For example, from 4 back to
        /// 3 at 0.5 units/s takes about 1.8 s to come within 0.1, and then it snaps to 3. A fast
        /// target at 2 units/s pushes 3 past the 7 threshold in 2 s, which triggers going away.
        /// </summary>
        private void UpdateDesiredDistance(GameTime time)
        {
            var elapsedSeconds = (float)time.ElapsedGameTime.TotalSeconds;

            if (goingAway)
            {
                UpdateGoingAway(time);
                return;
            }

            if (TargetIsSlow())
            {
                var speed = ClosingSpeedOnDecelerate * elapsedSeconds;
                // Clamped at 0, so the follower can close in fully but never pass through the
                // target.
                follower.DesiredWorldDistance = Math.Max(0, follower.DesiredWorldDistance - speed);
                return;
            }
            if (TargetIsFast())
            {
                var speed = LagSpeedOnAccelerate * elapsedSeconds;
                follower.DesiredWorldDistance += speed;
                return;
            }


            var dif = DesiredWorldDistance - follower.DesiredWorldDistance;
            if (Math.Abs(dif) < 0.1f)
            {
                follower.DesiredWorldDistance = DesiredWorldDistance;
                return;
            }

            var wspeed = ReturnToNormalDistanceSpeed * elapsedSeconds * Math.Sign(dif);
            follower.DesiredWorldDistance += wspeed;
        }

        private bool TargetIsFast()
        {
            return target.IsFast();
        }

        /// <summary>
        /// Distance is measured from the follower to the test subject itself, not to target.
        /// Catching first tells the target, then stops following.
        /// </summary>
        protected bool TestIfTargetIsCaught()
        {
            if (chaseDuration >= HarmlessDuration && Vector2.Distance(follower.WorldPosition, components.GameplayScreen.TestSubject.Position) < TargetCatchLimitDistance)
            {
                target.OnTargetCaught(this);
                StopFollowing();
                return true;
            }
            return false;
        }

        protected bool TargetIsSlow()
        {
            return target.IsSlow();
        }

        /// <summary>
        /// The base start condition is distance alone, measured from the target to the ares
        /// position.
        /// </summary>
        protected virtual void TryStartFollowing()
        {
            if (Vector2.Distance(target.Position, FirstAresWorldPosition) < DetectionRadius)
                StartFollowing();
        }

        /// <summary>
        /// Moves the obstacle out of the block's obstacles and into the screen's random components,
        /// so its updates are no longer tied to the block. isOrWasFollowing is set before the event
        /// is raised.
        /// </summary>
        public virtual void StartFollowing()
        {
            StartBackgroundSound();
            isOrWasFollowing = true;
            chaseDuration = TimeSpan.Zero;
            BlockModule.Obstacles.Remove(this);
            components.GameplayScreen.RandomComponents.Add(this);

            if (FollowerStartedFollowing != null)
                FollowerStartedFollowing(this);
            
        }


        /// <summary>
        /// The transition pushes the desired distance outward. When it finishes, the obstacle
        /// removes itself from the random components and is destroyed.
        /// </summary>
        private void UpdateGoingAway(GameTime time)
        {
            goAwayTransition.Update(time);
            follower.DesiredWorldDistance = goAwayTransition.Value;

            if (goAwayTransition.IsFinished)
            {
                components.GameplayScreen.RandomComponents.Remove(this);
                RemoveAndDestroy();
            }
        }

        private void TryGoAway()
        {
            // Ticks < 0 means a countdown at exactly zero does not trigger yet. The avoided event
            // is raised only while the test subject is alive.
            if (!goingAway && (remainingFollowTime.Ticks < 0 || follower.DesiredWorldDistance > GoAwayDistanceThreshold))
            {

                if (FollowerObstacleSuccessfullyAvoided != null)
                    if (!GameComponents.Instance.GameplayScreen.TestSubject.IsDead && !followerObstacleSuccessfullyAvoided)
                    {
                        FollowerObstacleSuccessfullyAvoided(this);
                        followerObstacleSuccessfullyAvoided = true;
                    }

                StopSounds();
                GoAway();
            }
        }

        /// <summary>
        /// The duration scales with how far the follower still has to go, so it moves outward at
        /// about the same speed every time. With R = 700.ToWorld(), starting at the default
        /// distance 3 takes exactly 2 s, and starting further out takes proportionally less.
        /// </summary>
        private void GoAway()
        {
            var rightBorderInWorldUnits = 700.ToWorld();
            var playerFollowerDist = rightBorderInWorldUnits - follower.DesiredWorldDistance;
            var playerDist = (rightBorderInWorldUnits - DesiredWorldDistance);
            var goAwaySeconds = playerFollowerDist / playerDist * GoAwaySeconds;
            goAwayTransition.SetNewParameters(follower.DesiredWorldDistance,
                                              700.ToWorld(),
                                              TimeSpan.FromSeconds(goAwaySeconds));
            goingAway = true;
        }

        /// <summary>
        /// Unsubscribing from both events means a removed obstacle no longer reacts to effects or
        /// to other followers starting.
        /// </summary>
        public override void RemoveAndDestroy()
        {
            StopSounds();
            base.RemoveAndDestroy();
            components.GameplayScreen.CollectibleEffectManager.StartEffect -= CollectibleEffectManager_StartEffect;
            FollowerStartedFollowing -= FollowerObstacle_FollowerStartedFollowing;
        }

        /// <summary>
        /// Only marks the decoy and may raise the avoided event. The chase itself goes on against
        /// the decoy target.
        /// </summary>
        private void FooledByDecoy()
        {
            if (!fooledByDecoy && !goingAway && isOrWasFollowing)
            {
                if (FollowerObstacleSuccessfullyAvoided != null)
                    if (!GameComponents.Instance.GameplayScreen.TestSubject.IsDead && !followerObstacleSuccessfullyAvoided)
                    {
                        FollowerObstacleSuccessfullyAvoided(this);
                        followerObstacleSuccessfullyAvoided = true;
                    }

                fooledByDecoy = true;
            }
        }

        /// <summary>
        /// Changing the target resets the follower's distance to the default. A decoy target counts
        /// as being avoided.
        /// </summary>
        public virtual FollowerTarget Target
        {
            get { return target; }
            set
            {
                target = value;
                follower.Target = target;
                follower.DesiredWorldDistance = DesiredWorldDistance;

                if (target != null && target.IsDecoy())
                {
                    FooledByDecoy();
                }
            }
        }

        /// <summary>
        /// The sound is always stopped. Going away and the avoided event happen only once, while
        /// chasing and not already going away.
        /// </summary>
        public virtual void StopFollowing()
        {
            StopSounds();
            if (isOrWasFollowing && !goingAway)
            {
                GoAway();

                if (FollowerObstacleSuccessfullyAvoided != null)
                    if (!GameComponents.Instance.GameplayScreen.TestSubject.IsDead && !followerObstacleSuccessfullyAvoided)
                    {
                        FollowerObstacleSuccessfullyAvoided(this);
                        followerObstacleSuccessfullyAvoided = true;
                    }
            }
        }

        /// <summary>
        /// Returns a point at the sprite's leading horizontal edge, half its height above its
        /// position. For position (100,200), size (40,20) and a non-inverse ares, that gives
        /// (120,190).
        /// </summary>
        public virtual List<Vector2> MovingPartsPositions
        {
            get
            {
                var pos = follower.Sprite.Position;
                var size = follower.Sprite.Size;
                var minus = FirstAresIsInverse ? -size.X / 2 : size.X / 2;
                var point = new Vector2(pos.X + minus, pos.Y - size.Y / 2);
                return new List<Vector2>() { point };
            }
        }

        public virtual List<Vector2> StaticPartsPositions
        {
            get { return MovingPartsPositions; }
        }

        /// <summary>
        /// During an active chase effects attach to the moving part. Otherwise they use the static
        /// parts, which by default are the same point.
        /// </summary>
        public override Vector2 VisualEffectsOrigin
        {
            get
            {
                if (isOrWasFollowing && (goingAway == false))
                    return MovingPartsPositions[0];

                return StaticPartsPositions[0];
            }
        }
    }
}
