/*
 * Runs a squid that idles until the chicken comes within a scare radius, then swims off screen,
 * leaving ink and playing a sound loop. It can be caught by the snowman touching it or by a screen
 * tap on its sprite. A touch scores 50 points, raises SquidCaught and sends it off on a sideways
 * run; reaching the pillows starts the same run without a score. A static set of inking squid,
 * shared by all instances, spreads out the squirt rate. The static Pillows and DeathFinger events
 * subscribed in Init are dropped in RemoveAndDestroy.
 */
using System;
using System.Collections.Generic;
using Box2D.XNA;
using Chicken.Effects.Aquarium;
using Chicken.Environment;
using Chicken.Extensions;
using Chicken.Obstacles.Allocators;
using Chicken.Sounds;
using Chicken.Utils;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Common.Rendering.Animations;
using Jalnonor.Games.Common.Sound;
using Jalnonor.Games.Common.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Obstacles.Aquarium
{
	class Squid : DestructibleObstacle
	{
		public delegate void SquidHandler(InLevelObstacle ilo);

		public static event SquidHandler SquidCaught;

		private const float ScareRadius = 200;

		const int SpeedThMin = 0;
		const int SpeedThMax = 3;

		const int MaxYSpeed = 17;
		const int MinYSpeed = 12;

		const int CatchingASquidValue = 50;

		/// <summary>
		/// With three scared squid, each squirt timer drains at a third of real time, so each squid
		/// squirts every 2.25 s instead of every 0.75 s.
		/// </summary>
		static Set<Squid> _inkingSquid = new Set<Squid>();

		GameComponents _components = GameComponents.Instance;

		float _scareRadiusToWorld;
		bool _isScared;
		Jalnonor.Games.Common.Utils.Transition1D _speedTransition;

		bool _wasCaught;
		private Sinner _sinner;

		private AnimatedSprite _squidRunning;
		private float _timeToNextSquirt;
		
		protected GameplaySounds LoopingBackgroundSound
		{
			get { return GameplaySounds.SquidLoop; }
		}

		protected IActiveInstance _backgroundLoop { get; set; }

		/// <summary>
		/// Nulling the handle makes repeated calls from the several removal paths do nothing.
		/// </summary>
		protected void StopSounds()
		{
			if (_backgroundLoop != null)
			{
				_backgroundLoop.Stop();
				_backgroundLoop = null;
			}
		}

		protected void StartBackgroundSound()
		{
			_backgroundLoop = GameComponents.Instance.Audio.Gameplay.PlaySound(LoopingBackgroundSound, true);
		}

		public override void Init()
		{
			base.Init();

			SetupAsAnimatedSpriteIlo(4, 3, MinYSpeed, MinYSpeed);

			GetRunningAnimation();

			_isScared = false;
			_wasCaught = false;
            // Converted because the scare check compares world positions.
            _scareRadiusToWorld = Chicken.Extensions.Box2DExtensions.ToWorld(ScareRadius);

			_sinner = new Sinner();
			_sinner.StartSinning(TimeSpan.FromSeconds(4), 4, 0);

			Chicken.Environment.Pillows.PlayerReachedPillows += Pillows_PlayerReachedPillows;
			DeathFinger.ScreenTapped += DeathFinger_ScreenTapped;
		}

		void Pillows_PlayerReachedPillows()
		{
			RunAway();
		}

		void DeathFinger_ScreenTapped(Vector2 visualPos)
		{
			var caught = false;
			var pointToSend = Vector2.Zero;

			// Hit-tests whichever sprite is showing: the running one once scared, the idle one
			// before.
			if (!_wasCaught)
			{
				if (_isScared)
				{
					caught = _squidRunning.Bounds().Contains((int)visualPos.X, (int)visualPos.Y);
					pointToSend = _squidRunning.Position;
				}
				else
				{
					caught = FirstBgRenderElement.Bounds().Contains((int)visualPos.X, (int)visualPos.Y);
					pointToSend = FirstBgRenderElement.Position;
				}
			}

			if (caught)
			{
				// A tapped squid explodes and leaves the shared lists without scoring.
				ExplodeAt(pointToSend);
				_components.GameplayScreen.RandomComponents.Remove(this);
				_inkingSquid.Remove(this);
				StopSounds();

				RemoveEarly();
			}
		}

		private void GetRunningAnimation()
		{
			var animSetts = new AnimationSettings(3, 2, 6, 12, 0, Vector2.Zero,
				Factory.SpriteSheet.GetRectangle("SquidRunning"));

			_squidRunning = GetAnimation(animSetts, "SquidRunning");
		}

		private AnimatedSprite GetAnimation(AnimationSettings setts, string name)
		{
			var animSprite = new AnimatedSprite();
			var anim = new Animation(Factory.SpriteSheet.GetTexture(name), setts);
			var state = new AnimationState(anim);

			animSprite.LoadContent(state);

			animSprite.SpriteEffects = FirstAresIsInverse ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
			var anchor = FirstAres.ObstacleData.WallAnchor;
			if (FirstAres.IsInverse)
				anchor.X = anim.FrameSize.X - anchor.X;

			animSprite.Origin = anim.FrameSize/2;
			animSprite.Position = FirstAresWorldPosition.WorldToVisual();
			animSprite.CurrentAnimation.Reset(0);
			animSprite.Update(0);

			return animSprite;
		}

		protected override void OnHit(Contact c)
		{
			base.OnHit(c);

			// Only a scared, uncaught squid scores; touching an idle one does nothing here.
			if (_isScared && !_wasCaught)
			{
				OnSquidCaught();
				RunAway();
			}
		}

		private void RunAway()
		{
			// Guards against a second run, for example a hit followed by the pillows event.
			if (_wasCaught)
				return;

			StopSounds();
			_inkingSquid.Remove(this);

			_wasCaught = true;
			var rnd = new Random();
			// The run speed ramps to -12 or 12, and Update uses it as X velocity. The squid swims
			// left or right while drifting 0.5 world units per second in Y, and is destroyed once
			// the 6 s ramp ends.
			var speedY = rnd.NextDouble() < .5 ? -12 : MinYSpeed;
			_speedTransition = new Transition1D(0, speedY, TimeSpan.FromSeconds(6));
		}

		private void OnSquidCaught()
		{
			_components.GameplayScreen.ScoreKeeper.GiveBonusScore(CatchingASquidValue, false);

			if (SquidCaught != null)
				SquidCaught(this);
		}

		public override void Update(GameTime time)
		{
			base.Update(time);

			var testSubject = _components.GameplayScreen.TestSubject;
			var chickenPos = testSubject.Position;
			if (_wasCaught)
			{
				_speedTransition.Update(time);

				UpdatePos((float)time.ElapsedGameTime.TotalSeconds * new Vector2(_speedTransition.Value, .5f));

				if (_speedTransition.IsFinished)
				{
					DestroyObstacle();
					return;
				}
			}
			else
			{
				// Fires once, and the distance is measured from the placement point.
				if (!_isScared && Vector2.Distance(FirstAresWorldPosition, chickenPos) <= _scareRadiusToWorld)
				{
					_isScared = true;
					ClearIdleSquid();

					SetInitialSpeed();

					_inkingSquid.Add(this);

					StartBackgroundSound();
				}
				if (_isScared)
				{
					_speedTransition.Update(time);
					_sinner.Update(time);

                    // X velocity is the steering offset plus a sine wobble of amplitude 4, and Y
                    // velocity is the ramped speed, both per second.
                    var xOffset = GetXOffset();
                    var diff =
                        (float)time.ElapsedGameTime.TotalSeconds *
                        new Vector2(xOffset + _sinner.Value, _speedTransition.Value);
					UpdatePos(diff);

					_timeToNextSquirt -= (float)time.ElapsedGameTime.TotalSeconds/Math.Max(1, _inkingSquid.Count);
					if (_timeToNextSquirt <= 0)
					{
						var level = GameComponents.Instance.GameplayScreen;
						level.AnimationsRenderer.AddActiveClip("OCEC/squid_ink", FirstBgRenderElement.Position,
							false, Factory.SpriteSheet,
							"gas_cloud");
						_timeToNextSquirt = .75f;
					}

					CheckIfVisible();
				}
			}
		}

		private void CheckIfVisible()
		{
			var squidYPos = FirstBgRenderElement.Position.Y;

			var camYPos = _components.GameplayScreen.Camera.Position.Y;

			// With the camera at Y 1000, the squid is removed once it is above 900 or below 1900.
			if (squidYPos + 100 < camYPos)
			{
				DestroyObstacle();
				return;
			}

			if (squidYPos - 100 > camYPos + 800)
				DestroyObstacle();
		}

		private void DestroyObstacle()
		{
			StopSounds();
			_inkingSquid.Remove(this);

			_components.GameplayScreen.RandomComponents.Remove(this);
			RemoveAndDestroy();
		}

		public override bool TryDestroy(EDestructionCause destructionCause)
		{
			_components.GameplayScreen.RandomComponents.Remove(this);
			return base.TryDestroy(destructionCause);
		}

		private void UpdatePos(Vector2 diff)
		{
			// diff is in world units, and the sprite moves by the visual equivalent.
			Bodies[0].Position += diff;

			FirstBgRenderElement.Position += diff.WorldToVisual();
		}

		private float GetXOffset()
		{
			var bm = GetCurrentBlockModule();
			// With no module at this height, there is no steering.
			if (bm == null)
				return 0;

			float start, end;
			EnvironmentLevel.DistanceBetweenBlocks(FirstBgRenderElement.Position.Y, bm.LeftBlocks, bm.RightBlocks, out start, out end);

			// Steers toward the wall on the far side of the gap's middle at half the visual
			// distance per second; with walls at 100 and 500 and X at 400, the target is 100 and
			// the offset is -150 before conversion. Crossing the middle flips the target.
			var middle = start + (end - start) / 2;
			var target = FirstBgRenderElement.Position.X > middle ? start : end;

            return ((target - FirstBgRenderElement.Position.X) / 2).ToWorld();
		}

		/// <summary>
		/// Looks for a module whose [ModuleStart, ModuleEnd) range holds the sprite's Y, and
		/// returns null if there is none.
		/// </summary>
		private BlockModule GetCurrentBlockModule()
		{
			var level = _components.GameplayScreen.EnvironmentLevel;
			BlockModule bm = null;
			var fY = FirstBgRenderElement.Position.Y;
			foreach (var l in level.LevelChunks)
			{
				foreach (var b in l.Modules)
				{
					if (fY >= b.ModuleStart && fY < b.ModuleEnd)
					{
						bm = b;
						break;
					}
				}
			}

			return bm;
		}

		private void SetInitialSpeed()
		{
			var levelSpeed = _components.GameplayScreen.TestSubject.Snowman.Body.GetLinearVelocity().Y;
			var rand = RandomHelper.NextFloat(0, 4);

			// For example, a snowman Y speed of 10 plus 3 gives 13, and 20 plus anything clamps to
			// 17; the speed ramps in over 0.5 s.
			var speedY = MathHelper.Clamp(levelSpeed + rand, MinYSpeed, MaxYSpeed);

			_speedTransition = new Transition1D(0, speedY, TimeSpan.FromSeconds(.5), .5f);
		}

		/// <summary>
		/// Swaps in the running sprite and moves the squid from its block module's obstacles to
		/// RandomComponents.
		/// </summary>
		private void ClearIdleSquid()
		{
			BgRenderElements.Clear();
			BgRenderElements.Add(_squidRunning);

			_components.GameplayScreen.RandomComponents.Add(this);
			BlockModule.Obstacles.Remove(this);
		}

		public override void RemoveAndDestroy()
		{
			base.RemoveAndDestroy();
			StopSounds();
			_inkingSquid.Remove(this);
			// Unsubscribing stops the static events from reaching a removed squid.
			DeathFinger.ScreenTapped -= DeathFinger_ScreenTapped;
			Chicken.Environment.Pillows.PlayerReachedPillows -= Pillows_PlayerReachedPillows;
		}
	}
}
