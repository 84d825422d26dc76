/*
 * Runs a launcher that slides left and right between the block walls and fires a robot when its
 * FollowerTarget comes level with it. Init picks the target and builds the cannon sprite and
 * sensor body, the rail, the horizontal limits and the hidden robot, then randomizes the direction
 * and start X. The limits read the cannon sprite's size, and the randomization reads the limits,
 * so that order matters. Each Update moves the cannon, waits out a cooldown, plays the firing
 * animation when the target is in range and launches when the animation reaches frame 6. The robot
 * flies for at most MaxRobotLife and explodes on timeout or on touching the target. That flight
 * logic sits outside the destroyed check, so a robot keeps flying after its launcher is destroyed.
 */
using System;
using System.Collections.Generic;
using Box2D.XNA;
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Chicken.Textures;
using Jalnonor.Games.Common.Rendering;              
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Chicken.Effects.Military;

namespace Chicken.Obstacles.Military
{   
    class RobotLauncher : DestructibleObstacle, IFollower
    {
        #region Consts

        /// <summary>
        /// Robot speed in visual units per second.
        /// </summary>
        private const float RobotMoveSpeed = 300f; 
        private static readonly TimeSpan CoolDownTime = TimeSpan.FromSeconds(1);
        /// <summary>
        /// At 0, both steering vectors in PropelRobot are zero, so the robot keeps its launch
        /// direction straight along -Y.
        /// </summary>
        private const float SteeringVectorLength = 0f;

        #endregion Consts

        public delegate void KilledByRocketDelegate(RobotLauncher rl);
        /// <summary>
        /// Static, so a subscriber hears about every launcher whose robot catches its target.
        /// </summary>
        public static event KilledByRocketDelegate CaughtByRocket;

        GameComponents _components = GameComponents.Instance;
        /// <summary>
        /// Longest time a robot flies before it explodes on its own.
        /// </summary>
        private readonly TimeSpan MaxRobotLife = TimeSpan.FromSeconds(2.5);

        #region Fields
        /// <summary>
        /// Visual units per second; RandomizeStartParams flips its sign at random and MoveLeftRight
        /// flips it at each limit.
        /// </summary>
        float _horizontalMoveSpeed = 20;
        /// <summary>
        /// Starts at the full cooldown so the first launch is not delayed.
        /// </summary>
        TimeSpan _waitingTime = CoolDownTime;
        #endregion

        #region Init
        public override void Init()
        {
            base.Init();

            // DecoyEffect picks which FollowerTarget this launcher chases, based on the allocation
            // point.
            _target = DecoyEffect.GetCurrentTarget(FirstAres.WorldPosition.WorldToVisual());

            CreateCannon();
            CreateRail();
            ComputeXLimits(BlockModule);
            CreateRobot();

            RandomizeStartParams();
        }

        private void CreateCannon()
        {
            var textureName = AllocatorResult[0].ObstacleData.Textures[0];
            var frameSize = Factory.SpriteSheet.GetRectangle(textureName);

            Texture2D texture = Factory.SpriteSheet.GetTexture("RobotLauncher");

            var animSettings = new Jalnonor.Games.Common.Rendering.Animations.AnimationSettings(4, 4, 16, 30.0f, 0.0f, Vector2.Zero, frameSize, 2);

            var animation = new Jalnonor.Games.Common.Rendering.Animations.Animation(texture, animSettings);
            var animationState = new Jalnonor.Games.Common.Rendering.Animations.AnimationState(animation);

            _animatedSprite = new AnimatedSprite();
            _animatedSprite.LoadContent(animationState);
            var originToSet = FirstAresVisualOrigin;

            // Mirrors the origin horizontally for an inverted allocation; for example, frame width
            // 64 and origin X 10 give 54.
            if (FirstAresIsInverse)
            {
                originToSet.X = animation.FrameSize.X - originToSet.X;
            }

            _animatedSprite.Origin = originToSet;
            var position = FirstAresWorldPosition.WorldToVisual();
            _animatedSprite.Position = new Vector2(position.X, position.Y);
            // The animation does not loop, is rewound to frame 0 and is updated with 0, so the
            // cannon shows its first frame until a launch sequence starts.
            _animatedSprite.Loopable = false;
            _animatedSprite.CurrentAnimation.Reset(0);
            _animatedSprite.Update(0);

            CreateCannonBody();
        }

        private void CreateCannonBody()
        {
            // Rotation is zeroed before the sensor body is built from the allocation result.
            FirstAres.Rotation = 0;
            _launcherBody = GetStaticSensorBodyForAres(FirstAres);
            Bodies.Add(_launcherBody);
        }

        private void RandomizeStartParams()
        {
            var rand = GameComponents.Instance.GameplayScreen.EnvironmentLevel.Generator.Random;
            float sign = rand.NextDouble() < 0.5 ? -1.0f : 1.0f;
            _horizontalMoveSpeed *= sign;

            Vector2 pos = _animatedSprite.Position;
            // Start X is uniform in [_xMin, _xMax); for example, limits 100 and 300 with a draw of
            // 0.25 give 150.
            pos.X = (float)rand.NextDouble() * (_xMax - _xMin) + _xMin;
            _animatedSprite.Position = pos;
        }

        private void CreateRobot()
        {
            _robotSprite = Factory.SpriteSheet.GetSprite("Robot");
            _robotSprite.Color = Color.White * 0.0f; // invisible
            _robotSprite.Origin = _robotSprite.UnscaledSize / 2.0f;
        }

        private void ComputeXLimits(BlockModule bm)
        {
            // Starts from the free span between the left and right blocks at the cannon's height,
            // then shrinks it by the sprite's extent on each side of its origin so the whole
            // sprite fits.
            EnvironmentLevel.DistanceBetweenBlocks(FirstAresWorldPosition.WorldToVisual().Y, bm.LeftBlocks, bm.RightBlocks, out _xMin, out _xMax);

            _xMin += _animatedSprite.Origin.X;
            _xMax -= _animatedSprite.Size.X - _animatedSprite.Origin.X;

            var yVisWorldyCoord = FirstAresWorldPosition.WorldToVisual().Y;
            var left = EnvironmentLevel.GetLineAtHeight(bm.LeftBlocks, yVisWorldyCoord);
            var right = EnvironmentLevel.GetLineAtHeight(bm.RightBlocks, yVisWorldyCoord);

            var or = _animatedSprite.Origin;

            var h = _animatedSprite.Size.Y - or.Y;

            var l_edgeVector = left.EndingPoint - left.StartingPoint;
            // For slanted walls, the shift is the wall's X-per-Y slope times either the sprite
            // height below the origin (h) or the height above it (or.Y, scaled by 0.7), chosen by
            // the sign of the edge's X. For example, a left edge (20, 100) with h = 30 moves _xMin
            // right by 6.
            if (l_edgeVector.X > 0)
            {
                _xMin += h * l_edgeVector.X / l_edgeVector.Y;
            }
            else
            {
                _xMin += or.Y * (-l_edgeVector.X) / l_edgeVector.Y * 0.7f;
            }

            var r_edgeVector = right.EndingPoint - right.StartingPoint;
            // The same rule for the right wall, subtracted from _xMax.
            if (r_edgeVector.X > 0)
            {
                _xMax -= or.Y * r_edgeVector.X / r_edgeVector.Y * 0.7f;
            }
            else
            {
                _xMax -= h * (-r_edgeVector.X) / r_edgeVector.Y;
            }
        }

        private void CreateRail()
        {
            _railSprite = Factory.SpriteSheet.GetSprite("RobotLauncherRail");
            // The rail is placed 200 left of and 100 below the allocation point and stretched 800
            // times horizontally.
            _railSprite.Position = FirstAresWorldPosition.WorldToVisual() + new Vector2(-200f, 100f);
            _railSprite.Scale = new Vector2(800f, 1f);
        }
        #endregion Init

        #region Update
        public override void Update(GameTime time)
        {
            base.Update(time);

            // Movement and firing stop once the launcher is destroyed; the robot block below still
            // runs.
            if (!_launcherDestroyed)
            {
                MoveLeftRight(time);

                _waitingTime += time.ElapsedGameTime;
                // This early return also skips the robot block below for the rest of the cooldown.
                if (_waitingTime < CoolDownTime)
                {
                    return;
                }
                // Only the vertical world distance to the target counts; firing starts when it is
                // strictly between 0 and 15 and no robot or animation is active.
                float dis = FirstAresWorldPosition.Y - _target.Position.Y;

                if (_animationOn)
                {
                    _animatedSprite.Update(time);
                }

                if(dis > 0 && dis < 15 && !_robotOn && !_animationOn)
                {
                    _animationOn = true;
                }

                var anim = _animatedSprite.CurrentAnimation;
                // The robot leaves the cannon at frame 6 of the firing animation.
                if (anim.CurrentFrame == 6)
                {
                    LaunchNewRobot();
                }

                // While idle, reaching the ResetToFirst frame restarts the animation; while
                // firing, the same event ends the firing sequence.
                if (!_animationOn)
                {
                    var anim2 = _animatedSprite.CurrentAnimation;
                    if (anim2.FrameEventName == Jalnonor.Games.Common.Rendering.Animations.EAnimationEventName.ResetToFirst)
                    {
                        _animatedSprite.RestartAnimation();
                    }
                }

                if (_animationOn)
                {
                    if (_animatedSprite.CurrentAnimation.FrameEventName == Jalnonor.Games.Common.Rendering.Animations.EAnimationEventName.ResetToFirst)
                    {
                        _animationOn = false;
                    }
                }
            }

            if (_robotOn)
            {
                PropelRobot(time);
                TestCaughtTarget();
                _currentRobotLife -= time.ElapsedGameTime;
                // The flight ends on timeout, or when a catch zeroes the life: the robot explodes,
                // its sprite is hidden and the cooldown restarts from zero.
                if (_currentRobotLife.Ticks <= 0)
                {
                    ExplodeAt(_robotSprite.Position);
                    _robotSprite.Color = Color.White * 0.0f;
                    _robotOn = false;
                    _waitingTime = TimeSpan.Zero;
                }
            }
        }

        private void TestCaughtTarget()
        {
            // _targetCaught is only ever set true, so after the first catch no later robot from
            // this launcher runs this test.
            if (!_targetCaught)
            {
                Vector2 tgt = _target.Position.WorldToVisual();
                float d = (tgt - _robotSprite.Position).Length();
                // A circle overlap test: a hit occurs when the centers are closer than half the
                // robot's width plus the target body's radius.
                if (d < _robotSprite.Size.X / 2.0f + _target.Body.ComputeRadius())
                {
                    ExplodeAt(_robotSprite.Position);
                    _target.OnTargetCaught(this);

                    if (CaughtByRocket != null)
                    {
                        CaughtByRocket(this);
                    }
                    _targetCaught = true;
                    // Zeroing the life lets the timeout branch in Update end the flight in this
                    // same frame.
                    _currentRobotLife = TimeSpan.Zero;
                }
            }
        }

        private void PropelRobot(GameTime time)
        {
            // Moves the robot RobotMoveSpeed·dt along its direction, adds the steering vector on
            // the target's side, then takes the new unit direction from the actual step.
            Vector2 target = _target.Position.WorldToVisual();
            Vector2 currentPos = _robotSprite.Position;

            Vector2 toTarget = (target - currentPos);
            float dt = (float)time.ElapsedGameTime.TotalSeconds;

            Vector2 leftSteeringVector = _currentRobotDir.PerpendicularCounterClockwise() * SteeringVectorLength * dt;
            Vector2 rightSteeringVector = _currentRobotDir.PerpendicularClockwise() * SteeringVectorLength * dt;

            Vector2 pos = currentPos + _currentRobotDir * RobotMoveSpeed * dt;
            float d = Vector2.Dot(toTarget, leftSteeringVector);
            if (d > 0) // left, counterclord
            {
                pos += leftSteeringVector;
            }
            else // right, cord
            {
                pos += rightSteeringVector;
            }

            _currentRobotDir = pos - _robotSprite.Position;
            _currentRobotDir.Normalize();
            _robotSprite.Position = pos;

            // Sprite rotation is taken from the direction, mirrored for leftward motion: (0, -1)
            // gives -π/2 and (-1, 0) gives π.
            float angle = (float)Math.Atan2(_currentRobotDir.Y, Math.Abs(_currentRobotDir.X));
            if (_currentRobotDir.X < 0)
            {
                angle = MathHelper.Pi - angle;
            }
            _robotSprite.Rotation = angle;
        }

        private void LaunchNewRobot()
        {
            // A launch resets the life, places the robot at the cannon, makes it visible and
            // points it along -Y.
            _robotOn = true;
            _currentRobotLife = MaxRobotLife;
            _robotSprite.Position = _animatedSprite.Position;
            _robotSprite.Color = Color.White;
            _currentRobotDir = -Vector2.UnitY;
        }

        private void MoveLeftRight(GameTime time)
        {
            Vector2 pos = _animatedSprite.Position;
            pos.X += _horizontalMoveSpeed * (float)time.ElapsedGameTime.TotalSeconds;

            // The cannon is clamped and reversed at each limit, so it bounces between _xMin and
            // _xMax.
            if (pos.X > _xMax)
            {
                pos.X = _xMax;
                _horizontalMoveSpeed *= -1;
            }

            if (pos.X < _xMin)
            {
                pos.X = _xMin;
                _horizontalMoveSpeed *= -1;
            }
            // The sensor body is moved in world units to follow the sprite.
            _launcherBody.Position = pos.VisualToWorld();
            _animatedSprite.Position = pos;
        }
        #endregion Update

        #region Destruction
        public override bool TryDestroyByImpact(EDestructionCause cause, Contact contact)
        {
            // The launcher body added in CreateCannonBody is queued on the gameplay screen for
            // removal instead of being removed during the contact.
            _components.GameplayScreen.BodiesToBeRemoved.Add(Bodies[0]);
            Bodies.Clear();
            Explode();
            _launcherDestroyed = true;
            OnDestroy(cause);
            return true;
        }
        #endregion Destruction

        #region Misc

        /// <summary>
        /// Returns the cannon position only while the cannon exists and the robot position only
        /// while it flies, in a new list each call.
        /// </summary>
        public override System.Collections.Generic.List<Vector2> ExplosionsPositions
        {
            get 
            {
                var listToReturn = new List<Vector2>();
                if(!this._launcherDestroyed)
                {
                    listToReturn.Add(_animatedSprite.Position);
                }
                if (this._robotOn)
                {
                    listToReturn.Add(_robotSprite.Position);
                }
                return listToReturn;
            }
        }
        #endregion Misc

        #region Drawing
        public override void DrawBehind(GameTime time)
        {
            base.DrawBehind(time);
            if (!_launcherDestroyed)
            {
                Jalnonor.Games.Common.Rendering.Renderer.DrawGraphics(_railSprite);
                Jalnonor.Games.Common.Rendering.Renderer.DrawGraphics(_animatedSprite);
            }
            // The robot is always drawn; an inactive robot is invisible through its zero-alpha
            // color.
            Jalnonor.Games.Common.Rendering.Renderer.DrawGraphics(_robotSprite);
        }
        #endregion Drawing

        #region FollowingInterface
        public void StartFollowing()
        {
            // Following begins with an immediate launch that bypasses the cooldown and the firing
            // animation.
            LaunchNewRobot();
        }

        public void StopFollowing()
        {
            // Zeroing the life makes the next Update with a robot in flight explode it.
            _currentRobotLife = TimeSpan.Zero;
        }

        public FollowerTarget Target 
        {
            get
            {
                return _target;
            }
            set
            {
                _target = value;
            }
        }

        /// <summary>
        /// The robot position, only while it flies.
        /// </summary>
        public System.Collections.Generic.List<Vector2> MovingPartsPositions
        {
            get 
            {
                if (_robotOn)
                {
                    return new System.Collections.Generic.List<Vector2>() { _robotSprite.Position };
                }
                return new System.Collections.Generic.List<Vector2>();
            }
        }

        /// <summary>
        /// The cannon position, only until the launcher is destroyed.
        /// </summary>
        public System.Collections.Generic.List<Vector2> StaticPartsPositions
        {
            get 
            {
                if (!_launcherDestroyed)
                {
                    return new System.Collections.Generic.List<Vector2>() { _animatedSprite.Position };
                }
                return new System.Collections.Generic.List<Vector2>();
            }
        }
#endregion

        private StaticSprite _railSprite;
        private float _xMin;
        private float _xMax;
        /// <summary>
        /// Unit vector of the robot's motion, recomputed from each step.
        /// </summary>
        private Vector2 _currentRobotDir;
        private TimeSpan _currentRobotLife;
        private bool _robotOn;

        private AnimatedSprite _animatedSprite;
        private bool _animationOn = false;

        private bool _targetCaught = false;
        private bool _launcherDestroyed = false;

        private Body _launcherBody;

        private StaticSprite _robotSprite;
        private FollowerTarget _target;
    }
}
