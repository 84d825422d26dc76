/*
 * Runs a translucent crosshair that chases its FollowerTarget once the target comes within
 * InitialDetectionRadius. It moves toward the target at Speed, pauses beyond MaxFollowRadius and
 * catches the target within TargetCatchLimitDistance, which plays a gunshot. The first chase moves
 * the crosshair from its block module's obstacles to the gameplay screen's random components, so
 * its lifetime is no longer tied to the block. From then on it deletes itself once the target is
 * more than GoAwayForeverRadius away.
 */
using Box2D.XNA;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Chicken.Sounds;
using Microsoft.Xna.Framework;
using System;
using Chicken.Effects.Military;

namespace Chicken.Obstacles.Military
{
    class SniperCrosshair : DestructibleObstacle, IFollower
    {
        #region Consts
        /// <summary>
        /// All radii and the speed are converted from visual values to world units, so they compare
        /// directly with body positions.
        /// </summary>
        static readonly float InitialDetectionRadius = 300.ToWorld();
        static readonly float MaxFollowRadius = 400.ToWorld();
        static readonly float GoAwayForeverRadius = 600.ToWorld();
        static readonly float Speed = 200.ToWorld();
        static readonly float TargetCatchLimitDistance = 3.ToWorld();
        #endregion

        GameComponents _components = GameComponents.Instance;

        #region Fields
        FollowerTarget _target;
        bool _following;
        /// <summary>
        /// Set when the crosshair leaves its block module; only after that can it delete itself by
        /// distance.
        /// </summary>
        bool _removed;
        bool _targetCaught;
        #endregion

        #region Public Interface
        public override void Init()
        {
            base.Init();
            SetupAsStaticSpriteIlo();
            FirstBgRenderElement.Alpha = 0.6f;

            _target = DecoyEffect.GetCurrentTarget(FirstAres.WorldPosition.WorldToVisual());
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            // keep following the target until it's close or until you reach a maximum limit

            float d = Vector2.Distance(_target.Position, Bodies[0].Position);

            // After a catch the crosshair stops moving, but the removal check below still runs.
            if (!_targetCaught)
            {
                // Following resumes whenever the target comes back inside the detection radius
                // after a pause.
                if (d < InitialDetectionRadius && !_following)
                {
                    StartFollowing();
                }

                if (_following)
                {
                    if (d > MaxFollowRadius)
                    {
                        StopFollowing();
                    }
                    else
                    {
                        Vector2 dir = _target.Position - Bodies[0].Position;
                        dir.Normalize();
                        // The step is Speed times elapsed seconds; at 1/60 s that is about 3.3
                        // visual units, converted to world.
                        Bodies[0].Position += Speed * dir * (float)time.ElapsedGameTime.TotalSeconds;
                        FirstBgRenderElement.Position = Bodies[0].Position.WorldToVisual();

                        // d is measured before this frame's step, so the catch test uses the
                        // pre-move distance.
                        if (d < TargetCatchLimitDistance)
                        {
                            _target.OnTargetCaught(this);
                            _targetCaught = true;
                            GameComponents.Instance.Audio.Gameplay.PlaySound(GameplaySounds.SniperGunshot);
                        }
                    }
                }
            }

            if (d > GoAwayForeverRadius && _removed)
            {
                _components.GameplayScreen.RandomComponents.Remove(this);
                RemoveAndDestroy();
            }
        }

        /// <summary>
        /// The crosshair is moved from the block module to the random components so it stays
        /// updated while it chases.
        /// </summary>
        public void StartFollowing()
        {
            _following = true;
            _removed = true;
            BlockModule.Obstacles.Remove(this);
            _components.GameplayScreen.RandomComponents.Add(this);
        }

        public void StopFollowing()
        {
            _following = false;
        }
        #endregion

        public FollowerTarget Target
        {
            get { return _target; }
            set { _target = value; }
        }

        public override bool TryDestroyByImpact(EDestructionCause cause, Contact c)
        {
            return false;
        }

        public override bool TryDestroy(EDestructionCause cause)
        {
            // Guards against destroying twice; the crosshair is removed from both collections,
            // since either may hold it.
            if (this.isBeingDestroyed) return false;

            var g = _components.GameplayScreen;
            g.RandomComponents.Remove(this);
            BlockModule.Obstacles.Remove(this);
            RemoveAndDestroy();
            if (IsExplosive) Explode();
            Bodies.Clear();
            isBeingDestroyed = true;
            OnDestroy(cause);
            return true;
        }

        public System.Collections.Generic.List<Vector2> MovingPartsPositions
        {
            // A new list holding the body position converted to visual units; TargetPositions
            // returns the same list.
            get { return new System.Collections.Generic.List<Vector2> { Bodies[0].Position.WorldToVisual() }; }
        }

        public System.Collections.Generic.List<Vector2> StaticPartsPositions
        {
            get { return new System.Collections.Generic.List<Vector2>(); }
        }

        public override bool IsExplosive
        {
            get { return false; }
        }

        public override System.Collections.Generic.List<Vector2> TargetPositions
        {
            get { return MovingPartsPositions; }
        }
    }
}
