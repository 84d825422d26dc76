/*
 * Runs a clam that opens and shuts on a loop, pausing on two frames, and reacts to the snowman
 * touching its sensor body. A touch on a closing frame kills the chicken. Any other touch while
 * the pearl is still inside awards 1000 bonus points, raises PearlCollected and swaps in the
 * pearl-less sprite. Both sprites start on the same frame with the same pauses. Destruction by a
 * Bathysphere also hands over a pearl still inside.
 */
using System;
using System.Collections.Generic;
using Box2D.XNA;
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Obstacles.Allocators;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Aquarium
{
	class ClamWithPearl : DestructibleObstacle
	{
		public delegate void PearlHandler(InLevelObstacle ilo);

		public static event PearlHandler PearlCollected;

		const int PearlValue = 1000;

		GameComponents _components = GameComponents.Instance;

		DelayedAnimatedSprite _clamWithPearlDelay;
		DelayedAnimatedSprite _clamWithoutPearlDelay;

		bool _hasPearl;

		/// <summary>
		/// Frames during which contact kills; a touch on any other frame lets the pearl be taken.
		/// </summary>
		int[] FramesThatKill = { 2, 3, 4, 5, 6 };

		public override void Init()
		{
			base.Init();

			_hasPearl = true;

			// Pauses of 0.8 s on frames 1 and 5; both sprites share this dictionary, but each
			// tracks its own delay.
			var dict = new Dictionary<int, TimeSpan>()
			{
				{ 1, TimeSpan.FromSeconds(.8) },
				{ 5, TimeSpan.FromSeconds(.8) }
			};

			var settsWithPearl = new AnimationSettings(5, 2, 10, 12, 0, Vector2.Zero,
				InLevelObstacle.DefaultRectangleForAres(Factory.SpriteSheet, FirstAres));

			var settsWithoutPearl = new AnimationSettings(5, 2, 10, 12, 0, Vector2.Zero,
				Factory.SpriteSheet.GetRectangle("ClamWithoutPearl"));

			var animWithPearl = new Animation(Factory.SpriteSheet
				.GetTexture(FirstAres.ObstacleData.Textures[0]), settsWithPearl);
			var animWithoutPearl = new Animation(Factory.SpriteSheet
				.GetTexture(FirstAres.ObstacleData.Textures[0]), settsWithoutPearl);

			var stateWithPearl = new AnimationState(animWithPearl);
			var stateWithoutPearl = new AnimationState(animWithoutPearl);

			_clamWithPearlDelay = new DelayedAnimatedSprite(dict);
			_clamWithoutPearlDelay = new DelayedAnimatedSprite(dict);

			_clamWithPearlDelay.LoadContent(stateWithPearl);
			_clamWithoutPearlDelay.LoadContent(stateWithoutPearl);

			SetProperties(_clamWithPearlDelay);
			SetProperties(_clamWithoutPearlDelay);

			BgRenderElements.Add(_clamWithPearlDelay);

			Bodies.Add(GetStaticSensorBodyForAres(FirstAres));

			// Maps InitialPhase 0..1 to a start frame 0..9; for example, 0.5 gives floor(4.95) =
			// 4.
			var currentFrame = (int)Math.Floor(MathHelper.Lerp(0, 9.9f, InitialPhase));
			ResetToFrame(_clamWithoutPearlDelay, currentFrame);
			ResetToFrame(_clamWithPearlDelay, currentFrame);
		}

		private void ResetToFrame(AnimatedSprite anim, int currentFrame)
		{
			var state = anim.CurrentAnimation;
			state.Reset(currentFrame);
			anim.CurrentAnimation = state;
		}

		private void SetProperties(AnimatedSprite anim)
		{
			var ares = FirstAres;
			var wallAnchor = ares.ObstacleData.WallAnchor;
			// Mirrors the wall anchor across the frame width when inverse, so the flipped sprite
			// still pivots on the wall; for example, width 100 and X 20 become 80.
			if (ares.IsInverse)
			{
				var animState = anim.CurrentAnimation;
				wallAnchor.X = animState.Animation.FrameSize.X - wallAnchor.X;
				anim.SpriteEffects = SpriteEffects.FlipHorizontally;
			}
			anim.Origin = wallAnchor;
			anim.Position = ares.WorldPosition.WorldToVisual();
			anim.Rotation = ares.Rotation;
			anim.CurrentAnimation.Reset(0);
			anim.Update(0);
		}

		public override void Update(GameTime time)
		{
			base.Update(time);

			// Advances the pearl-less sprite while it is not yet in BgRenderElements.
			if (_hasPearl)
				_clamWithoutPearlDelay.Update(time);

			var body = Bodies[0];
			var snowman = _components.GameplayScreen.TestSubject.Snowman.Body;

			int frame;
			if (!_hasPearl)
				frame = _clamWithoutPearlDelay.CurrentAnimation.CurrentFrame;
			else
				frame = _clamWithPearlDelay.CurrentAnimation.CurrentFrame;
			// Only the first touching contact with the snowman is handled, and a killing frame
			// takes priority over giving the pearl.
			for (ContactEdge cEdge = body.GetContactList(); cEdge != null; cEdge = cEdge.Next)
			{
				var contact = cEdge.Contact;
				if (contact.IsTouching() && contact.InvolvesBody(snowman))
				{
					if (FramesThatKill.Contains(frame))
					{
						KillChicken();
						return;
					}

					if (!_hasPearl)
						break;

					GivePearl();

					return;
				}
			}
			
		}

		private void GivePearl()
		{
			_components.GameplayScreen.ScoreKeeper.GiveBonusScore(PearlValue, false);

			if (PearlCollected != null)
				PearlCollected(this);

			BgRenderElements.Clear();
			BgRenderElements.Add(_clamWithoutPearlDelay);

			_hasPearl = false;
		}

		protected override void OnDestroy(EDestructionCause destructionCause)
		{
			if (destructionCause == EDestructionCause.Bathysphere && _hasPearl)
				GivePearl();
			
			base.OnDestroy(destructionCause);
		}
	}
}
