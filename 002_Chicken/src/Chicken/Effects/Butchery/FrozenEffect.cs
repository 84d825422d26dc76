/*
 * Encases the chicken in an ice cube for nine seconds. Starting swaps the physics body to a box
 * fixture, pushes a Frozen motion onto the Accelerating state and draws a scaled, rotating cube
 * sprite that follows the body. A murder interceptor spares the chicken, breaks the cube and
 * starts a 1.5-second blink; the same break also starts on its own once less than 1.5 seconds
 * remain. Thawing restores the circle fixture and the NeutralFalling state, and the effect removes
 * itself when the blink timer stops. While the cube is shown, body rotation feeds a spin detector
 * that awards bonus score and raises the static SpinDetected event.
 */
namespace Chicken.Effects.Butchery
{
    using System;
    using System.Collections.Generic;
    using Box2D.XNA;
    using Chicken.Effects;
    using Chicken.Extensions;
    using Chicken.Obstacles;
    using Chicken.Player;
    using Chicken.Screens.Gameplay;
    using Chicken.Sounds;
    using Chicken.States.Special;
    using Chicken.TheCamera;
    using Chicken.Utils;
    using Jalnonor.Games.Common;
    using Jalnonor.Games.Common.Rendering;
    using Jalnonor.Games.Common.Utils;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    internal class FrozenEffect : EffectWithPersistentId
    {
        private const float RotationalInertia = 6;
        private const float CubeMass = 10.0f;

        /// <summary>
        /// Length of the blink after the cube breaks, and also the remaining-time threshold at
        /// which Update breaks the cube without any attempted death.
        /// </summary>
        private static readonly TimeSpan TimeIndestructible = TimeSpan.FromSeconds(1.5);

        /// <summary>
        /// Bonus points given each time the spin detector reports a spin.
        /// </summary>
        public int ScoreForSpin = 50;

        private readonly Vector2 _neutralIceCubeOrigin = new Vector2(100, 200);

        private const float BaseScale = 0.5f;

        /// <summary>
        /// Grows the cube from 0 to full size over 0.2 s. Its Value multiplies the sprite scale in
        /// UpdateSprite, and the chicken graphics entry is added only after it finishes.
        /// </summary>
        private Transition1D _scaleTransition = new Transition1D(0.0f, 1.0f, TimeSpan.FromSeconds(0.2));

        private StaticSprite _iceCube;
        private StaticSprite _cracks;

        /// <summary>
        /// Single-entry fixture list handed to Snowman.SwitchFixturesTo when freezing.
        /// </summary>
        private List<TaggedFixtureDef> _fixture;

        /// <summary>
        /// Sprite currently drawn for the cube, or null when no cube is shown; a null value stops
        /// drawing, sprite updates and spin detection.
        /// </summary>
        private RenderElement2D _sprite;

        private MassData _cubeMassData;

        /// <summary>
        /// Set by the murder interceptor so the thaw runs at the start of the next Update instead
        /// of inside the interceptor callback.
        /// </summary>
        private bool _needToThawChicken;
        /// <summary>
        /// Becomes true once half the duration has passed; it shows the crack overlay and keeps the
        /// shake from being started twice.
        /// </summary>
        private bool _changedToCracked;

        private SpinDetector _spinDetector;

        private Shaker _shaker;

        private ChickenBlinker _chickenBlinker;

        private GameComponents _components = GameComponents.Instance;

        public delegate void SpinDetectedHandler();

        /// <summary>
        /// Static, so listeners hear spins from any FrozenEffect instance.
        /// </summary>
        public static event SpinDetectedHandler SpinDetected;

        public override EEffect Name
        {
            get { return EEffect.Frozen; }
        }

        public override TimeSpan Duration
        {
            get { return TimeSpan.FromSeconds(9); }
        }

        protected override GameplaySounds? ActivatedSound
        {
            get { return GameplaySounds.IceCrackle; }
        }

        public override void LoadContent(Chicken.Textures.ISpriteSheet sheet)
        {
            base.LoadContent(sheet);
            LoadCubeSprites(sheet);
            CreateFixture();

            _spinDetector = new SpinDetector();
            _spinDetector.SpinDetected += FrozenSpinDetected;

            _chickenBlinker = new Chicken.Utils.ChickenBlinker(TimeSpan.FromSeconds(0.05));

            _shaker = new Shaker();
        }

        /// <summary>
        /// Builds a box 80% as wide and 90% as tall as the cube sprite in world units, moved toward
        /// negative Y by a third of its half-height plus 0.35. For example, a sprite height of 2
        /// world units gives halfHeight 0.9 and a shift of 0.3 + 0.35 = 0.65, so the box spans Y
        /// from -1.55 to 0.25.
        /// </summary>
        private void CreateFixture()
        {
            FixtureDef fixDef = new FixtureDef();
            PolygonShape pgs2 = new PolygonShape();
            float halfWidth = _iceCube.Size.X.ToWorld() * 0.8f / 2;
            float halfHeight = _iceCube.Size.Y.ToWorld() * 0.9f / 2;
            float verticalShift = halfHeight / 3 + 0.35f;
            Vector2[] squareVertices = { new Vector2(-halfWidth, -halfHeight - verticalShift), 
                                       new Vector2(halfWidth, -halfHeight - verticalShift), 
                                       new Vector2(halfWidth, halfHeight - verticalShift), 
                                       new Vector2(-halfWidth, halfHeight - verticalShift) };

            pgs2.Set(squareVertices, 4);
            fixDef.shape = pgs2;
            fixDef.friction = 0.25f;
            TaggedFixtureDef cubeFixture = new TaggedFixtureDef() { FixtureDef = fixDef, Tag = "SnowmanCube" };
            List<TaggedFixtureDef> list = new List<TaggedFixtureDef>() { cubeFixture };
            _fixture = list;
        }

        /// <summary>
        /// Called by the spin detector; it adds the bonus score and forwards the notification to
        /// SpinDetected subscribers.
        /// </summary>
        private void FrozenSpinDetected(SpinDetector sender)
        {
            GameplayScreen gps = GameComponents.Instance.GameplayScreen;
            gps.ScoreKeeper.GiveBonusScore(ScoreForSpin, false);

            if (SpinDetected != null)
                SpinDetected();
        }

        private void LoadCubeSprites(Chicken.Textures.ISpriteSheet sheet)
        {
            _iceCube = sheet.GetSprite("FrozenChicken");
            _iceCube.Origin = _neutralIceCubeOrigin;
            _iceCube.Scale = new Vector2(BaseScale);
            _cracks = sheet.GetSprite("Cracked");
            _cracks.Scale = new Vector2(BaseScale);
        }

        public override void StartEffect()
        {
            base.StartEffect();
            OnStart();
        }

        /// <summary>
        /// Shared by StartEffect and DoubleEffect, so it resets every flag and hides any old cube
        /// and drawing entry before refreezing. The interceptor and Accelerating checks keep a
        /// repeated call from adding a second entry under the same delegate or Id. A fresh MassData
        /// with inertia 6 and mass 10 is built before FreezeChicken passes it by ref to
        /// SwitchFixturesTo.
        /// </summary>
        private void OnStart()
        {
            _changedToCracked = false;
            _needToThawChicken = false;
            MustNotRemove = false;
            _chickenBlinker.StopBlinking();
            _sprite = null;
            GameComponents.Instance.GameplayScreen.TestSubject.DrawChickenGraphicsStack.Remove(Id);
            TestSubject ts = _components.GameplayScreen.TestSubject;
            _cubeMassData = new MassData() { I = RotationalInertia, mass = CubeMass };

            if (!ts.HasMurderInterceptor(AttemptedChickenMurder))
                ts.AddMurderInterceptor(AttemptedChickenMurder, 0);

            _spinDetector.Reset();
            FreezeChicken();

            if (!ts.Accelerating.Contains(Id))
                ts.Accelerating.Add(Id, new Frozen());

            ts.EnterState(EStateType.Accelerating, true, true, true);
        }

        /// <summary>
        /// Every attempted death while the effect is active is cancelled and not passed further
        /// along. Only the first one, when no blink is running, breaks the cube: it blinks the
        /// chicken, blocks removal of the effect until the blink ends, and asks Update to thaw.
        /// </summary>
        private void AttemptedChickenMurder(object sender, Chicken.Player.AttemptedChickenMurderEventArgs e)
        {
            e.ChickenMustNotDie = true;
            e.StopPropagation = true;
            TestSubject ts = (TestSubject)sender;

            if (!_chickenBlinker.IsTimerRunning)
            {
                StartBlinking(ts);
                MustNotRemove = true;
                _needToThawChicken = true;
                StartBreakAnimation();
            }
        }

        private void StartBlinking(TestSubject ts)
        {
            _chickenBlinker.StartBlinking(TimeIndestructible, ts);
        }

        /// <summary>
        /// Plays the break sound and the explosion clip at the chicken's visual position, then
        /// clears _sprite so the cube vanishes while the clip plays.
        /// </summary>
        private void StartBreakAnimation()
        {
            GameComponents.Instance.Audio.Gameplay.PlaySound(GameplaySounds.IceBreak, false, false);
            GameplayScreen gps = GameComponents.Instance.GameplayScreen;
            gps.AnimationsRenderer.AddActiveClip("FreezerExplosion", gps.TestSubject.Position.WorldToVisual(), false, SpriteSheet, "Freezer", false);
            _sprite = null;
        }

        private void FreezeChicken()
        {
            TestSubject ts = GameComponents.Instance.GameplayScreen.TestSubject;

            _sprite = _iceCube;
            // The cube texture is mirrored when the chicken moves right.
            _sprite.SpriteEffects = ts.GoingRight ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            ts.Snowman.SwitchFixturesTo(_fixture, this, ref _cubeMassData, false);
        }

        public override void Update(GameTime time)
        {
            base.Update(time);

            GameplayScreen gps = _components.GameplayScreen;

            // A thaw requested by the interceptor runs once here, and the flag is then cleared.
            if (_needToThawChicken)
                ThawChicken(gps.TestSubject);

            _needToThawChicken = false;

            // Near the end of the duration the cube breaks by itself. The blink started here then
            // decides when the effect is removed (see UpdateBlinker), and because it lasts
            // TimeIndestructible, removal falls around the end of the nine seconds.
            if (RemainingTime < TimeIndestructible && !_chickenBlinker.IsTimerRunning)
            {
                StartBlinking(gps.TestSubject);
                StartBreakAnimation();
                ThawChicken(gps.TestSubject);
            }

            UpdateChickenStatus(time);
            UpdateRotations(gps.TestSubject);
            UpdateBlinker(time, gps);
            UpdateCracksAndShaker(time, gps);
        }

        private void UpdateCracksAndShaker(GameTime time, GameplayScreen gps)
        {
            // With a nine-second duration, this fires once the remaining time drops below 4.5 s,
            // showing cracks and starting a shake.
            if (RemainingTime.TotalSeconds < (Duration.TotalSeconds / 2) && !_changedToCracked)
            {
                _changedToCracked = true;
                _shaker.Shake(5, 1.0f);
            }

            if (_shaker.Shaking)
            {
                _shaker.Update(time);
                // While shaking, the shake offset is converted from visual to world units and
                // added to the body position every frame.
                gps.TestSubject.Position += _shaker.ShakeOffset.VisualToWorld();
            }
        }

        private void UpdateBlinker(GameTime time, GameplayScreen gps)
        {
            bool wasRunning = _chickenBlinker.IsTimerRunning;
            _chickenBlinker.Update(time, gps.TestSubject);

            // Removal is triggered on the frame the blinker goes from running to stopped, which is
            // right after the blink ends.
            if (wasRunning && !_chickenBlinker.IsTimerRunning)
                gps.CollectibleEffectManager.RemoveEffect(this);
        }

        /// <summary>
        /// Spin tracking runs only while the cube is shown, so rotations after the break do not
        /// score.
        /// </summary>
        private void UpdateRotations(TestSubject testSubject)
        {
            if (_sprite == null)
                return;

            _spinDetector.SetNewRotationValue(testSubject.Snowman.Body.Rotation);
        }

        protected void UpdateChickenStatus(GameTime time)
        {
            TestSubject ts = GameComponents.Instance.GameplayScreen.TestSubject;

            // A dead chicken is thawed at once, and nothing else updates this frame.
            if (ts.IsDead)
            {
                ThawChicken(ts);
                return;
            }

            _scaleTransition.Update(time);

            // Once the cube has fully grown and no blink is running, a false entry is added under
            // this Id to the chicken graphics stack; the Contains check keeps it to one entry.
            if (_scaleTransition.IsFinished && !_chickenBlinker.IsTimerRunning && !ts.DrawChickenGraphicsStack.Contains(Id))
                ts.DrawChickenGraphicsStack.Add(Id, false);

            UpdateSprite(time, ts);
        }

        /// <summary>
        /// The cube and crack sprites share the body's visual position, rotation and origin. Scale
        /// is the transition value times Snowman.Scale times 0.5: halfway through the grow-in with
        /// Snowman.Scale 1, it is 0.5 × 1 × 0.5 = 0.25.
        /// </summary>
        private void UpdateSprite(GameTime time, TestSubject ts)
        {
            if (_sprite != null)
            {
                _sprite.Update(time);
                _cracks.Position = _sprite.Position = ts.Position.WorldToVisual();
                _cracks.Rotation = _sprite.Rotation = ts.Snowman.Body.Rotation;
                _cracks.Scale = _sprite.Scale = new Vector2(_scaleTransition.Value * ts.Snowman.Scale * BaseScale);
                _cracks.Origin = _sprite.Origin;
            }
        }

        public override void DrawBehindChicken(GameTime time)
        {
            base.DrawBehindChicken(time);

            if (_sprite != null)
            {
                _sprite.Draw(time);

                // Cracks are drawn over the cube only after the halfway point.
                if (_changedToCracked)
                    _cracks.Draw(time);
            }
        }

        /// <summary>
        /// Doubling clears the cracked and pending-thaw flags. If the cube has already broken and
        /// the chicken is blinking, OnStart refreezes it. The frozen-screen special effect is
        /// doubled as well.
        /// </summary>
        public override void DoubleEffect()
        {
            base.DoubleEffect();
            GameplayScreen gps = GameComponents.Instance.GameplayScreen;
            _changedToCracked = false;
            _needToThawChicken = false;
            MustNotRemove = false;

            if (_chickenBlinker.IsTimerRunning)
                OnStart();

            gps.SpecialEffectsHandler.DoubleSpecialEffect(ESpecialEffect.FrozenScreen);
        }

        /// <summary>
        /// The break animation plays only if the cube is still visible. The thaw, blinker stop,
        /// graphics entry and interceptor are then cleared in every case.
        /// </summary>
        public override void EndEffect()
        {
            base.EndEffect();
            GameplayScreen gps = GameComponents.Instance.GameplayScreen;
            TestSubject ts = gps.TestSubject;

            if (_sprite != null)
                StartBreakAnimation();

            ThawChicken(ts);
            _chickenBlinker.StopBlinking();
            ts.DrawChickenGraphicsStack.Remove(Id);
            ts.RemoveMurderInterceptor(AttemptedChickenMurder);
            MustNotRemove = false;
        }

        /// <summary>
        /// Returns the chicken to NeutralFalling without its Frozen motion and asks the Snowman to
        /// go back to its circle fixture on its next update. It also resets the spin detector so a
        /// later freeze starts counting afresh.
        /// </summary>
        private void ThawChicken(TestSubject ts)
        {
            _spinDetector.Reset();
            ts.Accelerating.Remove(Id);
            ts.EnterState(EStateType.NeutralFalling, false, true);
            _sprite = null;
            _changedToCracked = false;
            ts.Snowman.ClearToCirleOnNextUpdate(this);
            ts.DrawChickenGraphicsStack.Remove(Id);
        }
    }
}
