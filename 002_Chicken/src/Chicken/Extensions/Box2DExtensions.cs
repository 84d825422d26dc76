/*
 * Adds Box2D helpers for reading body user data, inspecting contacts, measuring and scaling
 * shapes, and converting units. The contact helpers compare fixtures or bodies by reference
 * against either side of a contact. The game-specific checks look up the snowman body through
 * GameComponents. The unit conversions chain consistently: one visual unit is 0.03 world units,
 * and one world unit is 1/6 meter.
 */
using System;
using System.Collections.Generic;
using Box2D.XNA;
using Chicken.Environment;
using Microsoft.Xna.Framework;

namespace Chicken.Extensions {
	public static class Box2DExtensions {
		/// <summary>
		/// A hard cast, so a wrong T throws instead of returning a default.
		/// </summary>
		public static T BodyData<T>(this Fixture f) {
			return (T) f.GetBody().GetUserData();
		}

		public static T BodyData<T>(this Body body) {
			return (T) body.GetUserData();
		}

		/// <summary>
		/// Applies the force at the body origin rather than the center of mass, so an offset center
		/// of mass also produces torque.
		/// </summary>
		public static void ApplyForceInOrigin(this Body body, Vector2 force) {
			body.ApplyForce(force, body.Position);
		}

		public static void ApplyLinearImpulseInOrigin(this Body body, Vector2 impulse) {
			body.ApplyLinearImpulse(impulse, body.Position);
		}

		public static bool InvolvesBody(this Contact c, Body b) {
			return c.GetFixtureA().GetBody() == b || c.GetFixtureB().GetBody() == b;
		}

		/// <summary>
		/// The shape is cloned, so ScaleShapeInPlace on the copy leaves the original intact, while
		/// userData is shared by reference.
		/// </summary>
		public static FixtureDef Clone(this FixtureDef fdef) {
			return new FixtureDef {
				density = fdef.density,
				filter = fdef.filter,
				friction = fdef.friction,
				isSensor = fdef.isSensor,
				restitution = fdef.restitution,
				shape = fdef.shape.Clone(),
				userData = fdef.userData
			};
		}

		/// <summary>
		/// Returns null when f is not part of the contact.
		/// </summary>
		public static Fixture OtherFixtureExcept(this Contact c, Fixture f) {
			if (c.GetFixtureA() == f) {
				return c.GetFixtureB();
			}
			if (c.GetFixtureB() == f) {
				return c.GetFixtureA();
			}
			return null;
		}

		/// <summary>
		/// If both fixtures belong to b, bodyB, which is b itself, is returned.
		/// </summary>
		public static Body OtherBodyExcept(this Contact c, Body b) {
			Body bodyA = c.GetFixtureA().GetBody();
            Body bodyB = c.GetFixtureB().GetBody();
			if (bodyA == b)
				return bodyB;
            if (bodyB == b)
                return bodyA;
			return null;
		}

		public static bool InvolvesBodies(this Contact c, List<Body> bodies) {
			foreach (Body b in bodies) {
				if (InvolvesBody(c, b))
					return true;
			}
			return false;
		}

		public static bool InvolvesFixture(this Contact c, Fixture f) {
			return c.GetFixtureA() == f || c.GetFixtureB() == f;
		}

		public static bool IsSensorContact(this Contact c) {
			return c.GetFixtureA().IsSensor() || c.GetFixtureB().IsSensor();
		}

		/// <summary>
		/// Averages points in body-local coordinates, where each circle counts as one point (its
		/// center) and each polygon vertex as one. This is a vertex mean, not an area centroid: a
		/// square plus a circle weights the circle 1/5.
		/// </summary>
		public static Vector2 ComputeGeometricalCenter(this Body b) {
			Vector2 center = Vector2.Zero;
			int nVertices = 0;
			for (Fixture f = b.GetFixtureList(); f != null; f = f.GetNext()) {
				Shape s = f.GetShape();
				if (s.ShapeType == ShapeType.Circle) {
					var c = (CircleShape) s;
					center += c._p;
					nVertices++;
				} else if (s.ShapeType == ShapeType.Polygon) {
					var ps = (PolygonShape) s;
					int vcount = ps.GetVertexCount();
					for (int i = 0 ; i < vcount ; i++) {
						Vector2 vertex = ps.GetVertex(i);
						center += vertex;
						nVertices++;
					}
				}
			}
			return center/nVertices;
		}

		public static float ComputeRadius(this Body b) {
			return b.ComputeRadiusFromCenter(Vector2.Zero);
		}

		public static float ComputeRadiusFromCenterOfMass(this Body b) {
			return b.ComputeRadiusFromCenter(b.GetLocalCenter());
		}

		/// <summary>
		/// Tracks squared distances so circles and polygon vertices compare alike. A circle reaches
		/// its center distance plus its radius, squared before comparing, and the square root is
		/// taken once at the end.
		/// </summary>
		public static float ComputeRadiusFromCenter(this Body b, Vector2 center) {
			float maxDistance = Single.MinValue;
			for (Fixture f = b.GetFixtureList(); f != null; f = f.GetNext()) {
				Shape s = f.GetShape();
				if (s.ShapeType == ShapeType.Circle) {
					var c = (CircleShape) s;
					float circle = (c._p - center).Length() + c._radius;
					float radDistance = circle * circle;
					maxDistance = Math.Max(maxDistance, radDistance);
				} else if (s.ShapeType == ShapeType.Polygon) {
					var ps = (PolygonShape) s;
					int vcount = ps.GetVertexCount();
					for (int i = 0 ; i < vcount ; i++) {
						Vector2 vertex = ps.GetVertex(i) - center;
						maxDistance = Math.Max(maxDistance, vertex.LengthSquared());
					}
				}
			}
			return (float) Math.Sqrt(maxDistance);
		}

		/// <summary>
		/// Scales about the shape's local origin and mutates the shape. Polygons are rebuilt
		/// through Set, which recomputes their derived data, and the same instance is returned for
		/// chaining.
		/// </summary>
		public static Shape ScaleShapeInPlace(this Shape shape, float scaleFactor) {
			if (shape.ShapeType == ShapeType.Circle) {
				var cs = (CircleShape) shape;
				cs._p *= scaleFactor;
				cs._radius *= scaleFactor;
			} else if (shape.ShapeType == ShapeType.Polygon) {
				var ps = (PolygonShape) shape;
				int vcount = ps.GetVertexCount();
				var vertices = new Vector2[vcount];
				for (int i = 0 ; i < vcount ; i++) {
					Vector2 vertex = ps.GetVertex(i);
					vertices[i] = vertex*scaleFactor;
				}
				ps.Set(vertices, vcount);
			}
			return shape;
		}

		/// <summary>
		/// XOR combines the body's hash with each fixture's hash, so the result does not depend on
		/// fixture order.
		/// </summary>
		public static int FixtureListHashCode(this Body b) {
			int hash = b.GetHashCode();
			for (var f = b.GetFixtureList() ; f != null ; f = f.GetNext()) {
				hash = hash ^ (f.GetHashCode());
			}
			return hash;
		}

		/// <summary>
		/// Returns the world-manifold contact normal, which in Box2D points from fixture A to
		/// fixture B.
		/// </summary>
		public static Vector2 Normal(this Contact c) {
			WorldManifold wm;
			c.GetWorldManifold(out wm);
			return wm._normal;
		}

		/// <summary>
		/// ToVisual inverts ToWorld. Example: 100 visual is 3 world, and 3 world is 0.5 meters
		/// through WorldToMeters, the same 0.5 that VisualToMeters gives for 100.
		/// </summary>
		public static float ToVisual(this float f) {
			return f / 0.03f;
		}

		public static float ToWorld(this float f) {
			return f * 0.03f;
		}

		public static float ToWorld(this int i) {
			return i * 0.03f;
		}

		public static float WorldToMeters(this float f) {
			return f * 0.16666667f;
		}

		public static float VisualToMeters(this float f) {
			return f * 0.005f;
		}

		public static Vector2 WorldToMeters(this Vector2 v) {
			return new Vector2(WorldToMeters(v.X), WorldToMeters(v.Y));
		}

		public static Vector2 VisualToMeters(this Vector2 v) {
			return new Vector2(VisualToMeters(v.X), VisualToMeters(v.Y));
		}


		/// <summary>
		/// Changes the velocity directly, so the effect ignores mass, unlike an impulse.
		/// </summary>
		public static void ApplyVelocity(this Body body, Vector2 deltaV) {
			Vector2 vel = body.GetLinearVelocity();
			vel += deltaV;
			body.SetLinearVelocity(vel);
		}

		/// <summary>
		/// Returns the InLevelBlock found in either body's user data only for contacts involving
		/// the snowman body. If both sides carry one, side B's is returned.
		/// </summary>
		public static InLevelBlock IsChickenToWallContact(this Contact c, GameComponents components) {
			if (c.IsChickenContact(components)) {
				InLevelBlock other = null;
				object userDataA = c.GetFixtureA().GetBody().GetUserData();
				object userDataB = c.GetFixtureB().GetBody().GetUserData();
				if (userDataA != null && userDataA is InLevelBlock) {
					other = (InLevelBlock) userDataA;
				}
				if (userDataB != null && userDataB is InLevelBlock) {
					other = (InLevelBlock) userDataB;
				}
				return other;
			}
			return null;
		}

		public static bool IsChickenContact(this Contact c, GameComponents components) {
			Player.Snowman snowman = components.GameplayScreen.TestSubject.Snowman;
			return c.GetFixtureA().GetBody() == snowman.Body ||
				   c.GetFixtureB().GetBody() == snowman.Body;
		}

		/// <summary>
		/// Matches only the first fixture in the snowman body's fixture list.
		/// </summary>
		public static bool IsFirstChickenFixtureContact(this Contact c, GameComponents components)
		{
			Player.Snowman snowman = components.GameplayScreen.TestSubject.Snowman;
			Fixture chickenFixture = snowman.Body.GetFixtureList();
			return c.GetFixtureA() == chickenFixture ||
			       c.GetFixtureB() == chickenFixture;
		}

		/// <summary>
		/// Uses Equals against each body's user data and ignores bodies without user data.
		/// </summary>
		public static bool BodyHasUserData(this Contact c, object data) {
			object a = c.GetFixtureA().GetBody().GetUserData();
			object b = c.GetFixtureB().GetBody().GetUserData();
			return (a != null && a.Equals(data)) || (b != null && b.Equals(data));
		}
	}
}
