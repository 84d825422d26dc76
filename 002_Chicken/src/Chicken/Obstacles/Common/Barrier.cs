/*
 * Two doors span the gap between the left and right block walls at the barrier's height, closing
 * and opening in a repeating cycle; touching a door's sensor kills the chicken. Init creates the
 * sprites, then ComputePositions finds the wall edges, sets the open positions and works out
 * travel and speeds. Only then does CreateObstacleBodies size and place a static sensor box for
 * each door, because it needs _maxVDelta and the open positions. Each Update moves both sprites
 * and both bodies by the same _currentVDelta, keeping them lined up.
 */
using System.Collections.Generic;
using Box2D.XNA;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Chicken.Achievements;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Chicken.Environment;

namespace Chicken.Obstacles.Common
{
    public class Barrier : DestructibleObstacle
    {
        /// <summary>
        /// Set by CreateDoors before ComputePositions assigns their origins, so subclasses must
        /// assign both.
        /// </summary>
        protected RenderElement2D leftDoor, rightDoor;

        protected Vector2 leftSize, rightSize;
        Vector2 _leftOpenVPos, _rightOpenVPos;
        /// <summary>
        /// As _currentVDelta grows, the left door moves right and the right door moves left. A
        /// delta of 0 is fully open and _maxVDelta is fully closed.
        /// </summary>
        Vector2 _leftDir = Vector2.UnitX, _rightDir = -Vector2.UnitX;

        /// <summary>
        /// _maxVDelta is half the gap between the open doors, in visual units. At full delta both
        /// inner edges meet in the middle.
        /// </summary>
        float _maxVDelta, _currentVDelta;
        float _vSpeed, _vAcceleration;
        const float ClosingAcceleration = 45;
        /// <summary>
        /// Closing speeds up by 45 per second squared. Opening starts with a negative speed, and
        /// the -8 pushes it further negative, so it also speeds up.
        /// </summary>
        const float SeparatingAcceleration = -8;

        Body _leftBody, _rightBody;
        Vector2 _bLeftOffset, _bRightOffset;

        /// <summary>
        /// Fractions of _maxVDelta used as each stroke's starting speed. For example, with
        /// _maxVDelta 200 the doors start closing at 10 and start opening at -70 units per second.
        /// </summary>
        const float PercentBasedSpeedClosing = 0.05f;   // percentage
        const float PercentBasedSpeedSeparating = 0.35f; // percentage
        float _closingSpeed;
        float _separatingSpeed;

        public override void Init()
        {
            base.Init();
            CreateDoors(out leftSize, out rightSize);
            Vector2 worldPosition = AllocatorResult[0].WorldPosition.WorldToVisual();
            ComputePositions(worldPosition.Y, leftSize.X, leftSize.Y, rightSize.Y, BlockModule);

            leftDoor.Position = _leftOpenVPos;
            rightDoor.Position = _rightOpenVPos;

            CreateObstacleBodies();
        }

        protected virtual void CreateDoors(out Vector2 sizeLeft, out Vector2 sizeRight)
        {
            StaticSprite left = Factory.SpriteSheet.GetSprite("BarrierLeft");
            StaticSprite right = Factory.SpriteSheet.GetSprite("BarrierRight");

            sizeLeft = left.Size;
            sizeRight = right.Size;

            leftDoor = left;
            rightDoor = right;
            BgRenderElements.Add(leftDoor);
            BgRenderElements.Add(rightDoor);
        }

        public void CreateObstacleBodies()
        {
            // The box width is the door's travel distance, not its sprite width; the height is 65%
            // of the sprite height, in world units.
            float doorHDelta = _maxVDelta.ToWorld();
            float leftHeight = leftSize.Y.ToWorld()*0.65f;
            float rightHeight = rightSize.Y.ToWorld()*0.65f;
            BodyDef bodyDef = new BodyDef { type = BodyType.Static };
            _leftBody = GameComponents.Instance.GameplayScreen.World.CreateBody(bodyDef);
            _rightBody = GameComponents.Instance.GameplayScreen.World.CreateBody(bodyDef);
            AddFixtureToBody(_leftBody, doorHDelta, leftHeight);
            AddFixtureToBody(_rightBody, doorHDelta, rightHeight);

            // Each box ends one eighth of the travel short of its door's inner edge. For example,
            // with travel 2 and sprite width 3, the left box spans 0.75 to 2.75 from the door's
            // left edge. The right box spans 0.25 to 2.25 from its door's left edge.
            float leftWidth = doorHDelta/8;
            float unusedWidth = leftSize.X.ToWorld() - doorHDelta;
            _bLeftOffset = new Vector2(doorHDelta/2 - leftWidth + unusedWidth, -leftHeight/2);
            _bRightOffset = new Vector2(doorHDelta/2 + leftWidth, -rightHeight/2);
            _leftBody.Position = _leftOpenVPos.VisualToWorld() + _bLeftOffset;
            _rightBody.Position = _rightOpenVPos.VisualToWorld() + _bRightOffset;

            _leftBody.SetUserData("left barrier body");
            _rightBody.SetUserData("right barrier body");

            Bodies.Add(_leftBody);
            Bodies.Add(_rightBody);
        }

        void AddFixtureToBody(Body b, float w, float h)
        {
            FixtureDef aa = new FixtureDef();
            PolygonShape shape = new PolygonShape();
            shape.SetAsBox(w / 2, h / 2);
            aa.shape = shape;
            aa.isSensor = true;
            b.CreateFixture(aa);
        }

        void ComputePositions(float height, float leftX, float leftY, float rightY, BlockModule bm)
        {
            float x1, x2;
            // x1 and x2 are the inner edges of the left and right walls at this height.
            EnvironmentLevel.DistanceBetweenBlocks(height, bm.LeftBlocks, bm.RightBlocks, out x1, out x2);

            // Even when open, each door reaches 30 units past its wall edge into the gap: the left
            // door's right edge is at x1 + 30 and the right door's left edge at x2 - 30.
            _leftOpenVPos = new Vector2(x1 - leftX + 30, height);
            _rightOpenVPos = new Vector2(x2 - 30, height);

            // The origin is at the bottom-left of each sprite, so Position marks the door's
            // lower-left corner.
            leftDoor.Origin = new Vector2(0, leftY);
            rightDoor.Origin = new Vector2(0, rightY);

            _maxVDelta = (x2 - x1 - 60)/2;
            _closingSpeed = _maxVDelta * PercentBasedSpeedClosing;
            _separatingSpeed = -_maxVDelta * PercentBasedSpeedSeparating;
            _vAcceleration = ClosingAcceleration;
            ApplyInitialPhase();
        }

        void ApplyInitialPhase()
        {
            // Phase 0 starts fully closed, and the first update switches to opening. Larger phases
            // start more open, with the closing speed raised by up to 900. For example, phase 0.5
            // with _maxVDelta 200 starts at delta 100 and closes at Lerp(10, 910, 0.5) = 460.
            _currentVDelta = (1.0f - InitialPhase) * _maxVDelta;

            float s1 = _closingSpeed;
            float s2 = s1 + 900;
            _vSpeed = MathHelper.Lerp(s1, s2, InitialPhase);
        }

        protected override void OnHit(Contact c)
        {
            base.OnHit(c);
            KillChicken();
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            UpdateBarrierParts(time);
        }

        protected virtual void UpdateBarrierParts(GameTime time)
        {
            // Reaching either end clamps the delta and restarts that stroke at its base speed.
            // Acceleration is applied only on frames strictly between the two ends.
            _currentVDelta += _vSpeed*(float)time.ElapsedGameTime.TotalSeconds;
            if (_currentVDelta >= _maxVDelta)
            {
                _currentVDelta = _maxVDelta;
                _vSpeed = _separatingSpeed;
                _vAcceleration = SeparatingAcceleration;
            }
            else if (_currentVDelta <= 0)
            {
                _currentVDelta = 0;
                _vSpeed = _closingSpeed;
                _vAcceleration = ClosingAcceleration;
            }
            else
            {
                _vSpeed += _vAcceleration * (float)time.ElapsedGameTime.TotalSeconds;
            }

            Vector2 leftPart = _leftOpenVPos + _currentVDelta * _leftDir;
            Vector2 rightPart = _rightOpenVPos + _currentVDelta * _rightDir;

            // The bodies follow the same positions converted to world space, plus the fixed
            // offsets from CreateObstacleBodies.
            Vector2 leftPartBody = leftPart.VisualToWorld() + _bLeftOffset;
            Vector2 rightPartBody = rightPart.VisualToWorld() + _bRightOffset;

            leftDoor.Position = leftPart;
            rightDoor.Position = rightPart;
            _leftBody.Position = leftPartBody;
            _rightBody.Position = rightPartBody;
        }

        public override List<Vector2> ExplosionsPositions
        {
            get
            {
                float x1, x2;
                // Each explosion is placed midway between a wall's inner edge and the inner edge
                // of its door, at that door's height.
                EnvironmentLevel.DistanceBetweenBlocks(AllocatorResult[0].WorldPosition.WorldToVisual().Y, BlockModule.LeftBlocks, BlockModule.RightBlocks, out x1, out x2);

                float leftEdge = (leftDoor.Position + leftSize).X;
                float rightEdge = rightDoor.Position.X;
                float centerX = (leftEdge + x1)/2;
                float centerX2 = (rightEdge + x2)/2;

                return new List<Vector2>
                {
                    new Vector2(centerX, leftDoor.Position.Y),
                    new Vector2(centerX2, rightDoor.Position.Y)
                };
            }
        }
    }
}
