/*
 * Moves a sprite to trail a target, by default the test subject, at DesiredWorldDistance less than
 * the target in world Y. Each Update steps X at a fixed XSpeed and Y at the target's vertical
 * velocity plus YExtraSpeed, snapping once within one step. The sprite's visual position is the
 * only stored position; WorldPosition converts it both ways.
 */
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using System;

namespace Chicken.Obstacles
{
	class TargetFollower
	{
		private Vector2 _offset;
		private bool _isLockedY;

		public FollowerTarget Target;
		public float DesiredWorldDistance;

		public Vector2 WorldPosition {
			get { return Sprite.Position.VisualToWorld(); }
			set { Sprite.Position = value.WorldToVisual(); }
		}

		public float YExtraSpeed { get; protected set; }
		public float XSpeed { get; protected set; }
		public RenderElement2D Sprite { get; protected set; }

		public TargetFollower(FollowerTarget target, RenderElement2D sprite, Vector2 inFlightOrigin, float desiredWorldDistance, float yExtraSpeed = 5, float xSpeed = 8) {
			Target = target;
			// A world offset from the sprite origin to inFlightOrigin; adding it to the target
			// makes the in-flight point, not the origin, land on the target.
			_offset = (sprite.Origin - inFlightOrigin).VisualToWorld();
			Sprite = sprite;
			YExtraSpeed = yExtraSpeed;
			XSpeed = xSpeed;
			DesiredWorldDistance = desiredWorldDistance;
		}

		public TargetFollower(RenderElement2D sprite, Vector2 inFlightOrigin, float desiredWorldDistance, float yExtraSpeed = 5, float xSpeed = 8)
			: this(new FollowerTarget(GameComponents.Instance.GameplayScreen.TestSubject), sprite, inFlightOrigin, desiredWorldDistance, yExtraSpeed, xSpeed) { }

		 public void Update(GameTime time) {
			Vector2 targetPosition = Target.Position;
			float elapsedSeconds = (float)time.ElapsedGameTime.TotalSeconds;

			float updatedX = UpdatePosX(targetPosition.X + _offset.X, WorldPosition.X, elapsedSeconds * XSpeed);
			// The Y step per second is the target body's vertical velocity plus YExtraSpeed.
			float updatedY = UpdatePosY(targetPosition.Y - DesiredWorldDistance + _offset.Y, WorldPosition.Y, (Target.Body.GetLinearVelocity().Y + YExtraSpeed) * elapsedSeconds, ref _isLockedY);
			WorldPosition = new Vector2(updatedX, updatedY);
		 }

		 public void UpdateRenderElement(GameTime time) {
			 Sprite.Update(time);
		 }
		 
		 /// <summary>
		 /// With XSpeed 8 at 60 frames per second, delta is about 0.133: a target of 10 reached
		 /// from 9.95 snaps to 10, while from 5 the sprite moves to 5.133.
		 /// </summary>
		 private float UpdatePosX(float target, float actual, float delta) {
			float distance = target - actual;
			if (Math.Abs(distance) < delta) { return target; }
			return actual + delta * Math.Sign(distance);
		 }

		 private float UpdatePosY(float target, float actual, float delta, ref bool locked) {
			if (locked) { return target; }
			float distance = target - actual;
			if (Math.Abs(distance) < delta) { locked = false; return target; }
			return actual + delta * Math.Sign(distance);
		 }

		 public void Draw(GameTime time) {
			Sprite.Draw(time);
		 }
	}
}
