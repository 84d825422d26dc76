using System;
using Box2D.XNA;
using Chicken.Effects;
using Chicken.Extensions;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;

namespace Chicken.Obstacles.Cemetery
{
	/// <summary>
	/// This is the Flamethrower obstacle.  Its body holds a thrower fixture as well as a flames fixture.
	/// </summary>
	class Flamethrower : DestructibleObstacle
	{
		/// <summary>
		/// Fixtures are told apart by their string user data. Fixtures with any other tag are left
		/// unassigned.
		/// </summary>
		private const string FlamesPolygonType = "flames";
		private bool _isCountered;
		private GameComponents _components = GameComponents.Instance;
		private Fixture _throwerFixture, _flamesFixture;

		public override void Init()
		{
			base.Init();
			SetupAsAnimatedSpriteIlo(2, 2, 4, 12, Vector2.Zero, 2);
			// Assign the fixtures
			for (var fixture = Bodies[0].GetFixtureList();
				fixture != null; fixture = fixture.GetNext())
			{
				var fixtureType = fixture.GetUserData() as string;
				if (fixtureType.Equals(_components.DefaultObstaclePolygonType))
				{
					_throwerFixture = fixture;
				}
				else if (fixtureType.Equals(FlamesPolygonType))
				{
					_flamesFixture = fixture;
				}
			}
			// Listen to the end contact event
			GameComponents.Instance.GameplayScreen.ContactListener.EndContactEvent += ContactListener_EndContactEvent;
		}

		public override void RemoveAndDestroy()
		{
			// Unregister to the contact event
			base.RemoveAndDestroy();
			GameComponents.Instance.GameplayScreen.ContactListener.EndContactEvent -= ContactListener_EndContactEvent;
		}

		/// <summary>
		/// Runs when the contact ends between this and another object
		/// </summary>
		private void ContactListener_EndContactEvent(Contact c)
		{
			var snowBody = GameComponents.Instance.GameplayScreen.TestSubject.Snowman.Body;
			// The snowman leaving the flamethrower body clears the counter. Fire can then act
			// again on the next touch.
			if (c.InvolvesBody(Bodies[0]) && c.InvolvesBody(snowBody))
			{
				_isCountered = false;
			}
		}

		/// <summary>
		/// Executed when the flamethrower hits the snowman.  This is where we should have the Fire.
		/// </summary>
		/// <param name="c">The Contact object</param>
		protected override void OnHit(Contact c)
		{
			base.OnHit(c);
			// Only one effect is applied per continuous contact.
			if (_isCountered) return;
			if (!c.InvolvesFixture(_flamesFixture)) return; // Only if Fire touches the snowman we do something

			var chickenEffects = GameComponents.Instance.GameplayScreen.CollectibleEffectManager;
			CollectibleEffect water = null;
			foreach (var effect in chickenEffects.Effects)
			{
				if (effect.Name == EEffect.Water)
				{
					water = effect;
					break;
				}
			}
			// Water cancels the fire. Only the first water effect found is removed, and no fire is
			// added.
			if (water == null)
				chickenEffects.TryAddEffect(EEffect.Fire);
			else
				chickenEffects.RemoveEffect(water);
			_isCountered = true;
		}

		public override bool TryDestroyByImpact(EDestructionCause cause, Contact contact)
		{
			// Short-circuit: base is never asked unless the thrower fixture is involved, so hits
			// on the flames cannot destroy it.
			return contact.InvolvesFixture(_throwerFixture) && // It has to be the thrower fixture
			       base.TryDestroyByImpact(cause, contact);
		}
	}
}
