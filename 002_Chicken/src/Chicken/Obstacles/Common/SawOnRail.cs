/*
 * A deadly saw that moves back and forth along a straight 390-unit rail over 3 s each way, and its
 * sensor body moves with it. The path starts at the ares position and points along the render
 * element's rotation, mirrored for inverse ares. Drawing puts one rail sprite behind the saw and
 * one in front.
 */
using System;
using System.Collections.Generic;
using Box2D.XNA;
using Chicken.Motions;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Chicken.Extensions;
using System.Linq;

namespace Chicken.Obstacles.Common
{
    public class SawOnRail : DestructibleObstacle
    {
        private StaticSprite upRail;
        private StaticSprite downRail;

        private Transition2D _transition;

        private static readonly TimeSpan Duration = TimeSpan.FromSeconds(3);

        private RenderElement2D renderElement;

        /// <summary>
        /// Order matters: CreateTransition reads renderElement.Rotation, so the render element must
        /// be created first.
        /// </summary>
        public override void Init()
        {
            base.Init();

            renderElement = CreateRenderElement(FirstAresWorldPosition, FirstAresRotation);
            BgRenderElements.Add(renderElement);

            Bodies.Add(InLevelObstacle.GetStaticSensorBodyForAres(FirstAres));

            CreateTransition();
            CreateRailSprites();
        }

        /// <summary>
        /// Builds the default animated saw centred on its frame. Subclasses may return any element,
        /// as long as it carries the rotation the path should follow.
        /// </summary>
        protected virtual RenderElement2D CreateRenderElement(Vector2 worldPos, float rotation)
        {
            Rectangle sourceRect = Factory.SpriteSheet.GetRectangle("Saw");

            AnimationSettings animSettings = new AnimationSettings(2, 2, 4, 32, 0, new Vector2(0, 0), sourceRect, 2);

            AnimatedSprite sprite = InLevelObstacle.CreateAnimation(FirstAres, ref animSettings, Factory.SpriteSheet.GetTexture("Saw"));
            sprite.Origin = sprite.CurrentAnimation.Animation.FrameSize / 2;
            return sprite;
        }

        private void CreateTransition()
        {
            Vector2 position = FirstAresWorldPosition.WorldToVisual();

            // Ensure that the transition has same direction as the renderElement
            Vector2 localDirection = FirstAresIsInverse ? -Vector2.UnitX * 390 : Vector2.UnitX * 390;

            float angle = renderElement.Rotation;

            Matrix transform = Matrix.CreateRotationZ(angle);
            localDirection = Vector2.Transform(localDirection, transform);

            _transition = new Transition2D(
                position, 
                position + localDirection, 
                Duration);

            // Starts partway along the path. Value and CurrentTime are both set so they agree. For
            // example, InitialPhase 0.5 places the saw 195 units along the path with 1.5 s already
            // elapsed.
            _transition.Value = _transition.StartPos + localDirection * InitialPhase;
            _transition.CurrentTime = TimeSpan.FromTicks(Convert.ToInt64(Math.Round(InitialPhase * Duration.Ticks)));
        }

        private void CreateRailSprites()
        {
            downRail = Factory.SpriteSheet.GetSprite("SawRailDown");
            downRail.Position = FirstAresWorldPosition.WorldToVisual();
            upRail = Factory.SpriteSheet.GetSprite("SawRailUp");
            upRail.Position = FirstAresWorldPosition.WorldToVisual();

            // Inverse rails are anchored at their right edge so they extend leftwards from the
            // ares, matching the mirrored path. The down rail's origin Y is negated relative to
            // the up rail's.
            if (FirstAresIsInverse)
            {
                downRail.Origin = new Vector2(downRail.Size.X, -downRail.Size.Y / 2);
                upRail.Origin = new Vector2(upRail.Size.X, upRail.Size.Y / 2);
            }
            else
            {
                downRail.Origin = new Vector2(0, -downRail.Size.Y / 2);
                upRail.Origin = new Vector2(0, upRail.Size.Y / 2);
            }
            downRail.Rotation = FirstAresRotation;
            upRail.Rotation = FirstAresRotation;
        }

        protected override void OnHit(Box2D.XNA.Contact c)
        {
            base.OnHit(c);
            this.KillChicken();
        }

        /// <summary>
        /// The saw is drawn between the two rails, so it appears to run inside the track.
        /// </summary>
        public override void DrawBehind(GameTime time)
        {
            Renderer.DrawGraphics(upRail);
            base.DrawBehind(time);
            Renderer.DrawGraphics(downRail);
        }

        /// <summary>
        /// While the transition runs, the saw sprite and every body take its value, with the body
        /// converted to world units. On the frame it finishes, it is reversed instead and positions
        /// are left as they were. The transition then advances in either case.
        /// </summary>
        public override void Update(GameTime time)
        {
            base.Update(time);
            // If transition still updates
            if (!_transition.IsFinished)
            {
                renderElement.Position = _transition.Value;
                foreach (var body in Bodies)
                {
                    body.Position = _transition.Value.VisualToWorld();
                }
            }
            // If transition has finished, basically reverse the direction
            else
            {
                _transition.Reverse();
            }
            
            _transition.Update(time);
        }
        /// <summary>
        /// Explosions spawn at the first background render element's current position.
        /// </summary>
        public override List<Vector2> ExplosionsPositions
        {
            get { return new List<Vector2> { FirstBgRenderElement.Position }; }
        }
    }
}
