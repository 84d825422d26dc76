using Chicken.Extensions;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Butchery
{
	/// <summary>
	/// Freezes the player the first time it is hit, and marks the frozen screen as "in fridge"
	/// while the player is inside the containment area.
	/// </summary>
	public class Freezer : InLevelObstacle
	{
		#region Fields

		private GameComponents _components = GameComponents.Instance;
		private ContainmentArea _containment;
		private bool _addFreezeEffect;
		private bool _wasHitOnce;
		#endregion

		#region Methods

		/// <summary>
		/// Initialize the important stuff.
		/// </summary>
		public override void Init()
		{
			SetupAsAnimatedClip("Motions/OCEC/Freezer", "Freezer");
			CreateContainment();
			_addFreezeEffect = false;
			_wasHitOnce = false;
		}

		/// <summary>
		/// Simply set the flag
		/// </summary>
		protected override void OnHit(Box2D.XNA.Contact c)
		{
			base.OnHit(c);
			// Only the first hit sets the flag. Later hits do not restart the freeze.
			if (!_wasHitOnce) // If it was already hit once... this wasn't the first
			{
				// The effect is applied in the next Update, not inside the contact callback.
				_addFreezeEffect = true;
				_wasHitOnce = true;
			}
		}

		/// <summary>
		/// Creates the Containment area.  Needs the rotated value of a vector, because the fridge can be rotated.
		/// </summary>
		void CreateContainment()
		{
			var origin = FirstAresWorldPosition.WorldToVisual();
			// These corner offsets are in visual units relative to the fridge origin. They are
			// rotated first, so the area turns with the fridge.
			var topLeft = RotatedVector(new Vector2(49, -51)) + origin;
			var topRight = RotatedVector(new Vector2(300, -75)) + origin;
			var bottomRight = RotatedVector(new Vector2(300, 80)) + origin;
			var bottomLeft = RotatedVector(new Vector2(57, 61)) + origin;
			_containment = new ContainmentArea(topLeft, topRight, bottomRight, bottomLeft);
		}

		/// <summary>
		/// Calculates the rotated Vector
		/// </summary>
		/// <param name="v"></param>
		/// <returns></returns>
		private Vector2 RotatedVector(Vector2 v)
		{
			// An inverse fridge gets an extra half turn (pi) on top of its own rotation.
			return Vector2.Transform(v, Matrix.CreateRotationZ(FirstAresIsInverse ? FirstAresRotation + MathHelper.Pi : FirstAresRotation));
			// Strangely we need to add the rotation;
		}

		public override void Update(GameTime time)
		{
			base.Update(time);
			LookForChicken();

			if (_addFreezeEffect)
			{
				// Clear the flag first so the freeze is added only once per hit.
				_addFreezeEffect = false;
				// Add the effect
				var playerSpecialEffectHandler = GameComponents.Instance.GameplayScreen.SpecialEffectsHandler;
				var effectHandler = _components.GameplayScreen.CollectibleEffectManager;
				effectHandler.TryAddEffect(EEffect.Frozen);
				var frozen = (SpecialEffects.FrozenScreen)EnsureFrozenScreenIsActive(playerSpecialEffectHandler);
				frozen.Value = 1.0f;
			}
		}

		/// <summary>
		/// Reuses the active frozen screen rather than starting a second one. Callers cast the
		/// result to FrozenScreen.
		/// </summary>
		private static SpecialEffects.BasicSpecialEffect EnsureFrozenScreenIsActive(SpecialEffects.SpecialEffectsHandler seh)
		{
			return seh.GetActiveEffect(ESpecialEffect.FrozenScreen) ??
				seh.PlaySpecialEffect(ESpecialEffect.FrozenScreen);
		}

		/// <summary>
		/// Containment stuff.  We need to follow the player even if he leaves it.
		/// </summary>
		void LookForChicken()
		{
			var playerPos = _components.GameplayScreen.TestSubject.Position;
			// The corners were built in visual space, so the player position is converted before
			// the test.
			if (_containment.IsPlayerContained(playerPos.WorldToVisual()))
			{
				var playerSpecialEffectHandler = _components.GameplayScreen.SpecialEffectsHandler;
				var frozen = (SpecialEffects.FrozenScreen)EnsureFrozenScreenIsActive(playerSpecialEffectHandler);
				frozen.IsInFridge = true;
			}
		}
		#endregion
	}
}
