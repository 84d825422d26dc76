/*
 * Shows an animated weed clip and gives the snowman one impulse of (0, 50) each time the chicken
 * enters a 190 by 150 rectangle. The rectangle extends from the placement point along its
 * rotation.
 */
#region

using Chicken.Extensions;
using Microsoft.Xna.Framework;

#endregion

namespace Chicken.Obstacles.Aquarium
{
	class DownwardWaterCurrent : InLevelObstacle
	{
		GameComponents _components = GameComponents.Instance;
		bool _enteredField;
		ContainmentArea _containment;

		/// <summary>
		/// Virtual, so subclasses can swap the motion and the texture.
		/// </summary>
		protected virtual string MotionPath { get { return @"Motions\OCEC\pro_gravity_weed"; } }
		protected virtual string TextureName { get { return "sea_grass_particle1"; } }

		public override void Init()
		{
			SetupAsAnimatedClip(MotionPath, TextureName);
			CreateContainment();
		}

		private void CreateContainment()
		{
			var center = FirstAresWorldPosition.WorldToVisual();
			var point0 = RotatedVector(new Vector2(0, -75)) + center;
			var point1 = RotatedVector(new Vector2(190, -75)) + center;
			var point2 = RotatedVector(new Vector2(190, 75)) + center;
			var point3 = RotatedVector(new Vector2(0, 75)) + center;
			_containment = new ContainmentArea(point0, point1, point2, point3);
		}

		private Vector2 RotatedVector(Vector2 v)
		{
			// Inverse placements add a half turn, so at rotation 0 the corner (190, -75) becomes
			// (-190, 75) and the field reaches the other way.
			return Vector2.Transform(v, Matrix.CreateRotationZ(FirstAresIsInverse ? FirstAresRotation + MathHelper.Pi : FirstAresRotation));
		}

		public override void Update(GameTime time)
		{
			base.Update(time);

			LookForChicken();
		}

		private void LookForChicken()
		{
			var testSubject = _components.GameplayScreen.TestSubject;
			var chickenPos = testSubject.Position.WorldToVisual();
			// The impulse fires only on entry, and leaving the field re-arms it for the next
			// entry.
			if (!_enteredField)
			{
				if (_containment.IsPlayerContained(chickenPos))
				{
					AffectChicken();
					_enteredField = true;
				}
			}
			else
			{
				if (!_containment.IsPlayerContained(chickenPos))
					_enteredField = false;
			}
		}

		private void AffectChicken()
		{
			_components.GameplayScreen.TestSubject.Snowman.Body.ApplyLinearImpulseInOrigin(new Vector2(0, 50));
		}
	}
}
