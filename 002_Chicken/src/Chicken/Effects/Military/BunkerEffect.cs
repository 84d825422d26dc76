/*
 * Encases the chicken in a bunker. On start it swaps the chicken's physics fixtures and mass for
 * the bunker shape, registers a murder interceptor that keeps the chicken alive, and listens to
 * the static obstacle-hit event so it can destroy destructible obstacles on impact. Each destroyed
 * obstacle and each absorbed murder attempt counts as damage, and the third one breaks the bunker.
 * A break plays an explosion, starts a blinking window of indestructibility and releases the
 * chicken back to falling with circle fixtures; the effect also breaks itself when less than 1.5
 * seconds remain and removes itself when the blinking ends. A spin detector fed with the body's
 * rotation raises a static event, and subclasses override the sprite, origin, mass, explosion and
 * destruction cause.
 */
using Box2D.XNA;
using GlobalScores;
using Jalnonor.Games.Common.Rendering;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using Jalnonor.Games.Common.Utils;
using Chicken.Extensions;
using Chicken.Obstacles;
using Chicken.Obstacles.Data;
using Chicken.Player;
using Chicken.Obstacles.Factories;
using Chicken.Screens.Gameplay;
using Chicken.States.Special;
using Chicken.Utils;
using Chicken.Motions;
using Chicken.Sounds;


namespace Chicken.Effects.Military
{
    internal class BunkerEffect : EffectWithPersistentId
    {
        public delegate void SpinDetectedHandler();

        /// <summary>
        /// This span sets both the length of the blinking window and the remaining-time threshold
        /// at which the bunker breaks by itself.
        /// </summary>
        private static readonly TimeSpan TimeIndestructible = TimeSpan.FromSeconds(1.5);

        /// <summary>
        /// The number of damage events that break the bunker.
        /// </summary>
        private const int MaximumDestroyedObstacles = 3;

        private EEffect[] _incompatibleEffects = new[] {EEffect.Fire,
                                                        EEffect.InvertedControls,
                                                        EEffect.Water};

        protected float RotationalInertia = 75;
        protected float Mass = 50;

        /// <summary>
        /// Keyed by origin and a flag. LoadContent adds only the (Origin, false) entry, and
        /// BarricadeChicken looks up that same key.
        /// </summary>
        protected Dictionary<Pair<Vector2, bool>, List<TaggedFixtureDef>> _fixtures
            = new Dictionary<Pair<Vector2, bool>, List<TaggedFixtureDef>>();

        /// <summary>
        /// Static, so one subscription receives spins from every bunker instance, and handlers get
        /// no sender.
        /// </summary>
        public static event SpinDetectedHandler SpinDetected;

        /// <summary>
        /// Holds the sender of an obstacle hit that already counted as damage this frame, so that
        /// the same obstacle's murder attempt is not counted twice. Update clears it.
        /// </summary>
        private object _obstacleHitThisFrame;

        private StaticSprite _bunkerSprite;
        private RenderElement2D _sprite;
        private MassData _bunkerMassData;

        private int _destroyedObstaclesCount;
        /// <summary>
        /// Set by the third hit so that the release happens in the next Update instead of inside
        /// the hit handler.
        /// </summary>
        private bool _needToReleaseChicken;

        private SpinDetector _spinDetector;

        /// <summary>
        /// Grows the bunker sprite from zero to full size over 0.2 seconds.
        /// </summary>
        private Transition1D _scaleTransition = new Transition1D(0f, 1f, TimeSpan.FromSeconds(0.2));

        private ChickenBlinker _chickenBlinker;

        private GameComponents _components = GameComponents.Instance;

        public override EEffect Name
        {
            get { return EEffect.Bunker; }
        }

        public override TimeSpan Duration
        {
            get
            {
                return TimeSpan.FromSeconds(15);
            }
        }

        public override EEffect[] IncompatibleEffects
        {
            get { return _incompatibleEffects; }
        }

        protected virtual Vector2 Origin
        {
            get { return new Vector2(63, 106); }
        }

        protected virtual string StateName
        {
            get
            {
                return "Bunkered";
            }
        }

        protected virtual string ExplosionClipName
        {
            get
            {
                return "eggExplosion";
            }
        }

        protected virtual string ExplosionClipTexName
        {
            get
            {
                return "Bunkered";
            }
        }
        protected virtual EDestructionCause DestructionCause { get { return EDestructionCause.Bunker; } }

        public override void LoadContent(Chicken.Textures.ISpriteSheet sheet)
        {
            base.LoadContent(sheet);

            // StateName selects both the collision shape data here and the sprite below.
            ObstacleData data = ObstacleDatas.Instance.ObstaclesData[StateName];

            List<TaggedFixtureDef> fixtureDefs = new List<TaggedFixtureDef>();
            ObstacleFixtureCache.AddPolyFixtures(data.Polygons, Origin, false, fixtureDefs);
            ObstacleFixtureCache.AddCircleFixtures(data.Circles, Origin, false, fixtureDefs);
            _fixtures.Add(new Pair<Vector2, bool>(Origin, false), fixtureDefs);

            _bunkerSprite = sheet.GetSprite(StateName);
            _bunkerSprite.Origin = Origin;

            _spinDetector = new SpinDetector();
            // A spin detector is created on every load, so spins are only reported after
            // LoadContent.
            _spinDetector.SpinDetected += _spinDetector_SpinDetected;

            _chickenBlinker = new ChickenBlinker(TimeSpan.FromSeconds(0.05));
        }

        private void _spinDetector_SpinDetected(SpinDetector sender)
        {
            OnSpinDetected();
        }

        protected virtual void OnSpinDetected()
        {
            if (SpinDetected != null)
            {
                SpinDetected();
            }
        }


        public override void StartEffect()
        {
            base.StartEffect();
            TestSubject testSubject = _components.GameplayScreen.TestSubject;
            testSubject.AddMurderInterceptor(AttemptedChickenMurder, 0);
            // The subscription is to a static event. Removing a handler that is not subscribed is
            // a no-op in C#, so the several removals elsewhere are harmless.
            InLevelObstacle.ObstacleHit += InLevelObstacle_ObstacleHit;

            OnStart();
        }

        protected virtual MassData MassData
        {
            get { return new MassData {I = RotationalInertia, mass = Mass}; }
        }

        /// <summary>
        /// Shared by StartEffect and by DoubleEffect when a broken bunker is being rebuilt. It
        /// resets the damage, rebuilds the fixtures and puts the chicken into the Bunkered
        /// accelerating state.
        /// </summary>
        private void OnStart()
        {
            _destroyedObstaclesCount = 0;
            TestSubject testSubject = _components.GameplayScreen.TestSubject;

            // The mass is copied into a field because SwitchFixturesTo takes it by reference.
            _bunkerMassData = MassData;

            _spinDetector.Reset();

            BarricadeChicken();
            testSubject.Accelerating.Add(Id, new Bunkered());
            testSubject.EnterState(EStateType.Accelerating, true, true, true);
        }

        private void InLevelObstacle_ObstacleHit(object sender, InLevelObstacle.ObstacleHitEventArgs e)
        {
            // Only destructible obstacles can count as damage, and only when the impact actually
            // destroys them.
            DestructibleObstacle obstacle = e.InLevelObstacle as DestructibleObstacle;
            if (obstacle != null)
            {
                if (obstacle.TryDestroyByImpact(DestructionCause, e.Contact))
                {
                    DamageBunker();
                    _obstacleHitThisFrame = sender;
                }
            }
        }

        /// <summary>
        /// Damage is ignored while the chicken is indestructible, for example during the blinking
        /// window. For example, the first and second hits raise the count to 1 and 2. The third
        /// stops listening for hits, blinks for 1.5 seconds, holds the effect, flags the release,
        /// plays the explosion and resets the count to 0.
        /// </summary>
        private void DamageBunker()
        {
            if (_destroyedObstaclesCount >= MaximumDestroyedObstacles)
            {
                return;
            }

            TestSubject testSubject = _components.GameplayScreen.TestSubject;

            if (testSubject.IsIndestructible)
            {
                return;
            }

            _destroyedObstaclesCount++;

            if (_destroyedObstaclesCount == MaximumDestroyedObstacles && !_chickenBlinker.IsTimerRunning)
            {
                InLevelObstacle.ObstacleHit -= InLevelObstacle_ObstacleHit;
                _chickenBlinker.StartBlinking(TimeIndestructible, testSubject);
                // Stays set until EndEffect clears it, while the break plays out.
                MustNotRemove = true;
                _needToReleaseChicken = true;
                StartBreakAnimation();
                _destroyedObstaclesCount = 0;
            }
        }

        /// <summary>
        /// Every murder attempt is absorbed and stops any further interceptors. It costs the bunker
        /// damage unless the murderer is the obstacle that was already counted this frame.
        /// </summary>
        private void AttemptedChickenMurder(object sender, AttemptedChickenMurderEventArgs e)
        {
            e.ChickenMustNotDie = true;
            e.StopPropagation = true;

            if (e.Murderer != _obstacleHitThisFrame)
            {
                DamageBunker();
            }
        }

        private void StartBreakAnimation()
        {
            GameplayScreen screen = GameComponents.Instance.GameplayScreen;
            _components.Audio.Gameplay.PlaySound(GameplaySounds.Explosion, false, false);

            screen.AnimationsRenderer.AddActiveClip(ExplosionClipName,
                                                    screen.TestSubject.Position.WorldToVisual(),
                                                    false, SpriteSheet,
                                                    ExplosionClipTexName, false);
            // A null _sprite marks the bunker as broken: spin tracking, drawing and the break in
            // EndEffect are all skipped.
            _sprite = null;
        }

        private void BarricadeChicken()
        {
            TestSubject testSubject = _components.GameplayScreen.TestSubject;

            _sprite = _bunkerSprite;
            // The key matches the entry made in LoadContent, because _bunkerSprite.Origin was set
            // to Origin there.
            testSubject.Snowman.SwitchFixturesTo(_fixtures[new Pair<Vector2, bool>(_sprite.Origin, false)], this, ref _bunkerMassData, false);
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            GameplayScreen gameplayScreen = _components.GameplayScreen;

            if (_needToReleaseChicken)
            {
                ReleaseChicken(gameplayScreen.TestSubject);
            }

            // The flag is cleared on every frame, so a flagged release happens exactly once.
            _needToReleaseChicken = false;

            // With the 15-second duration, this fires at about 13.5 seconds elapsed, unless a
            // blinking window is already running.
            if (RemainingTime < TimeIndestructible && !_chickenBlinker.IsTimerRunning)
            {
                _chickenBlinker.StartBlinking(TimeIndestructible, gameplayScreen.TestSubject);
                StartBreakAnimation();
                ReleaseChicken(gameplayScreen.TestSubject);
            }

            _obstacleHitThisFrame = null;

            UpdateChickenStatus(time);

            UpdateRotations(gameplayScreen.TestSubject);

            // Sampling the blinker before and after its update detects the frame on which the
            // blinking ends. That frame removes the effect, which is how a broken bunker finishes
            // early.
            bool wasBlinking = _chickenBlinker.IsTimerRunning;
            _chickenBlinker.Update(time, gameplayScreen.TestSubject);

            if (wasBlinking && !_chickenBlinker.IsTimerRunning)
            {
                gameplayScreen.CollectibleEffectManager.RemoveEffect(this);
            }
        }

        /// <summary>
        /// Once the bunker is broken, spins are no longer tracked.
        /// </summary>
        private void UpdateRotations(TestSubject testSubject)
        {
            if (_sprite == null)
            {
                return;
            }

            _spinDetector.SetNewRotationValue(testSubject.Snowman.Body.Rotation);
        }

        protected void UpdateChickenStatus(GameTime time)
        {
            TestSubject ts = GameComponents.Instance.GameplayScreen.TestSubject;

            // A dead chicken is released on every frame it stays dead, and the sprite is left
            // untouched.
            if (ts.IsDead)
            {
                ReleaseChicken(ts);
                return;
            }

            _scaleTransition.Update(time);

            // Adds this Id to the chicken's graphics stack, with false, once the bunker has fully
            // appeared and no blinking is running. ReleaseChicken and EndEffect remove the entry.
            if (_scaleTransition.IsFinished && !_chickenBlinker.IsTimerRunning && !ts.DrawChickenGraphicsStack.Contains(Id))
            {
                ts.DrawChickenGraphicsStack.Add(Id, false);
            }

            if (_sprite != null)
            {
                _sprite.Update(time);
                _sprite.Position = ts.Position.WorldToVisual();
                _sprite.Rotation = ts.Snowman.Body.Rotation;
                // The visible size is the scale-in progress multiplied by the chicken's own scale.
                _sprite.Scale = new Vector2(_scaleTransition.Value * ts.Snowman.Scale);
            }
        }

        public override void DrawBehindChicken(GameTime time)
        {
            base.DrawBehindChicken(time);
            if (_sprite != null)
            {
                _sprite.Draw(time);
            }
        }

        public override void EndEffect()
        {
            base.EndEffect();
            InLevelObstacle.ObstacleHit -= InLevelObstacle_ObstacleHit;

            GameplayScreen gameplayScreen = _components.GameplayScreen;
            TestSubject testSubject = gameplayScreen.TestSubject;

            // A bunker that is still intact when the effect ends is broken here, so the chicken
            // always leaves with circle fixtures.
            if (_sprite != null)
            {
                StartBreakAnimation();
                ReleaseChicken(testSubject);
            }
            _chickenBlinker.StopBlinking();
            testSubject.DrawChickenGraphicsStack.Remove(Id);

            testSubject.RemoveMurderInterceptor(AttemptedChickenMurder);
            MustNotRemove = false;
        }

        /// <summary>
        /// Undoes what BarricadeChicken and OnStart set up: it stops hit handling and spin
        /// tracking, removes the Bunkered state, switches to neutral falling and restores circle
        /// fixtures on the next physics update.
        /// </summary>
        private void ReleaseChicken(TestSubject ts)
        {
            InLevelObstacle.ObstacleHit -= InLevelObstacle_ObstacleHit;
            _spinDetector.Reset();
            ts.Accelerating.Remove(Id);
            ts.EnterState(EStateType.NeutralFalling, false, true);
            _sprite = null;
            ts.Snowman.ClearToCirleOnNextUpdate(this);

            ts.DrawChickenGraphicsStack.Remove(Id);
        }

        public override void DoubleEffect()
        {
            base.DoubleEffect();

            // While blinking, the bunker is broken, so it is rebuilt with a fresh start. Otherwise
            // only the damage count is reset.
            if (_chickenBlinker.IsTimerRunning)
            {
                _chickenBlinker.StopBlinking();
                OnStart();
            }
            else
            {
                _destroyedObstaclesCount = 0;
            }
            // Removing the handler before adding it keeps a single subscription, whether or not
            // one already existed.
            InLevelObstacle.ObstacleHit -= InLevelObstacle_ObstacleHit;
            InLevelObstacle.ObstacleHit += InLevelObstacle_ObstacleHit;
        }
    }
}
