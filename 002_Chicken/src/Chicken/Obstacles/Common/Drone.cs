/*
 * A follower obstacle that waits as a looping idle clip and only gives chase while its electricity
 * is on and the ares lies at or below the target. Once it starts, its static physics body is
 * queued for removal and drawing switches from the idle clip to the follower's angry clip.
 * Switching the electricity off makes it stop following. Explosions and the removal puff use the
 * idle clip's position before the chase and the follower's position after it.
 */
using System;
using System.Collections.Generic;
using Chicken.Effects.Military;
using Chicken.Extensions;
using Chicken.Motions;
using Chicken.Obstacles.Physics;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Common
{
    class Drone : FollowerObstacle, IElectricityBased
    {
        /// <summary>
        /// The base constructor reads this to start the countdown, so the drone chases for 10 s
        /// instead of the default 3 s.
        /// </summary>
        protected override TimeSpan InitialRemainingFollowTime
        {
            get { return TimeSpan.FromSeconds(10); }
        }

        /// <summary>
        /// The drone must come within 2 world units to catch, instead of the default 3.
        /// </summary>
        protected override float TargetCatchLimitDistance
        {
            get
            {
                return 2f;
            }
        }

        /// <summary>
        /// The base builds the follower from this clip in Init. BgRenderElements is then emptied,
        /// so the clip is drawn through the follower and not also as a background element.
        /// </summary>
        protected override RenderElement2D GetRendererElement()
        {
            var result = SetupAsAnimatedClip(@"Motions\OCEC\drone_angry", "body_top", 0, null, null, false);
            result.Rotation = 0;
            BgRenderElements.Clear();
            return result;
        }
        /// <summary>
        /// The follower sprite is anchored at its corner, not at the half size the base uses.
        /// </summary>
        protected override Vector2 InFlightOrigin(RenderElement2D renderElement)
        {
            return Vector2.Zero;
        }

        private ElectricityState _electricityState;

        /// <summary>
        /// base.Init must run first because it creates follower and a default target, which the
        /// decoy-aware target then replaces. The idle clip has to exist before
        /// MoveDronesAwayFromWall shifts it.
        /// </summary>
        public override void Init()
        {
            base.Init();
            _electricityState = new ElectricityState(this);
            target = DecoyEffect.GetCurrentTarget(FirstAres.WorldPosition.WorldToVisual());
            GetIdleDrone();

            MoveDronesAwayFromWall();
        }

        private void MoveDronesAwayFromWall()
        {
            // The same 100-unit shift, mirrored for inverse ares, moves the idle clip in visual
            // units and the follower in world units, so both stay together.
            Vector2 offset = FirstAresIsInverse ? new Vector2(-100f, 0f) : new Vector2(100f, 0f);
            _idle.Position += offset;
            follower.WorldPosition += offset.VisualToWorld();
        }

        private AnimatedClip _idle;

        private void GetIdleDrone()
        {
            _idle = SetupAsAnimatedClip(@"Motions\OCEC\drone_idle", "body_top", 0, null, null, true);
            _idle.Rotation = 0;
            BgRenderElements.Clear();
        }

        /// <summary>
        /// Before the first chase only the idle clip is drawn. After it, the base draws the
        /// follower.
        /// </summary>
        public override void DrawBehind(GameTime time)
        {
            if (!isOrWasFollowing)
                _idle.Draw(time);
            else
                base.DrawBehind(time);
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            if (!isOrWasFollowing)
                _idle.Update(time);
        }

        /// <summary>
        /// Adds two conditions to the base distance test: electricity must be on, and the ares Y
        /// must not exceed the target's Y.
        /// </summary>
        protected override void TryStartFollowing()
        {
            if (_electricityState.IsElectricityOn && FirstAresWorldPosition.Y <= target.Position.Y &&
                Vector2.Distance(target.Position, FirstAresWorldPosition) < DetectionRadius)
            {
                StartFollowing();
            }

        }

        /// <summary>
        /// Runs once, because TryStartFollowing is only reached while isOrWasFollowing is false.
        /// Bodies must hold at least one body here, or Bodies[0] throws.
        /// </summary>
        public override void StartFollowing()
        {
            base.StartFollowing();
            components.GameplayScreen.BodiesToBeRemoved.Add(Bodies[0]);
            Bodies.Clear();
        }

        public bool IsElectricityOn
        {
            get { return _electricityState.IsElectricityOn; }
            // Turning the power off calls StopFollowing. That call does nothing unless the drone
            // is chasing and not already going away.
            set
            {
                _electricityState.IsElectricityOn = value;

                if (!_electricityState.IsElectricityOn)
                {
                    StopFollowing();
                }
            }
        }

        public Vector2 WireConnectionPoint { get { return _electricityState.WireConnectionPoint; } }

        private bool exploded;

        /// <summary>
        /// Sets exploded before the base call, so that RemoveAndDestroy skips the puff animation.
        /// </summary>
        public override bool TryDestroyByRangedAction(EDestructionCause cause)
        {
            GameComponents.Instance.GameplayScreen.RandomComponents.Remove(this);
            exploded = true;
            return base.TryDestroyByRangedAction(cause);

        }

        public override List<Vector2> ExplosionsPositions
        {
            get
            {
                if (isOrWasFollowing)
                    return MovingPartsPositions;
                else
                    return new List<Vector2> { _idle.Position };
            }
        }

        public void DisableElectricityPermanently()
        {
            _electricityState.DisableElectricityPermanently();
        }

        

        public override List<Vector2> MovingPartsPositions
        {
            get
            {
                return new List<Vector2>
                           {
                               follower.WorldPosition.WorldToVisual(),
                           };
            }
        }

        /// <summary>
        /// When the drone leaves without exploding, a puff clip plays at the follower's position,
        /// but only if that point is on screen within a 50-unit margin.
        /// </summary>
        public override void RemoveAndDestroy()
        {
            if (!exploded)
            {
                GameplayScreen gs = GameComponents.Instance.GameplayScreen;
                Vector2 pos = MovingPartsPositions[0];
                if (pos.IsOnScreen(gs.Camera as Camera, 50))
                    gs.AnimationsRenderer
                        .AddActiveClip("death", pos, false, Factory.SpriteSheet, "puf_simple_frame01");
            }
            base.RemoveAndDestroy();
        }
    }
}
