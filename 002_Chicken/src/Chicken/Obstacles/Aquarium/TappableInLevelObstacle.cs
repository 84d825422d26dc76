/*
 * Wraps another in-level obstacle so that the player can destroy it by tapping. The wrapper
 * forwards placement, updates and drawing to the inner obstacle and keeps its own body, joint and
 * render lists empty, so the physics and visuals come from the inner one. On each screen tap it
 * tests whether the point falls inside an enlarged box around any of the inner obstacle's render
 * elements. On a hit, a destructible inner obstacle is asked to destroy itself; any other kind
 * gets explosions and the tap bonus here and is removed early. Every hit then raises the static
 * ObstacleTapped event. AddInLevel subscribes to the tap and inner-removal events, and Cleanup
 * drops both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Box2D.XNA;
using Chicken.Effects.Aquarium;
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Screens.Gameplay;
using Microsoft.Xna.Framework;
using Jalnonor.Games.Common.Rendering;
using Chicken.Sounds;
using Chicken.Obstacles.Factories;
using Chicken.Obstacles.Allocators;
using Chicken.Textures;

namespace Chicken.Obstacles.Aquarium
{
	internal class TappableInLevelObstacle : InLevelObstacle
	{
		/// <summary>
		/// Static, so one subscription receives taps from every wrapper; it is raised after each
		/// successful hit.
		/// </summary>
		public static event Action<TappableInLevelObstacle> ObstacleTapped;
		private InLevelObstacle _wrappedObstacle;

		public TappableInLevelObstacle(InLevelObstacle inner)
		{
			_wrappedObstacle = inner;
		}

		public override void AddInLevel(AllocatorResult[] ares, BlockModule bm, float phase)
		{
			_wrappedObstacle.AddInLevel(ares, bm, phase);
			AllocatorResult = ares;
			BlockModule = bm;
			InitialPhase = phase;

			// The wrapper's own lists stay empty, so base handling of bodies and render elements
			// finds nothing to process for it.
			Bodies = new List<Body>();
			Joints = new List<Joint>();
			FgRenderElements = new List<RenderElement2D>();
			BgRenderElements = new List<RenderElement2D>();

			// DeathFinger.ScreenTapped is static, so this handler stays attached until Cleanup
			// removes it.
			DeathFinger.ScreenTapped += DeathFinger_ScreenTapped;
			_wrappedObstacle.IsBeingRemoved += WrappedObstacle_BeingRemoved;
		}

		/// <summary>
		/// When the inner obstacle removes itself, the wrapper detaches its handlers and takes
		/// itself out of the block module's obstacle list.
		/// </summary>
		void WrappedObstacle_BeingRemoved(InLevelObstacle obj)
		{
			Cleanup();
			BlockModule.Obstacles.Remove(this);
		}

		public override void Init() { }

		public struct Target
		{
			public PolygonShape Shape;
			public Transform Transform;
		}

		/// <summary>
		/// Pads the element's rectangle by 70 on every side and shifts it by the origin. For
		/// example, size (100, 40) with origin (50, 20) gives corners from (-120, -90) to (120,
		/// 90), which are then placed at the element's position and rotation.
		/// </summary>
		private Target TargetFromRenderElement(RenderElement2D render)
		{
			PolygonShape shape = new PolygonShape();



			Vector2 size = render.Size;
			Vector2 originOffset = render.Origin;
			Vector2[] points = new Vector2[]{
				new Vector2(-70.0f) - originOffset,
				new Vector2(70.0f + size.X, -70.0f) - originOffset, 
				new Vector2(70.0f + size.X, size.Y + 70.0f) - originOffset, 
				new Vector2(-70.0f, size.Y + 70.0f) - originOffset,
			};

			shape.Set(points,4);
			Transform trans = new Transform();
			trans.Set(render.Position, render.Rotation);

			return new Target { Shape = shape, Transform = trans };

		}

		void DeathFinger_ScreenTapped(Vector2 visualPos)
		{
			// 160000 is 400 squared, so the polygon test only runs when some render element lies
			// within 400 units of the tap.
			bool renderMatch = RenderElements().Any(re => Vector2.DistanceSquared(re.Position, visualPos) < 160000);

			if (!renderMatch)
				return;

			var physTargets = GetTargets();

			// The shapes are built from render elements, so the test is done in visual
			// coordinates, the same space as the tap position.
			var inside = physTargets.Any(target => target.Shape.TestPoint(ref target.Transform, visualPos));

			if (inside)
			{
				// A destructible inner obstacle runs its own destruction with the TapToDestroy
				// cause; the explosions, reward and early removal below are only for other kinds.
				DestructibleObstacle doInner = _wrappedObstacle as DestructibleObstacle;
				if (doInner == null)
				{
					TriggerExplosions(physTargets);
					RewardPlayer(physTargets);
					RemoveEarly();
				}
				else
				{
					doInner.TryDestroy(EDestructionCause.TapToDestroy);
				}

				if (ObstacleTapped != null)
					ObstacleTapped(this);
			}
		}

		private void TriggerExplosions(IEnumerable<Target> targets)
		{
			foreach (var target in targets)
			{
				var transform = target.Transform;
				ExplodeAt(transform.Position);
			}
		}


		private void RewardPlayer(IEnumerable<Target> targets)
		{
			var points = DestructibleObstacle.DestructionBonuses[EDestructionCause.TapToDestroy];
			var gameplay = GameComponents.Instance.GameplayScreen;
			// The bonus is placed at the first target, or at the first allocated world position
			// converted to visual coordinates when there are no targets.
			Vector2 worldSpot = targets.Count() > 0 ? targets.First().Transform.Position : FirstAresWorldPosition.WorldToVisual();
			gameplay.ScoreKeeper.GiveBonusScore(points, gameplay.Camera.WorldToScreen(worldSpot));
		}

		protected virtual IEnumerable<Target> GetTargets()
		{
			IEnumerable<RenderElement2D> renders = RenderElements();

			IEnumerable<Target> targets = renders.Select(TargetFromRenderElement);

			return targets;
		}

		private IEnumerable<RenderElement2D> RenderElements()
		{
            IEnumerable<RenderElement2D> renders = _wrappedObstacle.FgRenderElements.Concat(_wrappedObstacle.BgRenderElements);
			return renders;
		}

		private void ExplodeAt(Vector2 vPos)
		{
			var components = GameComponents.Instance;
			GameplayScreen gameplay = components.GameplayScreen;

			gameplay.AnimationsRenderer.AddActiveClip("underwater_explosion", vPos, false, Factory.SpriteSheet, "explosion_frame01");

			components.Audio.Gameplay.PlaySound(GameplaySounds.ExplosionAquarium);
		}

		/// <summary>
		/// Cleanup runs first, so this wrapper's removal handler is detached before the inner
		/// obstacle is destroyed.
		/// </summary>
		public override void RemoveAndDestroy()
		{
			Cleanup();
			_wrappedObstacle.RemoveAndDestroy();
		}

		private void Cleanup()
		{
			// The base removal acts on the wrapper's own lists, which AddInLevel left empty.
			base.RemoveAndDestroy();
			DeathFinger.ScreenTapped -= DeathFinger_ScreenTapped;
			_wrappedObstacle.IsBeingRemoved -= WrappedObstacle_BeingRemoved;
		}

		public override void DrawBehind(Microsoft.Xna.Framework.GameTime time)
		{
			base.DrawBehind(time);
			_wrappedObstacle.DrawBehind(time);
		}

		public override void DrawInFrontOfChicken(Microsoft.Xna.Framework.GameTime time)
		{
			base.DrawInFrontOfChicken(time);
			_wrappedObstacle.DrawInFrontOfChicken(time);
		}

		public override void Update(Microsoft.Xna.Framework.GameTime time)
		{
			base.Update(time);
			_wrappedObstacle.Update(time);
		}
	}
}
