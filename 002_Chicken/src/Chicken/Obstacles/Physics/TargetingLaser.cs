/*
 * A turret obstacle that, while powered, turns toward the chicken when it is ahead of the laser
 * and within a vertical band, and turns back toward angle 0 otherwise. After the chicken stays in
 * range for more than two seconds, the laser swaps the weak ray for the strong one. It then kills
 * the chicken if its body overlaps the ray's line. The ray and light colors show the state: weak
 * ray and green light while tracking, strong ray and red light while firing, and gray when power
 * is off. Power handling is delegated to an ElectricityState.
 */
using System;
using Box2D.XNA;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Jalnonor.Games.Common.Rendering;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;

namespace Chicken.Obstacles.Physics
{
    internal class TargetingLaser : InLevelObstacle, IElectricityBased
    {
        public const float TargetingRange = 10; //meters
        /// <summary>
        /// π/6 rad, or 30 degrees, per second; at 60 frames per second that is about 0.0087 rad per
        /// frame.
        /// </summary>
        private const float AngularVelocity = MathHelper.PiOver2 / 3; //radians per second

        private GameComponents _components = GameComponents.Instance;
        /// <summary>
        /// How long the chicken must stay in range before the strong ray fires.
        /// </summary>
        private TimeSpan TargetingTime = TimeSpan.FromSeconds(2);

        StaticSprite _weakRay;
        StaticSprite _strongRay;

        /// <summary>
        /// The previous frame's range result, so the timer is reset only on the frame the chicken
        /// leaves.
        /// </summary>
        bool _wasInRange;
        TimeSpan _timeInRange;

        StaticSprite _support;

        StaticSprite _redLight;
        StaticSprite _greenLight;
        StaticSprite _grayLight;

        ElectricityState _electricityState;

        public override void Init()
        {
            _electricityState = new ElectricityState(this);
            SetupAsStaticSpriteIlo();
            bool isInverse = AllocatorResult[0].IsInverse;
            Vector2 rayPosition = AllocatorResult[0].WorldPosition.WorldToVisual();

            // Rays are their sprite stretched 1000 times along their length; the origin x is 1 for
            // inverse lasers and 0 otherwise.
            Vector2 scaledSize = new Vector2(1000f, 1f);
            Vector2 rayOrigin = new Vector2(isInverse ? 1 : 0, 2.5f);
            SpriteEffects rayEffects = isInverse ? SpriteEffects.FlipVertically : SpriteEffects.None;

            // The body pivots 21 pixels in from one end, counted from the right edge when
            // mirrored.
            FirstBgRenderElement.Origin = new Vector2(FirstAresIsInverse ? FirstBgRenderElement.Size.X - 21 : 21, FirstBgRenderElement.Size.Y / 2);
            _weakRay = MakeSprite("WeakLaser", rayPosition, scaledSize, rayOrigin, rayEffects);
            _strongRay = MakeSprite("StrongLaser", rayPosition, scaledSize, rayOrigin, rayEffects);

            CreateSupport();
            _redLight = CreateLight("TargetingLaserRedLight");
            _greenLight = CreateLight("TargetingLaserGreenLight");
            _grayLight = CreateLight("TargetingLaserGrayLight");
            // Starts in the tracking look: weak ray and green light visible, everything else
            // transparent.
            DeactivateLaser();
        }

        private StaticSprite CreateLight(string spriteName)
        {
            var sprite = Factory.SpriteSheet.GetSprite(spriteName);
            sprite.Position = AudioEmitterPosition.ToVector2();
            sprite.Rotation = FirstAresRotation;
            sprite.SpriteEffects = FirstAresIsInverse ? SpriteEffects.FlipVertically : SpriteEffects.None;
            var origin = new Vector2(0, sprite.Size.Y / 2 + 3f); //The "Y/2 + 3" is actually 17.5.. but the parts of the sprite aren't all centered on the same point
            // For inverse lasers the origin is mirrored across the width; with origin.X at 0 this
            // puts the pivot on the right edge.
            sprite.Origin = FirstAresIsInverse ? new Vector2(sprite.Size.X - origin.X, origin.Y) : origin;
            return sprite;
        }

        private void CreateSupport()
        {
            _support = Factory.SpriteSheet.GetSprite("TargetingLaserSupport");
            _support.Rotation = FirstAresRotation;
            _support.Position = AudioEmitterPosition.ToVector2();
            _support.SpriteEffects = FirstAresIsInverse ? SpriteEffects.FlipVertically : SpriteEffects.None;
            var origin = new Vector2(0, _support.Size.Y / 2);
            _support.Origin = FirstAresIsInverse ? new Vector2(_support.Size.X - origin.X, origin.Y) : origin;
        }

        private StaticSprite MakeSprite(string name, Vector2 pos, Vector2 scale, Vector2 origin, SpriteEffects rayEffects)
        {
            var sprite = Factory.SpriteSheet.GetSprite(name);
            sprite.Scale = scale;
            sprite.Origin = origin;
            sprite.Position = pos;
            sprite.SpriteEffects = rayEffects;
            sprite.Rotation = 0;
            return sprite;
        }

        public override void Update(GameTime time)
        {
            base.Update(time);
            // Unpowered lasers neither rotate nor count time, keeping their angle and the colors
            // set by IsElectricityOn.
            if (!_electricityState.IsElectricityOn)
            {
                return;
            }
            bool inRange = ChickenInRange();
            if (inRange)
            {
                float desiredRotation = RotationToChicken();
                RotateTowards(desiredRotation, time);

                // Keeps growing while in range, so once past two seconds the strong ray and the
                // kill test run every frame.
                _timeInRange += time.ElapsedGameTime;
                if (_timeInRange > TargetingTime)
                {
                    ActivateLaser();
                    CheckForFriedChicken();
                }
            }
            else
            {
                // Only the step out of range resets the timer and restores the weak ray; after
                // that the laser just swings back toward 0.
                if (_wasInRange)
                {
                    _timeInRange = new TimeSpan();
                    DeactivateLaser();
                }
                RotateTowards(0, time);
            }
            _wasInRange = inRange;
        }

        private bool ChickenInRange()
        {
            Vector2 chickenPos = _components.GameplayScreen.TestSubject.Position;
            // Ahead means larger X for a normal laser and smaller X for an inverse one; a chicken
            // at exactly the same X is out of range.
            bool rightOfLaser = FirstAresIsInverse ? chickenPos.X < FirstAresWorldPosition.X : chickenPos.X > FirstAresWorldPosition.X;
            // TargetingRange bounds only the vertical offset; the horizontal distance is
            // unlimited.
            return rightOfLaser && Math.Abs(chickenPos.Y - FirstAresWorldPosition.Y) < TargetingRange;
        }

        private void CheckForFriedChicken()
        {
            var chicken = _components.GameplayScreen.TestSubject;
            Vector2 chickenPos = chicken.Position;
            Vector2 unitDir = Vector2.Normalize(new Vector2(1, (float)Math.Tan(FirstAresRotation * (FirstAresIsInverse ? -1 : 1)))); //unit vector in the laser direction
            Vector2 normal = unitDir.PerpendicularClockwise();                                       //unit vector perpendicular to the laser
            Vector2 difference = FirstAresWorldPosition - chickenPos;                                //vector between chicken and laser
            float dotProduct = Vector2.Dot(difference, normal);                                      //if dotProduct is less than chicken radius, then the chicken is being lased
            // Compares the chicken's perpendicular distance from the line through the laser with
            // its scaled body radius; the range check in Update already puts the chicken on the
            // firing side.
            if (Math.Abs(dotProduct) < chicken.Snowman.BodyDefaultRadius * chicken.Snowman.Scale)
                KillChicken();
        }

        private void DeactivateLaser()
        {
            _strongRay.Color = Color.White * 0;
            _weakRay.Color = Color.White;
            _redLight.Color = Color.White * 0;
            _greenLight.Color = Color.White;
            _grayLight.Color = Color.White * 0;
        }

        private void ActivateLaser()
        {
            _strongRay.Color = Color.White;
            _weakRay.Color = Color.White * 0;
            _redLight.Color = Color.White;
            _greenLight.Color = Color.White * 0;
            _grayLight.Color = Color.White * 0;
        }

        private void RotateTowards(float desiredRotation, GameTime time)
        {
            // Both angles are wrapped into one turn before comparing, so 2π + 0.1 compares as 0.1.
            desiredRotation = NormalizeRotation(desiredRotation);
            float currentRotation = NormalizeRotation(FirstAresRotation);
            float arcLength = (float)time.ElapsedGameTime.TotalSeconds * AngularVelocity;
            float dist = Math.Abs(desiredRotation - currentRotation);
            // Within one step of the target the laser stops instead of snapping, so it can rest up
            // to one step short.
            if (dist < arcLength)
                return;

            float sign = Math.Sign(desiredRotation - currentRotation);
            float updatedRotation = currentRotation + sign * arcLength;
            SetSpriteRotation(updatedRotation);
        }

        private float NormalizeRotation(float radians)
        {
            //Put angle in range (-PI, PI]
            radians -= ClosestIntToZero(radians / MathHelper.TwoPi) * MathHelper.TwoPi;

            if (radians > Math.PI)
            {
                radians -= MathHelper.TwoPi;
            }

            if (radians < -Math.PI)
            {
                radians += MathHelper.TwoPi;
            }

            return radians;
        }

        private float ClosestIntToZero(float val)
        {
            // Truncates toward zero: 1.7 gives 1 and -1.7 gives -1.
            return (float)(Math.Sign(val) * Math.Floor(Math.Abs(val)));
        }

        private void SetSpriteRotation(float rotation)
        {
            // FirstAresRotation keeps the unmirrored angle, while an inverse laser's flipped
            // sprites get the negated angle. The support and lights are not rotated here, so only
            // the body and the two rays turn.
            FirstAresRotation = rotation;
            if (FirstAresIsInverse)
            {
                rotation = -rotation;
            }
            FirstBgRenderElement.Rotation = rotation;
            _weakRay.Rotation = rotation;
            _strongRay.Rotation = rotation;
        }

        private float RotationToChicken()
        {
            Vector2 chickPos = _components.GameplayScreen.TestSubject.Position;

            Vector2 diff = chickPos - FirstAresWorldPosition;
            // Using |dx| gives an angle in [-π/2, π/2] measured from the laser whichever way it
            // faces; SetSpriteRotation mirrors it for inverse lasers.
            float angle = (float)Math.Atan2(diff.Y, Math.Abs(diff.X)); //angle to look at
            return angle;
        }

        public override void DrawBehind(GameTime time)
        {
            Renderer.DrawGraphics(_greenLight);
            Renderer.DrawGraphics(_redLight);
            Renderer.DrawGraphics(_grayLight);
            Renderer.DrawGraphics(_support);
            Renderer.DrawGraphics(_strongRay);
            Renderer.DrawGraphics(_weakRay);
            base.DrawBehind(time);
        }

        #region IElectricityBased members
        public bool IsElectricityOn
        {
            get { return _electricityState.IsElectricityOn; }
            set
            {
                _electricityState.IsElectricityOn = value;
                // Reads the state back rather than using value, so the colors match whatever
                // ElectricityState holds after the assignment.
                if (_electricityState.IsElectricityOn)
                {
                    // Powering on shows the weak ray plus the green and gray lights; the timer and
                    // angle are left as they were.
                    DeactivateLaser();
                    _grayLight.Color = Color.White;
                }
                else
                {
                    _strongRay.Color = Color.White * 0;
                    _weakRay.Color = Color.White * 0;
                    _redLight.Color = Color.White * 0;
                    _greenLight.Color = Color.White * 0;
                    _grayLight.Color = Color.White;
                }
            }
        }

        public Vector2 WireConnectionPoint
        {
            get { return _electricityState.WireConnectionPoint; }
        }

        public void DisableElectricityPermanently()
        {
            _electricityState.DisableElectricityPermanently();
        }
        #endregion
    }
}
