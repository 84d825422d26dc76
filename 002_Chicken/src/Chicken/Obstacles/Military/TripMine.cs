/*
 * Mine with a laser wire that explodes when the chicken crosses the wire's line. Init derives the
 * wire direction from the sprite rotation. Until the mine is triggered, each Update measures the
 * chicken's distance from that line in world space and triggers once it drops under the chicken's
 * scaled radius. Triggering removes the mine and explodes it, kills the chicken if it is within
 * 170 visual units, and raises a static event that reaches subscribers for every mine.
 */
using System;
using Chicken.Extensions;
using Chicken.Player;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Military
{
    class TripMine : DestructibleObstacle
    {
        GameComponents _components = GameComponents.Instance;

        const float MinSafeDistance = 170f;

        bool _hitLaserRay;
        Vector2 _wireDir;

        public bool Triggered { get; private set; }
        public static event EventHandler<TripMineTriggeredEventArgs> TripMineTriggered;

        public override void Init()
        {
            base.Init();
            SetupAsStaticSpriteIlo();

            _wireDir = new Vector2(
                (float)Math.Cos(FirstBgRenderElement.Rotation), (float) Math.Sin(FirstBgRenderElement.Rotation));
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            if (Triggered)
            {
                return;
            }

            TestSubject testSubject = _components.GameplayScreen.TestSubject;

            Vector2 chickenPos = testSubject.Position;
            // _wireDir is a unit vector, so its perpendicular is too. Dotting the mine-to-chicken
            // vector with it gives the signed distance from the chicken to the wire's infinite
            // line; the chicken's position along the wire is not checked.
            Vector2 wirePerpCW = _wireDir.PerpendicularClockwise();

            Vector2 localMineToChicken = FirstAresWorldPosition - chickenPos;

            float distanceInPerpDir = Vector2.Dot(localMineToChicken, wirePerpCW);
            if (!_hitLaserRay)
            {
                if (Math.Abs(distanceInPerpDir) < testSubject.Snowman.BodyDefaultRadius * testSubject.Snowman.Scale)
                {
                    _hitLaserRay = true;

                    float distanceToChicken = Vector2.Distance(chickenPos.WorldToVisual(), FirstBgRenderElement.Position);
                    TriggerExplosion(distanceToChicken);
                }
            }
            else
            {
                if (Math.Abs(distanceInPerpDir) >= testSubject.Snowman.BodyDefaultRadius * testSubject.Snowman.Scale)
                {
                    _hitLaserRay = false;
                }
            }
        }

        void TriggerExplosion(float distanceToMine)
        {
            Triggered = true;

            // IsDeadly starts false and is set only in the close-range branch, so subscribers
            // learn whether the blast killed the chicken.
            TripMineTriggeredEventArgs args = new TripMineTriggeredEventArgs()
                {DistanceToMine = distanceToMine};

            BlockModule.Obstacles.Remove(this);
            RemoveAndDestroy();

            ExplodeAt(FirstBgRenderElement.Position);

            if (distanceToMine <= MinSafeDistance)
            {
                args.IsDeadly = true;
                KillChicken();
            }

            if (TripMineTriggered != null)
            {
                TripMineTriggered(this, args);
            }
        }

        public override void DrawBehind(GameTime time)
        {
            if (!Triggered)
            {
                base.DrawBehind(time);
            }
        }

        public override bool TryDestroy(EDestructionCause destructionCause)
        {
            // Triggered follows whether the base destruction succeeded; once true, it stops Update
            // and hides the sprite.
            Triggered = base.TryDestroy(destructionCause);
            return Triggered;
        }
    }

    class TripMineTriggeredEventArgs : EventArgs
    {
        public float DistanceToMine;
        public bool IsDeadly;
    }
}
